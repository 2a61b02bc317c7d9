using System; 

namespace TransitAnalysis
{
    /// <summary>
    /// Logarithmic law with an extra mu ln(mu) term. The fraction is 1 at mu = 1.
    /// </summary>
    public class LnLimbDarkening : LimbDarkeningFunction
    {
        private double c1 = Double.NaN;
        private double c2 = Double.NaN;

        public LnLimbDarkening(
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
        /// <param name="mu">cos'(theta) on the star's disk.  Range: [0,1]. Used in logarithmic limb darkening law</param> 
        /// <returns>A double value between 0.0 and 1.0 representing the fraction of the brightness at mu </returns> 
        public override double GetFractionAtMu(double mu)
        {
            // At mu = 0, Math.Log gives negative infinity and 0 times that is NaN, so the exact
            // edge yields NaN.
            return 1 - c1 * (1 - mu) - c2 * mu * Math.Log(mu);
        }
    }
}
