using System;
using System.Xml.Serialization;

namespace KepCurve
{
    public enum TransitComparison
    {
        TransitMidPoint,
        PlanetID
    }

    /// <summary>
    /// One marked transit: a single event carrying what a Planet carries, plus the planet it
    /// belongs to. PlanetID null, or naming no planet, makes it an orphan.
    /// </summary>
    public class Transit : Planet, IComparable<Transit>
    {
        private string planetID = null;
        private bool complete = false;

        public Transit()
        {
        }

        public Transit(double transitMidPoint)
        {
            TransitMidPoint = transitMidPoint;
        }

        [XmlAttribute("planet")]
        public string PlanetID
        {
            get { return planetID; }
            set { planetID = value; }
        }

        [XmlElement("Complete")]
        public bool Complete
        {
            get { return complete; }
            set { complete = value; }
        }

        /// <summary>
        /// Only inside this one event, mid-time ± Duration/2, both ends included; unlike
        /// Planet.InTransit it does not repeat every period.
        /// </summary>
        public new bool InTransit(double time)
        {
            return time >= TransitMidPoint - Duration / 2.0 && time <= TransitMidPoint + Duration / 2.0;
        }

        public int CompareTo(Transit other)
        {
            return TransitMidPoint.CompareTo(other.TransitMidPoint);
        }

        public int CompareTo(Transit other, TransitComparison compareType)
        {
            if (compareType == TransitComparison.PlanetID)
            {
                return String.Compare(PlanetID, other.PlanetID, StringComparison.Ordinal);
            }
            return TransitMidPoint.CompareTo(other.TransitMidPoint);
        }
    }
}
