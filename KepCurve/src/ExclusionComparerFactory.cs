/*
 * Wraps Exclusion's mode-taking comparison in an IComparer, so one fixed ExclusionComparison can
 * drive generic sorts and searches.
 */
using System.Collections.Generic;

namespace KepCurve
{
    public class ExclusionComparerFactory : IComparer<Exclusion>
    {
        /// <summary>
        /// Set by the constructor and passed unchanged to every Compare call.
        /// </summary>
        private ExclusionComparison compareType;

        public ExclusionComparerFactory(ExclusionComparison compareType)
        {
            this.compareType = compareType;
        }

        public int Compare(Exclusion x, Exclusion y)
        {
            return x.CompareTo(y, compareType);
        }
    }
}
