/*
 * Holds one excluded time range whose ends are XML attributes, tests whether a time falls inside
 * it, and compares two ranges by start or end as chosen by ExclusionComparison.
 */
using System;
using System.Xml.Serialization;

namespace KepCurve
{
    public enum ExclusionComparison
    {
        Start,
        End
    }

    /// <summary>
    /// A time range the user excluded from the curves.
    /// </summary>
    public class Exclusion
    {
        /// <summary>
        /// Both ends start as NaN, so a range never set contains no time: every comparison with NaN
        /// is false.
        /// </summary>
        private double start = Double.NaN;
        private double end = Double.NaN;

        public Exclusion()
        {
        }

        public Exclusion(double start, double end)
        {
            this.start = start;
            this.end = end;
        }

        [XmlAttribute("start")]
        public double Start
        {
            get { return start; }
            set { start = value; }
        }

        [XmlAttribute("end")]
        public double End
        {
            get { return end; }
            set { end = value; }
        }

        /// <summary>
        /// True inside the range, both ends included.
        /// </summary>
        public bool InTransit(double time)
        {
            return time >= start && time <= end;
        }

        public int CompareTo(Exclusion other, ExclusionComparison compareType)
        {
            if (compareType == ExclusionComparison.End)
            {
                return end.CompareTo(other.end);
            }
            // Any value other than End compares by start.
            return start.CompareTo(other.start);
        }
    }
}
