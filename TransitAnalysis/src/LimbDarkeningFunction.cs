using System; 
using System.Windows.Forms;

namespace TransitAnalysis
{
    /// <summary>
    /// Base for the limb darkening laws. Each subclass maps mu to a brightness fraction and exposes
    /// its coefficients as an array in the order its formula uses them.
    /// </summary>
    public abstract class LimbDarkeningFunction
    {
        public abstract double GetFractionAtMu(double mu);
        public abstract double[] Coefficients { get; set; }
    }

    public class SquareRootLimbDarkening : LimbDarkeningFunction
    {
        private double c1 = Double.NaN;
        private double c2 = Double.NaN;

        public SquareRootLimbDarkening(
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
                // A new array is built on every read, so editing it has no effect until it is
                // assigned back.
                double[] coefficients = new double[2];
                coefficients[0] = c1;
                coefficients[1] = c2;
                return coefficients;
            }
            set
            {
                // Null or one-element arrays are ignored and the old values stay.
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
        /// <param name="mu">cos'(theta) on the star's disk.  Range: [0,1]. Used in square root limb darkening law</param> 
        /// <returns>A double value between 0.0 and 1.0 representing the fraction of the brightness at mu </returns> 
        public override double GetFractionAtMu(double mu)
        {
            // Example: c1 = 0.4, c2 = 0.2, mu = 0.25 gives 1 - 0.3 - 0.1 = 0.6.
            return 1 - c1 * (1 - mu) - c2 * (1 - Math.Sqrt(mu));
        }
    }
}
