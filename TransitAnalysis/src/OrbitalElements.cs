using System; 
using System.Numerics; 
using System.Windows.Forms; 
using System.Linq; 
using MathNet.Numerics; 

namespace TransitAnalysis 
{
    /// <summary>
    /// Orbit geometry helpers. Angles are in radians except where degrees are stated.
    /// </summary>
    public class OrbitalElements
    {
        #region Declaration Section

        private const int defaultPrecision = 10;

        #endregion

        public OrbitalElements()
        {
        }

        /// <summary> 
        /// Calculates the minimum inclination value that will result in planetary transits. 
        /// </summary> 
        /// <param name="eccentricity">The eccentricity value of the planet's orbit.</param> 
        /// <param name="omega">The omega value in degrees of the planet's orbit.</param> 
        /// <param name="rSource">The radius of the star in units of the semi-major axis.</param> 
        /// <param name="rpRStar">The radius of the planet in units of the radius of the star.</param> 
        /// <returns> The double value in degrees of the minimum inclination of the planet's orbit relative 
        /// to the star necessary for the planet to transit the star. </returns> 
        public static double MinimumIForTransits(double eccentricity, double omega, double rSource, double rpRStar)
        {
            // a is the semi-major axis in stellar radii. Example: rSource = 0.1 gives a = 10.
            double a = 1 / rSource;

            double x = MinimumSinIForTransits(a, eccentricity, omega, rpRStar);

            // A sine above 1, or NaN, makes Asin return NaN.
            return (180 * System.Math.Asin(x) / System.Math.PI);
        }

        /// <summary> 
        /// Calculates the sine of the minimum inclination value that will result in planetary transits. 
        /// </summary> 
        /// <param name="a">The semi-major axis of the planet's orbit.</param> 
        /// <param name="eccentricity">The eccentricity value of the planet's orbit.</param> 
        /// <param name="omega">The omega value in degrees of the planet's orbit.</param> 
        /// <param name="p">The radius of the planet in units of the radius of the star.</param> 
        /// <returns> The sine of the minimum inclination of the planet's orbit relative 
        /// to the star necessary for the planet to transit the star. </returns> 
        public static double MinimumSinIForTransits(double a, double eccentricity, double omega, double p)
        {
            omega = Math.PI * omega / 180;

            // Circular orbits skip the Kepler solver, since E equals M there.
            double phaseOfConjunction = PhaseOfConjunction(eccentricity, omega);
            double MAtConjunction = 2 * Math.PI * phaseOfConjunction;

            double EAtConjunction;
            if (eccentricity > 0)
                EAtConjunction = EccentricAnomaly(eccentricity, MAtConjunction);
            else
                EAtConjunction = MAtConjunction;

            // r/a is 1 - e cos E. The ratio is the squared sine of the inclination at which the
            // projected separation at conjunction is 1 + p stellar radii.
            double numerator = Math.Pow(1 - eccentricity * Math.Cos(EAtConjunction), 2) - Math.Pow((1 + p) / a, 2);
            double denominator = Math.Pow((Math.Cos(EAtConjunction) - eccentricity) * Math.Sin(omega) + Math.Sqrt(1 - eccentricity * eccentricity) * Math.Sin(EAtConjunction) * Math.Cos(omega), 2);

            double ratio = numerator / denominator;

            // A negative ratio makes Math.Sqrt return NaN.
            return Math.Sqrt(ratio);
        }

        /// <summary>
        /// Computes the fractional phase of conjunction geometry and uses it to calculate the minimum 
        /// inclination value for a transit to be observed. 
        /// </summary>
        /// <param name="e">The eccentricity value.</param>
        /// <param name="omega">The omega value in radians.</param>
        /// <returns> The fractional phase of conjunction geometry. </returns>
        public static double PhaseOfConjunction(double e, double omega)
        {
            double meanAnomaly, trueAnomaly, eccentricAnomaly, y, x;

            // True anomaly pi/2 - omega, wrapped into 0 to 2 pi.
            trueAnomaly = ((Math.PI / 2) - omega);

            //Put in range of 0 to 2 pi
            while (trueAnomaly < 0)
                trueAnomaly += 2 * Math.PI;

            while (trueAnomaly > 2 * Math.PI)
                trueAnomaly -= 2 * Math.PI;

            double r_over_a = (1 - e * e) / (1 + e * Math.Cos(trueAnomaly));
            // y is cos E, from (e + cos nu)/(1 + e cos nu). x is |sin E|, negated for the second
            // half of the orbit.
            y = e + (r_over_a * Math.Cos(trueAnomaly));
            x = Math.Sqrt(Math.Abs(1 - (y * y)));

            if (trueAnomaly > Math.PI)
                x = -1 * x;

            eccentricAnomaly = Math.Atan2(x, y);

            // Kepler's equation gives the mean anomaly. Since Atan2 returns values in (-pi, pi],
            // the phase can be negative.
            meanAnomaly = eccentricAnomaly - e * Math.Sin(eccentricAnomaly);

            return meanAnomaly / (2 * Math.PI);
        }

        //Calculates the eccentric anomaly from the mean anomaly. Iteratively solves the transcendental equation E - esinE = M
        //Assumes users interested in ten decimal accuracy
        public static double EccentricAnomaly(double eccentricity, double meanAnomaly)
        {
            return (EccentricAnomaly(eccentricity, meanAnomaly, defaultPrecision));
        }

        /// <summary>
        /// Newton iteration from M + e/2. Stops when a step is below 10^-precision or after 100
        /// iterations, then rounds to precision decimals.
        /// </summary>
        public static double EccentricAnomaly(double eccentricity, double meanAnomaly, int precision)
        {
            double TOL = Math.Pow(10, -precision);
            double prev, current, change;
            int iterations = 0;

            prev = (meanAnomaly + eccentricity / 2);

            do
            {
                current = prev - (prev - eccentricity * Math.Sin(prev) - meanAnomaly) / (1 - eccentricity * Math.Cos(prev));
                change = Math.Abs(prev - current);
                prev = current;
            } while (change > TOL && ++iterations < 100);

            return (Math.Round(current * Math.Pow(10, precision)) / Math.Pow(10, precision));
        }

        public static double TrueAnomaly(double eccentricity, double eccentricAnomaly)
        {
            return (TrueAnomaly(eccentricity, eccentricAnomaly, defaultPrecision));
        }

        /// <summary>
        /// Atan2 of sin and cos keeps the quadrant, so the result lies in (-pi, pi], rounded to
        /// precision decimals.
        /// </summary>
        public static double TrueAnomaly(double eccentricity, double eccentricAnomaly, int precision)
        {
            double SinE, CosE, SqrtE, y, x, trueAnomaly;

            SinE = Math.Sin(eccentricAnomaly);
            CosE = Math.Cos(eccentricAnomaly);
            SqrtE = Math.Sqrt(1 - (eccentricity * eccentricity));

            y = (SqrtE * SinE) / (1 - eccentricity * CosE);
            x = (CosE - eccentricity) / (1 - (eccentricity * CosE));
            trueAnomaly = Math.Atan2(y, x);
            return (Math.Round(trueAnomaly * Math.Pow(10, precision)) / Math.Pow(10, precision));
        }

        /// <summary>
        /// Projected separation in stellar radii at phase, offset by phi_c. omega is in radians
        /// here, unlike MinimumSinIForTransits, which takes degrees.
        /// </summary>
        public static double ImpactParameter(double phase, double sin_i, double a, double e, double omega, double phi_c, double p)
        {
            double MofT, EofT, part1, part2, ansI;
            double confirmationValue;

            //Phase already is the decimal part of the total phase so there is no need to perform that truncation
            MofT = 2 * Math.PI * (phase + phi_c);

            //Compute the eccentric anomaly here
            if (e > 0)
                EofT = EccentricAnomaly(e, MofT);
            else
                EofT = MofT;

            part1 = (Math.Pow(1 - e * Math.Cos(EofT), 2));
            part2 = Math.Pow(((Math.Cos(EofT) - e) * Math.Sin(omega) + Math.Sqrt(1 - e * e) * Math.Sin(EofT) * Math.Cos(omega)) * sin_i, 2);
            ansI = Math.Sqrt(part1 - part2) * a;

            // A negative sin(E + omega) forces p + 2, beyond the touching distance 1 + p.
            confirmationValue = Math.Sin(EofT + omega);
            if (confirmationValue < 0)
                ansI = p + 2;

            return ansI;
        }
    }
}
