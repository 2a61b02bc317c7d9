namespace KepCurve
{
    #region Using Directives Section

    using System;
    using System.Collections.Generic;

    #endregion // Using Directives Section

    /// <summary>
    /// Implements a mechanism to compare fits points by a <see cref="FitsPoint"/> component.
    /// </summary>
    /// <remarks>
    /// <para type="description">
    /// Implements a mechanism to compare fits points by a property so we can pass it as an argument to methods that accept an
    /// IComparer generic parameter.
    /// </para>
    /// </remarks>
    public class FitsPointComparerFactory : IComparer<FitsPoint>
    {
        #region Public Methods Section

        /// <summary>
        /// Initializes a new instance of the <see cref="FitsPointComparerFactory"/> class.
        /// </summary>
        /// <param name="compareType">A <see cref="FitsPointComparison"/> value containing the fits point comparison component type used
        /// to sort by.</param>
        public FitsPointComparerFactory(FitsPointComparison compareType)
        {
            this.compareType = compareType;
        }

        /// <summary>
        /// Compares the specified x.
        /// </summary>
        /// <param name="x">A <see cref="FitsPoint"/> value containing the first point in the comparison.</param>
        /// <param name="y">A <see cref="FitsPoint"/> value containing the second point in the comparison.</param>
        /// <returns>An int value containing zero if the two <see cref="FitsPoint"/>'s compare as equal; less than zero if
        /// the first point sorts before the second; otherwise greater than zero.</returns>
        public int Compare(FitsPoint x, FitsPoint y)
        {
            // Same contract as the transit comparer. x must not be null, and points that tie on
            // the chosen component may come out in any order under an unstable sort.
            return x.CompareTo(y, compareType);
        }

        #endregion // Public Methods Section

        #region Private Data Members Section

        private FitsPointComparison compareType;

        #endregion // Private Data Members Section
    }
}
