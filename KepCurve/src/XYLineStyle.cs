namespace KepCurve
{
    public enum XYLineStyle
    {
        /// <summary>
        /// The only member, with value 0, so a default XYLineStyle is Solid.
        /// </summary>
        Solid
    }
}
