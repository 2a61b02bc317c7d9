using System.ComponentModel;

namespace KepCurve
{
    /// <summary>
    /// How a model parameter may move in a fit.
    /// </summary>
    [TypeConverter(typeof(ParameterFreedomConverter))]
    public enum ParameterFreedom
    {
        None,
        Global,
        PerTransit
    }
}
