/*
 * Wraps Point's mode-aware CompareTo as an IComparer, so sorts and ordered collections can use one
 * chosen comparison mode.
 */
using System;
using System.Collections.Generic;

namespace KepCurve
{
    public class PointComparerFactory : IComparer<Point>
    {
        /// <summary>
        /// Set once in the constructor, so every Compare call uses the same mode.
        /// </summary>
        PointComparison compareType;
        public PointComparerFactory(PointComparison compareType)
        {
            this.compareType = compareType;
        }
        public int Compare(Point x, Point y)
        {
            return x.CompareTo(y, this.compareType);
        }
    }
}
