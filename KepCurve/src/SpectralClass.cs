using System;
using System.ComponentModel;
using System.Globalization;

namespace KepCurve
{
    /// <summary>
    /// A Harvard class and its subclass, such as G2 or O9.5.
    /// </summary>
    public class SpectralClass
    {
        private HarvardClassification harvardClass = HarvardClassification.Unknown;
        private double subClass = Double.NaN;

        public SpectralClass()
        {
        }

        public SpectralClass(HarvardClassification harvardClass, double subClass)
        {
            this.harvardClass = harvardClass;
            this.subClass = subClass;
        }

        /// <summary>
        /// Throws on text that does not start with a spectral class.
        /// </summary>
        public SpectralClass(string value)
        {
            SpectralClass result;
            string extra;
            if (!TryParse(value, out result, out extra))
            {
                throw new Exception("Illegal spectral class");
            }
            harvardClass = result.harvardClass;
            subClass = result.subClass;
        }

        /// <summary>
        /// Passes over an "sd" or "esd" prefix, reads the class letter and its number, and hands
        /// back the rest in extra: "G2V" gives G, 2 and "V".
        /// </summary>
        public static bool TryParse(string value, out SpectralClass spectralClass, out string extra)
        {
            spectralClass = null;
            extra = value;
            if (String.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            string text = value.StartsWith("esd") ? value.Substring(3) : value.StartsWith("sd") ? value.Substring(2) : value;
            HarvardClassification harvard;
            if (text.Length == 0 || !Char.IsLetter(text[0]) || !Enum.TryParse(text.Substring(0, 1), out harvard) || harvard == HarvardClassification.Unknown)
            {
                return false;
            }
            int end = 1;
            while (end < text.Length && (Char.IsDigit(text[end]) || text[end] == '.'))
            {
                end++;
            }
            double sub = Double.NaN;
            if (end > 1 && !Double.TryParse(text.Substring(1, end - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out sub))
            {
                return false;
            }
            spectralClass = new SpectralClass(harvard, sub);
            extra = text.Substring(end);
            return true;
        }

        public override string ToString()
        {
            string harvard = TypeDescriptor.GetConverter(typeof(HarvardClassification)).ConvertToString(harvardClass);
            return Double.IsNaN(subClass) ? harvard : harvard + subClass.ToString(CultureInfo.InvariantCulture);
        }
    }
}
