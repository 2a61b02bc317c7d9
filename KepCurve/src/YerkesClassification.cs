using System;
using System.ComponentModel;

namespace KepCurve
{
    /// <summary>
    /// Luminosity classes; VI is the subdwarfs, written with the "sd" prefix.
    /// </summary>
    public enum YerkesClassification
    {
        Unknown,
        I,
        II,
        III,
        IV,
        V,
        VI,
        VII
    }

    /// <summary>
    /// A luminosity class's subclass; none writes as nothing.
    /// </summary>
    [TypeConverter(typeof(YerkesSubClassificationConverter))]
    public enum YerkesSubClassification
    {
        Unknown,
        none,
        a,
        ab,
        b
    }

    public class YerkesSubClassificationConverter : EnumConverter
    {
        public YerkesSubClassificationConverter()
            : base(typeof(YerkesSubClassification))
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && (value is YerkesSubClassification)
                && ((YerkesSubClassification)value == YerkesSubClassification.none || (YerkesSubClassification)value == YerkesSubClassification.Unknown))
            {
                return "";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public static class YerkesClassificationExtensions
    {
        /// <summary>
        /// The prefix a class is written with in front of the spectral type, or "".
        /// </summary>
        public static string Prefix(this YerkesClassification value)
        {
            return value == YerkesClassification.VI ? "sd" : "";
        }
    }
}
