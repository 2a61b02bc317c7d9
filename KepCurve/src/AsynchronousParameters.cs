/*
 * Keeps three ordered lists of name and value pairs: two hold values of type T and one holds true
 * or false options. It answers lookups by name over these lists. Each lookup walks its list from
 * the start, so with duplicate names the first pair wins, and a missing name gives default(T) or
 * false.
 */
using System.Collections.Generic;

namespace KepCurve
{
    public class AsynchronousParameters<T>
    {
        private List<KeyValuePair<string, T>> parameters = new List<KeyValuePair<string, T>>();
        private List<KeyValuePair<string, T>> fileParameters = new List<KeyValuePair<string, T>>();
        private List<KeyValuePair<string, bool>> options = new List<KeyValuePair<string, bool>>();

        /// <summary>
        /// The setter replaces the whole list. If the list is set to null, later lookups throw when
        /// they enumerate it.
        /// </summary>
        public List<KeyValuePair<string, T>> Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        public List<KeyValuePair<string, T>> FileParameters
        {
            get { return fileParameters; }
            set { fileParameters = value; }
        }

        public List<KeyValuePair<string, bool>> Options
        {
            get { return options; }
            set { options = value; }
        }

        public bool ContainsParameter(string name)
        {
            foreach (KeyValuePair<string, T> pair in Parameters)
            {
                // Names are compared with string ==, so matching is ordinal and case sensitive:
                // "Period" does not find "period".
                if (pair.Key == name)
                {
                    return true;
                }
            }

            return false;
        }

        public bool ContainsFileParameter(string name)
        {
            foreach (KeyValuePair<string, T> pair in FileParameters)
            {
                if (pair.Key == name)
                {
                    return true;
                }
            }
            return false;
        }

        public bool ContainsOption(string name)
        {
            foreach (KeyValuePair<string, bool> pair in Options)
            {
                if (pair.Key == name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An absent option and an option stored as false both return false. ContainsOption is the
        /// way to tell them apart.
        /// </summary>
        public bool GetOption(string name)
        {
            foreach (KeyValuePair<string, bool> pair in Options)
            {
                if (pair.Key == name)
                {
                    return pair.Value;
                }
            }

            return false;
        }

        public T GetParameter(string name)
        {
            foreach (KeyValuePair<string, T> pair in Parameters)
            {
                if (pair.Key == name)
                {
                    return pair.Value;
                }
            }

            // For a reference T this is null, and for double it is 0. Callers therefore cannot
            // tell a missing name from a stored default value without ContainsParameter.
            return default(T);
        }

        public T GetFileParameter(string name)
        {
            foreach (KeyValuePair<string, T> pair in FileParameters)
            {
                if (pair.Key == name)
                {
                    return pair.Value;
                }
            }

            return default(T);
        }
    }
}
