using System.ComponentModel;

namespace KepCurve
{
    /// <summary>
    /// Spectral types from hottest to coolest; the values index HarvardClassificationTypeExtensions'
    /// colour list.
    /// </summary>
    [TypeConverter(typeof(HarvardClassificationTypeConverter))]
    public enum HarvardClassification
    {
        Unknown,
        O,
        B,
        A,
        F,
        G,
        K,
        M,
        L,
        T,
        Y
    }
}
