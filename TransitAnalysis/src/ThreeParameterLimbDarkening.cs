using System; 

namespace TransitAnalysis
{
    /// <summary>
    /// Law in mu, mu^1.5 and mu^2. The fraction is 1 at mu = 1 and 1 - c1 - c2 - c3 at mu = 0.
    /// </summary>
    public class ThreeParameterLimbDarkening : LimbDarkeningFunction
    {
        private double c1 = Double.NaN;
        private double c2 = Double.NaN;
        private double c3 = Double.NaN;

        public ThreeParameterLimbDarkening(
            double c1,
            double c2,
            double c3)
            : base()
        {
            this.c1 = c1;
            this.c2 = c2;
            this.c3 = c3;
        }

        public override double[] Coefficients
        {
            get
            {
                double[] coefficients = new double[3];
                coefficients[0] = c1;
                coefficients[1] = c2;
                coefficients[2] = c3;
                return coefficients;
            }
            set
            {
                // Needs at least three values; shorter or null arrays are ignored.
                if ((value != null) && (value.Length > 2))
                {
                    c1 = value[0];
                    c2 = value[1];
                    c3 = value[2];
                }
            }
        }

        /// <summary>
        /// Computes the fraction of a star's surface brightness at the point mu on a disk profile.
        /// </summary> 
        /// <param name="mu">cos'(theta) on the star's disk.  Range: [0,1]. Used in three parameter limb darkening law</param> 
        /// <returns>A double value between 0.0 and 1.0 representing the fraction of the brightness at mu </returns> 
        public override double GetFractionAtMu(double mu)
        {
            // Example: c1 = 0.2, c2 = 0.4, c3 = 0.1, mu = 0.25 gives 1 - 0.15 - 0.35 - 0.09375 =
            // 0.40625.
            return 1 - c1 * (1 - mu) - c2 * (1 - Math.Pow(mu, 1.5)) - c3 * (1 - Math.Pow(mu, 2));
        }
    }
}
