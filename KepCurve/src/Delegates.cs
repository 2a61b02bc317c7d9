namespace KepCurve
{
    /// <summary>
    /// A model's flux at a time.
    /// </summary>
    public delegate double EvaluateY(double t);

    /// <summary>
    /// Fits BackgroundWorker.ReportProgress; the state is a BackgroundProgress.
    /// </summary>
    public delegate void ReportProgressDelegate(int percentProgress, object userState);

    public delegate void RangeChanged(object sender, double min, double max);

    public delegate void TransitAdded(object sender, Transit transit);

    /// <summary>
    /// Raised by xyChart with the ruler as sender once the user lets go of it.
    /// </summary>
    public delegate void RulerMoved(object sender, double value);

    public delegate void SelectedPixelChanged(object sender, int x, int y);

    public delegate void ParameterChanged(object sender, double value);
}
