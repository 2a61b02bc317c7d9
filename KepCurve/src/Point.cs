/*
 * Holds one light-curve sample of time, flux, phase and pixel centre, and moves it to and from a
 * comma-separated line. WriteCSV writes Time, Flux, PixelCentreX, PixelCentreY and Phase in that
 * order, and the string constructor reads that same order back through ParseCSV, so a written line
 * rebuilds a point with equal values. Points order by Time by default; the two-argument CompareTo
 * orders by any field named in PointComparison.
 */
using System;
using System.Globalization;
using System.IO;

namespace KepCurve
{
    /// <summary>
    /// Selects the field that CompareTo(Point, PointComparison) compares.
    /// </summary>
    public enum PointComparison
    {
        Time,
        Flux,
        Phase,
        PixelCentreX,
        PixelCentreY
    }

    /// <summary>
    /// A sample derived from a FITS point (normalised or detrended). Ordered by Time.
    /// </summary>
    public class Point : IComparable<Point>
    {
        public double Time;
        public double Flux;
        public double Phase;
        public double PixelCentreX;
        public double PixelCentreY;

        /// <summary>
        /// Phase starts at 0 until it is set.
        /// </summary>
        public Point(double time, double flux, double pixelCentreX, double pixelCentreY)
            : this(time, flux, pixelCentreX, pixelCentreY, 0)
        {
        }

        public Point(double time, double flux, double pixelCentreX, double pixelCentreY, double phase)
        {
            Time = time;
            Flux = flux;
            PixelCentreX = pixelCentreX;
            PixelCentreY = pixelCentreY;
            Phase = phase;
        }

        /// <summary>
        /// Takes the raw flux when raw, the corrected flux otherwise.
        /// </summary>
        public Point(FitsPoint point, bool raw)
            : this(point.Time, raw ? point.RawFlux : point.CorrectedFlux, point.PixelCentreX, point.PixelCentreY)
        {
        }

        public Point(Point point)
            : this(point.Time, point.Flux, point.PixelCentreX, point.PixelCentreY, point.Phase)
        {
        }

        /// <summary>
        /// Reads a line written by WriteCSV.
        /// </summary>
        public Point(string line)
        {
            // The field order must match WriteCSV; a line with four or six values throws
            // FormatException.
            double[] values = ParseCSV(line, 5);
            Time = values[0];
            Flux = values[1];
            PixelCentreX = values[2];
            PixelCentreY = values[3];
            Phase = values[4];
        }

        public void WriteCSV(StreamWriter writer)
        {
            writer.WriteLine(FormatCSV(Time, Flux, PixelCentreX, PixelCentreY, Phase));
        }

        internal static string FormatCSV(params double[] values)
        {
            string[] fields = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // "R" gives text that parses back to the same double, and the invariant culture
                // keeps the decimal separator a dot, which cannot be mistaken for a field
                // separator the way a comma could.
                fields[i] = values[i].ToString("R", CultureInfo.InvariantCulture);
            }
            return String.Join(",", fields);
        }

        internal static double[] ParseCSV(string line, int count)
        {
            // A stray comma changes the field count and is refused; a field that is not a number
            // makes Double.Parse throw FormatException.
            string[] fields = line.Split(',');
            if (fields.Length != count)
            {
                throw new FormatException(String.Format("{0} values expected in '{1}'", count, line));
            }
            double[] values = new double[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = Double.Parse(fields[i], CultureInfo.InvariantCulture);
            }
            return values;
        }

        public int CompareTo(Point other)
        {
            // Double.CompareTo places NaN before every number, so a sort stays consistent even
            // when some times are NaN.
            return Time.CompareTo(other.Time);
        }

        public int CompareTo(Point other, PointComparison compareType)
        {
            switch (compareType)
            {
                case PointComparison.Flux:
                    return Flux.CompareTo(other.Flux);
                case PointComparison.Phase:
                    return Phase.CompareTo(other.Phase);
                case PointComparison.PixelCentreX:
                    return PixelCentreX.CompareTo(other.PixelCentreX);
                case PointComparison.PixelCentreY:
                    return PixelCentreY.CompareTo(other.PixelCentreY);
                // Time, and any value outside the enum, fall through to comparing times.
                default:
                    return Time.CompareTo(other.Time);
            }
        }
    }
}
