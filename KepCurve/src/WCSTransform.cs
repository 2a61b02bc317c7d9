using System;
using System.Collections.Generic;

namespace KepCurve
{
    /// <summary>
    /// The FITS world coordinate system of an image with the gnomonic (TAN) projection: cd maps a
    /// pixel offset from the reference pixel to intermediate coordinates in degrees, and crval1 and
    /// crval2 are the right ascension and declination of the reference pixel in degrees.
    /// </summary>
    public class WCSTransform
    {
        private List<List<double>> cd;
        private double crval1;
        private double crval2;

        public WCSTransform(List<List<double>> cd, double crval1, double crval2)
        {
            this.cd = cd;
            this.crval1 = crval1;
            this.crval2 = crval2;
        }

        public double GetRightAscension(double dx, double dy, bool inTransit)
        {
            double ra, dec;
            Project(dx, dy, out ra, out dec);
            return ra;
        }

        public double GetDeclination(double dx, double dy, bool inTransit)
        {
            double ra, dec;
            Project(dx, dy, out ra, out dec);
            return dec;
        }

        /// <summary>
        /// Inverse gnomonic projection about (crval1, crval2); right ascension in 0 to 360.
        /// </summary>
        private void Project(double dx, double dy, out double ra, out double dec)
        {
            double radians = Math.PI / 180.0;
            double xi = (cd[0][0] * dx + cd[0][1] * dy) * radians;
            double eta = (cd[1][0] * dx + cd[1][1] * dy) * radians;
            double dec0 = crval2 * radians;

            double denominator = Math.Cos(dec0) - eta * Math.Sin(dec0);
            ra = crval1 + Math.Atan2(xi, denominator) / radians;
            dec = Math.Atan2(Math.Sin(dec0) + eta * Math.Cos(dec0), Math.Sqrt(xi * xi + denominator * denominator)) / radians;
            ra = ((ra % 360.0) + 360.0) % 360.0;
        }
    }
}
