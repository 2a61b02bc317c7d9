/*
 * Supplies readable text for ParameterFreedom values. The TypeConverter subclass converts to
 * string through DisplayValue. The extension ToString asks TypeDescriptor for the type's converter
 * and casts its string result.
 */
using System;
using System.ComponentModel;

namespace KepCurve
{
    public class ParameterFreedomConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only string is accepted as a target type.
            return destinationType.Equals(typeof(string));
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Other values or target types fall back to the base TypeConverter behaviour.
            if (destinationType == typeof(string) && (value is ParameterFreedom))
            {
                ParameterFreedom p = (ParameterFreedom)value;
                return p.DisplayValue();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public static class ParameterFreedomExtensions
    {
        public static string DisplayValue(this ParameterFreedom value)
        {
            switch (value)
            {
                case ParameterFreedom.None:
                    return "Fixed";
                case ParameterFreedom.Global:
                    return "Single value for all transits";
                case ParameterFreedom.PerTransit:
                    return "Different value per transit";
                default:
                    // Calls the enum's own instance ToString, which C# prefers over the extension
                    // below, so this does not recurse.
                    return value.ToString();
            }
        }

        /// <summary>
        /// Ordinary value.ToString() calls bind to the instance method, so this extension runs only
        /// when called as ParameterFreedomExtensions.ToString(value).
        /// </summary>
        public static string ToString(this ParameterFreedom value)
        {
            TypeConverter conv = TypeDescriptor.GetConverter(typeof(ParameterFreedom));
            return (string)conv.ConvertTo(value, typeof(string));
        }
    }
}
