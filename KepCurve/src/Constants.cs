namespace KepCurve
{
    public class Constants
    {
        /// <summary>
        /// In days: about 29.4 minutes.
        /// </summary>
        public const double LongCadenceDelta = 0.020433611; // (30/60/24)
        public const double LongCadenceError = 1.0E-6;

        /// <summary>
        /// In days: exactly a thirtieth of LongCadenceDelta, about 58.8 seconds.
        /// </summary>
        public const double ShortCadenceDelta = 0.00068112;

        public const int TemperatureSol = 5860;
        /// <summary>
        /// Radii and AstronomicalUnit are all in kilometres, so their ratios need no conversion.
        /// </summary>
        public const double RadiusSol = 696342;
        public const double RadiusJupiter = 71492;
        public const double RadiusEarth = 6371;
        public const double AstronomicalUnit = 1.49597871E8;
        public const double LogGSol = 4.437;
        public const double SiderealYear = 365.256363004; /* days */
        public const double BoltzmannConstant = 1.3806503E-23; // J/K
        public const double PlanckConstant = 6.626068E-34; // m2 kg s^-1
        public const double SpeedOfLight = 2.99792458E8; // m/s
        public const double BlueWavelength = 4200; // Angstroms
        public const double VisualWavelength = 5400; // Angstroms
        public const double AbsoluteMagnitudeSol = 4.83;

        /* J-K < 1.120 is a degenerate relationship, so, at the moment, treat as a single.
         * It is possible to address this, as the degenerate relationship is also FeH dependent.    
         * Probably the reason that no-one has addressed this is because the temperature of the star
         * itself is determined via the J-K relationship (as PAN-STARRS doesn't have J-K). 
         * So starting with the J-K relationship parametrises the radius unfairly.
         * 
         **/
        public const double JminusKM8V = 1.12;

        /* From Schlafly & Finkbeiner (2011), Interpolated from Table 6, Assuming Fitzpattrick (1999) extinction law (Rv=3.1 if A_V < 3; Rv = 5A_V if A_V > 3):
         * KIC paper used Davenport (2010), Cardelli et al. (1989)
         */
        public const double AvToAg = 1.196;
        /// <summary>
        /// Band extinction is this factor times A_V, e.g. A_V 0.5 gives A_r 0.437.
        /// </summary>
        public const double AvToAr = 0.874;
        public const double AvToAi = 0.672;
        public const double AvToAz = 0.488;
        public const double AvToAj = 0.282;
        public const double AvToAh = 0.18;
        public const double AvToAk = 0.117;

        public const double gError = 0.01;
        public const double rError = 0.01;
        public const double iError = 0.01;
        public const double zError = 0.03;

        public const string FileVersion = "1.6";
    }
}
