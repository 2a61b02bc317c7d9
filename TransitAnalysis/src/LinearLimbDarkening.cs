using System; 

namespace TransitAnalysis
{
    /// <summary>
    /// Linear law. The fraction is 1 at mu = 1 and 1 - c at mu = 0.
    /// </summary>
    public class LinearLimbDarkening : LimbDarkeningFunction
    {
        private double c = Double.NaN;

        public LinearLimbDarkening(double c)
            : base()
        {
            this.c = c;
        }

        public override double[] Coefficients
        {
            get
            {
                double[] coefficients = new double[1];
                coefficients[0] = c;
                return coefficients;
            }
            set
            {
                // Null or empty arrays leave c unchanged.
                if ((value != null) && (value.Length > 0))
                {
                    c = value[0];
                }
            }
        }

        /// <summary>
        /// Computes the fraction of a star's surface brightness at the point mu on a disk profile.
        /// </summary> 
        /// <param name="mu">cos'(theta) on the star's disk.  Range: [0,1].</param> 
        /// <returns>A double value between 0.0 and 1.0 representing the fraction of the brightness at mu </returns> 
        public override double GetFractionAtMu(double mu)
        {
            // Example: c = 0.6, mu = 0.5 gives 1 - 0.3 = 0.7.
            return 1 - c * (1 - mu);
        }
    }
}
