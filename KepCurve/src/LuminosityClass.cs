/*
 * Holds a star's Yerkes luminosity class as a main class plus a subclass, each exposed as an XML
 * attribute that raises a change notification only when its value actually changes. TryParse turns
 * text such as "IVb" into an instance. The string constructor wraps TryParse and throws when
 * parsing fails or leaves unparsed text. ToString goes the other way through the enums' type
 * converters.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace KepCurve
{
    public class LuminosityClass : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both parts start as Unknown, and the parameterless constructor, which XmlSerializer
        /// needs, leaves them that way.
        /// </summary>
        private YerkesClassification yerkesClass = YerkesClassification.Unknown;
        private YerkesSubClassification subClass = YerkesSubClassification.Unknown;

        public LuminosityClass()
        {
        }


        public LuminosityClass(string luminosityClass)
        {
            LuminosityClass result;
            string residual;
            // Parsing can succeed with leftover text when the part after the numerals is not a
            // subclass member. That text comes back in residual and is rejected below, while a
            // null or whitespace-only residual is accepted.
            if (TryParse(luminosityClass, out result, out residual))
            {
                Class = result.Class;
                SubClass = result.SubClass;
                if (!string.IsNullOrWhiteSpace(residual))
                {
                    throw new Exception("Illegal luminosity class");
                }
            }
            else
            {
                throw new Exception("Illegal luminosity class");
            }
        }

        public LuminosityClass(YerkesClassification yerkesClass, YerkesSubClassification subClass)
        {
            Class = yerkesClass;
            SubClass = subClass;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            // The event is null when nothing has subscribed, so it is checked before being raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [XmlAttribute("Class")]
        public YerkesClassification Class
        {
            get { return this.yerkesClass; }
            set
            {
                // Assigning the current value raises nothing, so repeated sets from the
                // constructors or deserialization send no extra notifications.
                if (this.yerkesClass != value)
                {
                    this.yerkesClass = value;
                    NotifyPropertyChanged("Class");
                }
            }
        }

        [XmlAttribute("SubClass")]
        public YerkesSubClassification SubClass
        {
            get { return this.subClass; }
            set
            {
                if (this.subClass != value)
                {
                    this.subClass = value;
                    NotifyPropertyChanged("SubClass");
                }
            }
        }

        public static bool TryParse(string value, out LuminosityClass lClass, out string residual)
        {
            lClass = null;
            // On each path that returns false, residual still holds the whole input.
            residual = value;
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            // The leading roman numerals are read as the main class and everything after them is
            // tried as the subclass, so "Ia" splits into "I" and "a", and "IVb" into "IV" and "b".
            int length = 0;
            while (length < value.Length && (value[length] == 'I' || value[length] == 'V'))
            {
                length++;
            }
            string numerals = value.Substring(0, length);
            string rest = value.Substring(length);
            YerkesClassification mainClass = YerkesClassification.Unknown;
            if (Enum.TryParse(numerals, out mainClass))
            {
                YerkesSubClassification sub = YerkesSubClassification.none;
                // A whitespace-only rest stays in residual and the subclass stays none. Text that
                // names no subclass also stays in residual, so the caller can detect it.
                residual = rest;
                if (rest.Length > 0)
                {
                    residual = rest;
                    if (!string.IsNullOrWhiteSpace(rest))
                    {
                        if (Enum.TryParse<YerkesSubClassification>(rest, out sub))
                        {
                            // A null residual signals that the subclass text was fully consumed.
                            residual = null;
                        }
                    }
                }

                lClass = new LuminosityClass(mainClass, sub);
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            string yClass = TypeDescriptor.GetConverter(typeof(YerkesClassification)).ConvertToString(this.yerkesClass);
            string subClass = TypeDescriptor.GetConverter(typeof(YerkesSubClassification)).ConvertToString(this.subClass);
            // When the main class has a non-blank Prefix, only the subclass text is returned.
            // Otherwise the two strings are joined, so "IV" followed by the subclass string.
            if (!string.IsNullOrWhiteSpace(this.yerkesClass.Prefix()))
            {
                return subClass;
            }

            return yClass + subClass;
        }
    }
}
