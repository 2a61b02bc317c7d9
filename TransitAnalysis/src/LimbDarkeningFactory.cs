using System;

namespace TransitAnalysis
{
    /// <summary>
    /// Builds limb darkening laws from the tabulated model of a sky group's channels. A table row
    /// holds 11 values: linear u; quadratic a, b; square-root c, d; logarithmic e, f; and the four
    /// parameters c1 to c4.
    /// </summary>
    public class LimbDarkeningFactory
    {
        private LimbDarkeningModel model;

        /// <summary>
        /// Problems reading the tables are added to msg.
        /// </summary>
        public LimbDarkeningFactory(int skyGroup, ref string msg)
        {
            string errors;
            model = new LimbDarkeningModel(skyGroup, out errors);
            msg = msg + errors;
        }

        /// <summary>
        /// The quadratic law of the row GetCoefficients gives, or null where it gives none.
        /// </summary>
        public QuadraticLimbDarkening GetQuadraticFunction(double temperature, double logG, double metallicity)
        {
            double[] coefficients = model.GetCoefficients(temperature, logG, metallicity);
            if (coefficients == null)
            {
                return null;
            }
            return new QuadraticLimbDarkening(coefficients[1], coefficients[2]);
        }
    }
}
