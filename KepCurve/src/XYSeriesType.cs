namespace KepCurve
{
    /// <summary>
    /// Scatter draws each point as a marker; LineWithoutPoints joins the points with a line.
    /// </summary>
    public enum XYSeriesType
    {
        Scatter,
        LineWithoutPoints
    }
}
