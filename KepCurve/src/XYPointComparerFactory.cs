/*
 * Adapts XYPoint.CompareTo to IComparer by fixing one XYPointComparison at construction, so sorts
 * use that chosen ordering throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace KepCurve
{
    public class XYPointComparerFactory : IComparer<XYPoint>
    {
        XYPointComparison compareType;

        public XYPointComparerFactory(XYPointComparison compareType)
        {
            this.compareType = compareType;
        }

        public int Compare(XYPoint x, XYPoint y)
        {
            return x.CompareTo(y, compareType);
        }
    }
}
