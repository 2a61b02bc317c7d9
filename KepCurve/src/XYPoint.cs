using System;

namespace KepCurve
{
    public enum XYPointComparison
    {
        X,
        Y
    }

    /// <summary>
    /// One plotted point. Ordered by X.
    /// </summary>
    public class XYPoint : IComparable<XYPoint>
    {
        /// <summary>
        /// Settable, so NormaliseY rewrites Y in place and a list sorted by Y needs sorting again
        /// afterwards.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }

        public XYPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public int CompareTo(XYPoint other)
        {
            // A null other throws.
            return X.CompareTo(other.X);
        }

        public int CompareTo(XYPoint other, XYPointComparison compareType)
        {
            if (compareType == XYPointComparison.Y)
            {
                return Y.CompareTo(other.Y);
            }
            return X.CompareTo(other.X);
        }
    }
}
