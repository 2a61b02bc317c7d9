using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;


namespace KepCurve.ObjectListView
{
    /// <summary>
    /// This class allows to compare two strings based on a relational operator 
    /// </summary>
    internal class StringComparerPredicate
    {
        /// <summary>
        /// init with the old text and the property we look at 
        /// </summary>
        /// <param name="property">This is the property descriptor of the property we are filtering on</param>
        /// <param name="value">the text we are filtering on</param>
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.String.ToUpper")] 
        public StringComparerPredicate(PropertyDescriptor property, string value, RelationalOperator op) {
            if (property == null) throw new ArgumentNullException("property");
            this.property = property;
            this.compareTo = value;

            // Do we need to support wildcard (% or *) matches?
            if (this.compareTo != null && this.compareTo.IndexOfAny(new char[] { '%', '*' }) > -1) {
                // Each * or % becomes .* and other characters are escaped, so they match only
                // themselves. Only the start is anchored: "a%c" becomes "^a.*c", which also
                // matches "abcd".
                StringBuilder pattern = new StringBuilder();
                pattern.Append("^");
                foreach (char c in this.compareTo) {
                    if (c == '*' || c == '%')
                        pattern.Append(".*");
                    else
                        pattern.Append(Regex.Escape(c.ToString()));
                }
                // Case is ignored only for wildcard matches. Plain comparisons use
                // string.CompareTo.
                this.exp = new Regex(pattern.ToString(), RegexOptions.IgnoreCase);
            }

            this.op = op;
        }


        public bool Matches(object item) {
            if (item == null) throw new ArgumentNullException("item");
            // The item's type must equal ComponentType exactly, so a derived type is rejected.
            if (property.ComponentType != item.GetType())
                throw new ArgumentException("item");
            if (op == RelationalOperator.None)
                throw new ArgumentException("op");

            try {
                // The property must yield a string or null. Any other type throws
                // InvalidCastException, which the catch below does not handle.
                string actual = (string)property.GetValue(item);
                int comparison;
                if (compareTo == null) {
                    // Two nulls are equal, and a non-null value counts as greater than null.
                    comparison = (actual == null) ? 0 : -1;
                }
                else if (actual == null) {
                    comparison = 1;
                }
                else {
                    // If we're using a real regex, return its result
                    if (exp == null || (op != RelationalOperator.Equal && op != RelationalOperator.NotEqual))
                        comparison = compareTo.CompareTo(actual);
                    else {
                        Match m = exp.Match(actual);
                        return op == RelationalOperator.Equal ? m.Success : !m.Success;
                    }
                }
                // comparison is compareTo against the item's value, so its sign is inverted. Greater
                // holds when the item's value sorts after compareTo.
                switch (op) {
                    case RelationalOperator.GreaterThan:
                        return comparison < 0;
                    case RelationalOperator.GreaterOrEqualThan:
                        return comparison <= 0;
                    case RelationalOperator.LessThan:
                        return comparison > 0;
                    case RelationalOperator.LessOrEqualThan:
                        return comparison >= 0;
                    case RelationalOperator.NotEqual:
                        return comparison != 0;
                    case RelationalOperator.Equal:
                    default:
                        return comparison == 0;
                }
            }
            catch (TargetException) {
                // A property path that cannot be resolved on this item counts as no match.
                if (property is PropertyPathDescriptor)
                    return false;
                else
                    throw;
            }
        }

        string compareTo;
        readonly PropertyDescriptor property;
        RelationalOperator op;
        Regex exp;
    }
}
