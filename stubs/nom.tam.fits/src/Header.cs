// Part of the stand-in for the nom.tam.fits FITS library (see Fits.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace nom.tam.fits
{
    /// <summary>
    /// The keyword cards of one HDU. A key that is not there, or has no value, gives null for a
    /// string and 0 for a number.
    /// </summary>
    public class Header
    {
        private Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Reads 80-character cards from offset up to END, and leaves offset at the first block after
        /// the header.
        /// </summary>
        internal Header(byte[] bytes, ref int offset)
        {
            bool end = false;
            while (!end)
            {
                if (offset + Fits.BlockSize > bytes.Length)
                {
                    throw new FitsException("Header has no END card");
                }
                for (int card = 0; card < Fits.BlockSize / 80; card++)
                {
                    string text = Encoding.ASCII.GetString(bytes, offset + card * 80, 80);
                    string key = text.Substring(0, 8).Trim();
                    if (key == "END")
                    {
                        end = true;
                        break;
                    }
                    if (text.Substring(8, 2) == "= " && !values.ContainsKey(key))
                    {
                        values[key] = text.Substring(10);
                    }
                }
                offset += Fits.BlockSize;
            }
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>
        /// A quoted value without its quotes and trailing blanks ('' stands for one quote); any
        /// other value up to its comment.
        /// </summary>
        public string GetStringValue(string key)
        {
            string field;
            if (!values.TryGetValue(key, out field))
            {
                return null;
            }
            field = field.TrimStart();
            if (!field.StartsWith("'"))
            {
                int slash = field.IndexOf('/');
                return (slash < 0 ? field : field.Substring(0, slash)).Trim();
            }
            StringBuilder text = new StringBuilder();
            for (int i = 1; i < field.Length; i++)
            {
                if (field[i] == '\'')
                {
                    if (i + 1 < field.Length && field[i + 1] == '\'')
                    {
                        text.Append('\'');
                        i++;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    text.Append(field[i]);
                }
            }
            return text.ToString().TrimEnd();
        }

        public int GetIntValue(string key)
        {
            return (int)GetLongValue(key);
        }

        private long GetLongValue(string key)
        {
            double value = GetDoubleValue(key);
            return double.IsNaN(value) ? 0 : (long)value;
        }

        public float GetFloatValue(string key)
        {
            return (float)GetDoubleValue(key);
        }

        /// <summary>
        /// FITS writes exponents with D as well as E.
        /// </summary>
        public double GetDoubleValue(string key)
        {
            string text = GetStringValue(key);
            double value;
            if (text != null && double.TryParse(text.Replace('D', 'E'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// Bytes of data after the header: |BITPIX|/8 × GCOUNT × (PCOUNT + NAXIS1 × … × NAXISn).
        /// </summary>
        internal long DataSize
        {
            get
            {
                int naxis = GetIntValue("NAXIS");
                if (naxis == 0)
                {
                    return 0;
                }
                long count = 1;
                for (int i = 1; i <= naxis; i++)
                {
                    count *= GetLongValue("NAXIS" + i);
                }
                long gcount = ContainsKey("GCOUNT") ? GetLongValue("GCOUNT") : 1;
                return Math.Abs(GetIntValue("BITPIX")) / 8 * gcount * (GetLongValue("PCOUNT") + count);
            }
        }
    }
}
