/*
 * Holds value types for example stars and colour-index table rows, and maps HarvardClassification
 * values to display letters and colours. The type converter routes string conversion through
 * DisplayValue, so a classification shows as one letter in a property grid. ToColour looks up a
 * palette by the enum's integer value and blends toward the next entry by subclass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;

namespace KepCurve
{
    /// <summary>
    /// Basic Example Star. Stores the name, scientificname, absolutemagnitude and class only.
    /// </summary>
    public struct ExampleStar
    {
        public string Name;
        public string ScientificName;
        public double AbsoluteMagnitude;
        public SpectralClass Class;

        public ExampleStar(string name, string scientificName, double absolutemagnitude, SpectralClass spectralClass)
        {
            Name = name;
            ScientificName = scientificName;
            AbsoluteMagnitude = absolutemagnitude;
            Class = spectralClass;
        }
    }

    /// <summary>
    /// Entry from B to V table
    /// </summary>
    public struct BVentry
    {
        public String Classification;

        public double Teff;
        public double logT;
        public double BCv;
        public double Mv;
        public double logL;
        public double UB;
        public double BV;
        public double VIc;
        public double VKs;
        public double JH;
        public double HK;
        public double KsW1;
        public double Msun;
        public double logAge;
        public double by;
        public double M_J;
        public double M_K;
        public double Mbol;

        /// <summary>
        /// Copies each argument unchanged with no validation; parameter order matches the field
        /// declaration order, so positional calls must follow it.
        /// </summary>
        public BVentry(String classification,
                        double Teff,
                        double logT,
                        double BCv,
                        double Mv,
                        double logL,
                        double UB,
                        double BV,
                        double VIc,
                        double VKs,
                        double JH,
                        double HK,
                        double KsW1,
                        double Msun,
                        double logAge,
                        double by,
                        double M_J,
                        double M_K,
                        double Mbol)
        {
            this.Classification = classification;
            this.Teff = Teff;
            this.logT = logT;
            this.BCv = BCv;
            this.Mv = Mv;
            this.logL = logL;
            this.UB = UB;
            this.BV = BV;
            this.VIc = VIc;
            this.VKs = VKs;
            this.JH = JH;
            this.HK = HK;
            this.KsW1 = KsW1;
            this.Msun = Msun;
            this.logAge = logAge;
            this.by = by;
            this.M_J = M_J;
            this.M_K = M_K;
            this.Mbol = Mbol;
        }
    }

    // This way we can use the type in the PropertyGrid etc
    public class HarvardClassificationTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only string is reported as a convertible destination.
            return destinationType.Equals(typeof(string));
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Any other value or destination is handed to the base TypeConverter.
            if (destinationType == typeof(string) && value is HarvardClassification)
            {
                HarvardClassification hc = (HarvardClassification)value;
                return hc.DisplayValue();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public static class HarvardClassificationTypeExtensions
    {
        /// <summary>
        /// Each listed member maps to its single letter, with Unknown shown as U. Any value outside
        /// the switch, such as a cast integer, falls back to the enum's own ToString.
        /// </summary>
        public static string DisplayValue(this HarvardClassification value)
        {
            switch (value)
            {
                case HarvardClassification.Unknown:
                    return "U";
                case HarvardClassification.O:
                    return "O";
                case HarvardClassification.B:
                    return "B";
                case HarvardClassification.A:
                    return "A";
                case HarvardClassification.F:
                    return "F";
                case HarvardClassification.G:
                    return "G";
                case HarvardClassification.K:
                    return "K";
                case HarvardClassification.M:
                    return "M";
                case HarvardClassification.L:
                    return "L";
                case HarvardClassification.T:
                    return "T";
                case HarvardClassification.Y:
                    return "Y";
            }
            return value.ToString();
        }

        public static string ToString(this HarvardClassification value)
        {
            // Returns whatever the converter registered for the enum type produces when converting
            // to string.
            return (string)TypeDescriptor.GetConverter(typeof(HarvardClassification)).ConvertTo(value, typeof(string));
        }

        /// <summary>
        /// Indexed directly by the enum's integer value. With nine entries, both the value and
        /// value + 1 used by ToColour must lie in 0..8.
        /// </summary>
        static List<Color> actualColours = new List<Color>()
        {
            Color.Red,
            Color.FromArgb(0x9b, 0xb0, 0xff),
            Color.FromArgb(0xaa, 0xbf, 0xff),
            Color.FromArgb(0xca, 0xd7, 0xff),
            Color.FromArgb(0xf8, 0xf7, 0xff),
            Color.FromArgb(0xff, 0xf4, 0xea),
            Color.FromArgb(0xff, 0xd2, 0xa1),
            Color.FromArgb(0xff, 0xcc, 0x6f),
            Color.FromArgb(0xff, 0x00, 0x00),
        };

        public static Color ToColour(this HarvardClassification value, int subclass)
        {
            Color colour = actualColours[(int)value];

            // Subclass 0 returns the entry itself without reading the next one.
            if (subclass == 0) { return colour; }
            else
            {
                // Linear blend toward the next entry. From (0x9b,0xb0,0xff) to (0xaa,0xbf,0xff) at
                // subclass 5, dr = 15 and r = 155 + 15*5/10 = 162.5, which is truncated to 162.
                // Subclass 10 reaches the next colour exactly. Values outside 0..10 extrapolate
                // and can leave 0..255, where FromArgb throws.
                Color nextcolour = actualColours[(int)value + 1];
                double dr = nextcolour.R - colour.R;
                double dg = nextcolour.G - colour.G;
                double db = nextcolour.B - colour.B;

                double r = colour.R + dr * subclass / 10;
                double g = colour.G + dg * subclass / 10;
                double b = colour.B + db * subclass / 10;

                // The three-argument FromArgb gives a fully opaque colour.
                return Color.FromArgb((int)r, (int)g, (int)b);
            }
        }
    }
}
