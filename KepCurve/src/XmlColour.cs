using System.Drawing;
using System.Xml.Serialization;

namespace KepCurve
{
    /// <summary>
    /// Lets XmlSerializer write and read a Color as its HTML name or #RRGGBB.
    /// </summary>
    public class XmlColour
    {
        private Color colour = Color.Black;

        public XmlColour()
        {
        }

        public XmlColour(Color colour)
        {
            this.colour = colour;
        }

        [XmlText]
        public string Web
        {
            get { return ColorTranslator.ToHtml(colour); }
            set { colour = ColorTranslator.FromHtml(value); }
        }

        public static implicit operator Color(XmlColour x)
        {
            return x.colour;
        }

        public static implicit operator XmlColour(Color c)
        {
            return new XmlColour(c);
        }
    }
}
