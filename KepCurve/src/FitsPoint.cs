/*
 * Holds one light-curve sample: time, raw and corrected flux, and pixel centre. It can be copied,
 * and read from or written to a CSV line through Point's helpers. Samples order by time by
 * default, or by any one field chosen with FitsPointComparison, which is how
 * FitsPointComparerFactory sorts them.
 */
using System;
using System.Globalization;
using System.IO;

namespace KepCurve
{
    public enum FitsPointComparison
    {
        Time,
        RawFlux,
        CorrectedFlux,
        PixelCentreX,
        PixelCentreY
    }

    /// <summary>
    /// One sample of a FITS light curve. Ordered by Time; a CSV line holds it in invariant culture
    /// with round-trip precision.
    /// </summary>
    public class FitsPoint : IComparable<FitsPoint>
    {
        public double Time;
        public double RawFlux;
        public double CorrectedFlux;
        public double PixelCentreX;
        public double PixelCentreY;

        public FitsPoint(double time, double rawFlux, double correctedFlux, double pixelCentreX, double pixelCentreY)
        {
            Time = time;
            RawFlux = rawFlux;
            CorrectedFlux = correctedFlux;
            PixelCentreX = pixelCentreX;
            PixelCentreY = pixelCentreY;
        }

        /// <summary>
        /// All five fields are doubles, so the copy shares nothing with the source.
        /// </summary>
        public FitsPoint(FitsPoint point)
            : this(point.Time, point.RawFlux, point.CorrectedFlux, point.PixelCentreX, point.PixelCentreY)
        {
        }

        /// <summary>
        /// Reads a line written by WriteCSV.
        /// </summary>
        public FitsPoint(string line)
        {
            // Takes five values in the order WriteCSV writes them, so the two methods must keep
            // the same field order.
            double[] values = Point.ParseCSV(line, 5);
            Time = values[0];
            RawFlux = values[1];
            CorrectedFlux = values[2];
            PixelCentreX = values[3];
            PixelCentreY = values[4];
        }

        public void WriteCSV(StreamWriter writer)
        {
            writer.WriteLine(Point.FormatCSV(Time, RawFlux, CorrectedFlux, PixelCentreX, PixelCentreY));
        }

        public int CompareTo(FitsPoint other)
        {
            // Sorting a list without a comparer uses this, and double.CompareTo puts samples with
            // a NaN time first.
            return Time.CompareTo(other.Time);
        }

        public int CompareTo(FitsPoint other, FitsPointComparison compareType)
        {
            switch (compareType)
            {
                case FitsPointComparison.RawFlux:
                    return RawFlux.CompareTo(other.RawFlux);
                case FitsPointComparison.CorrectedFlux:
                    return CorrectedFlux.CompareTo(other.CorrectedFlux);
                case FitsPointComparison.PixelCentreX:
                    return PixelCentreX.CompareTo(other.PixelCentreX);
                case FitsPointComparison.PixelCentreY:
                    return PixelCentreY.CompareTo(other.PixelCentreY);
                // Time is both the explicit choice and the fallback for any unlisted value.
                default:
                    return Time.CompareTo(other.Time);
            }
        }
    }
}
