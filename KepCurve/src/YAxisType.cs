using System;
using System.ComponentModel;

namespace KepCurve
{
    /// <summary>
    /// Which flux series a plot or fit uses; converted to words for axis labels.
    /// </summary>
    [TypeConverter(typeof(YAxisTypeConverter))]
    public enum YAxisType
    {
        NormalisedCorrectedFlux,
        NormalisedRawFlux,
        DetrendedCorrectedFlux,
        DetrendedRawFlux
    }

    public class YAxisTypeConverter : EnumConverter
    {
        public YAxisTypeConverter()
            : base(typeof(YAxisType))
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Only conversion to string is customised. Converting back goes to EnumConverter,
            // which parses member names, not these labels.
            if (destinationType == typeof(string) && (value is YAxisType))
            {
                switch ((YAxisType)value)
                {
                    case YAxisType.NormalisedCorrectedFlux:
                        return "Normalised corrected flux";
                    case YAxisType.NormalisedRawFlux:
                        return "Normalised raw flux";
                    case YAxisType.DetrendedCorrectedFlux:
                        return "Detrended corrected flux";
                    case YAxisType.DetrendedRawFlux:
                        return "Detrended raw flux";
                }
            }
            // Other destination types, and values outside the four cases, fall back to
            // EnumConverter, which gives the member name or the number.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
