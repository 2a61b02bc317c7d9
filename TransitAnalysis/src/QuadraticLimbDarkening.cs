using System; 

namespace TransitAnalysis
{
    /// <summary>
    /// Quadratic law. The fraction is 1 at mu = 1 and 1 - c1 - c2 at mu = 0.
    /// </summary>
    public class QuadraticLimbDarkening : LimbDarkeningFunction
    {
        private double c1 = Double.NaN;
        private double c2 = Double.NaN;

        public QuadraticLimbDarkening(
            double c1,
            double c2)
            : base()
        {
            this.c1 = c1;
            this.c2 = c2;
        }

        public override double[] Coefficients
        {
            get
            {
                double[] coefficients = new double[2];
                coefficients[0] = c1;
                coefficients[1] = c2;
                return coefficients;
            }
            set
            {
                // Needs at least two values, otherwise both coefficients are kept.
                if ((value != null) && (value.Length > 1))
                {
                    c1 = value[0];
                    c2 = value[1];
                }
            }
        }

        /// <summary>
        /// Computes the fraction of a star's surface brightness at the point mu on a disk profile.
        /// </summary> 
        /// <param name="mu">cos'(theta) on the star's disk.  Range: [0,1]. Used in quadratic limb darkening law</param> 
        /// <returns>A double value between 0.0 and 1.0 representing the fraction of the brightness at mu </returns> 
        public override double GetFractionAtMu(double mu)
        {
            // Example: c1 = 0.4, c2 = 0.2, mu = 0.5 gives 1 - 0.2 - 0.05 = 0.75.
            return 1 - c1 * (1 - mu) - c2 * Math.Pow(1 - mu, 2);
        }
    }
}
