/*
 * Adds sorting to BindingList<T> so a bound grid can reorder rows by a column. ApplySortCore sorts
 * the underlying list in place by the chosen property's values, records the property and
 * direction, then raises a Reset change so bound views reload every row. RemoveSortCore clears the
 * recorded sort but leaves the items in their sorted order.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace KepCurve
{
    /// <summary>
    /// A BindingList that a bound grid can sort on any property whose values compare.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool sorted = false;
        private PropertyDescriptor sortProperty = null;
        private ListSortDirection sortDirection = ListSortDirection.Ascending;

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return sorted; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            List<T> items = (List<T>)Items;
            // Compares through the values' IComparable; a null value sorts first.
            Comparer<object> comparer = Comparer<object>.Default;
            items.Sort((a, b) =>
            {
                int order = comparer.Compare(property.GetValue(a), property.GetValue(b));
                // Descending flips each result, so -1 becomes 1.
                return direction == ListSortDirection.Ascending ? order : -order;
            });
            sortProperty = property;
            sortDirection = direction;
            sorted = true;
            // Reset with index -1 tells listeners the whole list changed.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            sorted = false;
            sortProperty = null;
        }
    }
}
