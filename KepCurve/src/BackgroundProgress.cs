namespace KepCurve
{
    /// <summary>
    /// What a background job reports with each progress step: a line for a running log and a
    /// label for the current step.
    /// </summary>
    public class BackgroundProgress
    {
        public bool NextPhase { get; set; }
        public string CumulativeLabel { get; set; }
        public string ProgressLabel { get; set; }
    }
}
