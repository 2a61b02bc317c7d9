/*
 * Holds one parameter's settings as plain public fields: name, a ParameterFreedom value, start
 * value, lower and upper bounds, and a standard deviation, all set together by the constructor.
 */
namespace KepCurve
{
    public struct Parameter
    {
        public string name;
        public ParameterFreedom freedom;
        public double initialValue;
        /// <summary>
        /// The bounds are stored as given. Nothing here checks that min is at most max or that the
        /// initial value lies between them.
        /// </summary>
        public double min, max;
        public double standardDeviation;

        public Parameter(string name, ParameterFreedom freedom, double initialValue, double min, double max, double standardDeviation)
        {
            this.name = name;
            this.freedom = freedom;
            this.initialValue = initialValue;
            this.min = min;
            this.max = max;
            this.standardDeviation = standardDeviation;
        }
    }
}
