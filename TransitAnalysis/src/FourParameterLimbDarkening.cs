using System; 

namespace TransitAnalysis
{
    /// <summary>
    /// Law in powers 0.5, 1, 1.5 and 2 of mu. Here c1 pairs with the square root, whereas in the
    /// three-parameter law c1 is linear.
    /// </summary>
    public class FourParameterLimbDarkening : LimbDarkeningFunction
    {
        private double c1 = Double.NaN;
        private double c2 = Double.NaN;
        private double c3 = Double.NaN;
        private double c4 = Double.NaN;

        public FourParameterLimbDarkening(
            double c1,
            double c2,
            double c3,
            double c4)
            : base()
        {
            this.c1 = c1;
            this.c2 = c2;
            this.c3 = c3;
            this.c4 = c4;
        }

        public override double[] Coefficients
        {
            get
            {
                double[] coefficients = new double[4];
                coefficients[0] = c1;
                coefficients[1] = c2;
                coefficients[2] = c3;
                coefficients[3] = c4;
                return coefficients;
            }
            set
            {
                // Needs four values, otherwise all four stay unchanged.
                if ((value != null) && (value.Length > 3))
                {
                    c1 = value[0];
                    c2 = value[1];
                    c3 = value[2];
                    c4 = value[3];
                }
            }
        }

        /// <summary>
        /// Computes the fraction of a star's surface brightness at the point mu on a disk profile.
        /// </summary> 
        /// <param name="mu">cos'(theta) on the star's disk.  Range: [0,1]. Used in four parameter limb darkening law</param> 
        /// <returns>A double value between 0.0 and 1.0 representing the fraction of the brightness at mu </returns> 
        public override double GetFractionAtMu(double mu)
        {
            // Example: all coefficients 0.1, mu = 0.25 gives 1 - 0.05 - 0.075 - 0.0875 - 0.09375 =
            // 0.69375.
            return 1 - c1 * (1 - Math.Pow(mu, 0.5)) - c2 * (1 - mu) - c3 * (1 - Math.Pow(mu, 1.5)) - c4 * (1 - Math.Pow(mu, 2));
        }
    }
}
