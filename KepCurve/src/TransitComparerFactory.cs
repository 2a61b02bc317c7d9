namespace KepCurve
{
    #region Using Directives Section

    using System;
    using System.Collections.Generic;

    #endregion // Using Directives Section

    /// <summary>
    /// Implements a mechanism to compare transits by a transit component.
    /// </summary>
    /// <remarks>
    /// <para type="description">
    /// Implements a mechanism to compare transits by a property so we can pass it as an argument to methods that accept an
    /// IComparer generic parameter.
    /// </para>
    /// </remarks>
    public class TransitComparerFactory : IComparer<Transit>
    {
        #region Public Methods Section

        /// <summary>
        /// Initializes a new instance of the <see cref="TransitComparerFactory"/> class.
        /// </summary>
        /// <param name="compareType">A <see cref="TransitComparison"/> value containing the transit comparison component type used
        /// to sort by.</param>
        public TransitComparerFactory(TransitComparison compareType)
        {
            this.compareType = compareType;
        }

        /// <summary>
        /// Compares the specified x.
        /// </summary>
        /// <param name="x">A <see cref="Transit"/> value containing the first transit in the comparison.</param>
        /// <param name="y">A <see cref="Transit"/> value containing the second transit in the comparison.</param>
        /// <returns>An int value containing zero if the two <see cref="Transit"/>'s compare as equal; less than zero if
        /// the first transit sorts before the second; otherwise greater than zero.</returns>
        public int Compare(Transit x, Transit y)
        {
            // The ordering rules live in the element's own CompareTo, so this class only picks the
            // component. x must not be null, because calling CompareTo on a null x throws before
            // any comparison runs. Elements whose chosen component compares as equal return zero,
            // and List<T>.Sort is not stable, so their relative order may change.
            return x.CompareTo(y, compareType);
        }

        #endregion // Public Methods Section

        #region Private Data Members Section

        /// <summary>
        /// Set only in the constructor, so each instance sorts by one component for its whole life.
        /// Create a second instance to sort by a different component.
        /// </summary>
        private TransitComparison compareType;

        #endregion // Private Data Members Section
    }
}
