namespace KepCurve
{
    /// <summary>
    /// The marker xyChart draws for each point of a Scatter series.
    /// </summary>
    public enum MarkerStyle
    {
        Circle,
        Cross
    }
}
