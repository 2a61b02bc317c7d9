using System;
using System.Collections.Generic;
using System.IO;
using nom.tam.fits;
using Xunit;

namespace KepCurve.Tests
{
    public class FitsTests
    {
        [Fact]
        public void StubReadsHeadersColumnsAndImagesAsWritten()
        {
            Fits fits = new Fits(new FileInfo(Gui.QuarterFile(1)));
            BasicHDU[] hdus = fits.Read();
            fits.Close();

            // The quarter file holds three HDUs: a primary image, a binary table and an aperture
            // image.
            Assert.Equal(3, hdus.Length);
            Assert.IsType<ImageHDU>(hdus[0]);
            Header primary = hdus[0].Header;
            Assert.Equal("PRIMARY", primary.GetStringValue("EXTNAME"));
            Assert.Equal("KIC 1234567", primary.GetStringValue("OBJECT"));
            Assert.Equal(42, primary.GetIntValue("SKYGROUP"));
            // GetFloatValue casts the parsed double to float, so comparing with the literal 4.44f
            // is exact.
            Assert.Equal(4.44f, primary.GetFloatValue("LOGG"));
            Assert.Equal(290.5, primary.GetDoubleValue("RA_OBJ"));
            // An absent key gives false, null and 0 in turn, because GetDoubleValue falls back to
            // 0 when GetStringValue returns null.
            Assert.False(primary.ContainsKey("PC1_1"));
            Assert.Null(primary.GetStringValue("PC1_1"));
            Assert.Equal(0, primary.GetDoubleValue("PC1_1"));

            BinaryTableHDU table = Assert.IsType<BinaryTableHDU>(hdus[1]);
            double[] time = Assert.IsType<double[]>(table.GetColumn("TIME"));
            float[] flux = Assert.IsType<float[]>(table.GetColumn("PDCSAP_FLUX"));
            Assert.Equal(300, time.Length);
            // Row 1 is one cadence of 0.020433611 after the start time 120.0. Row 5 has no time
            // and reads back as NaN.
            Assert.Equal(120.0 + 0.020433611, time[1], 9);
            Assert.True(double.IsNaN(time[5]));
            Assert.InRange(flux[0], 9990f, 10010f);
            Assert.Equal(503.25 + 0.01 * Math.Sin(time[2]), ((double[])table.GetColumn("MOM_CENTR1"))[2], 9);

            ImageHDU aperture = Assert.IsType<ImageHDU>(hdus[2]);
            // The aperture image comes back as an array of rows, here 5 rows of 6 ints each.
            Array[] rows = (Array[])aperture.Data;
            Assert.Equal(5, rows.Length);
            Assert.Equal(new int[] { 1, 3, 3, 3, 3, 1 }, (int[])rows[2]);
            Assert.Equal(500, aperture.Header.GetIntValue("CRVAL1P"));
        }

        [Fact]
        public void ArrayCellsComeBackShapedByTDIM()
        {
            Fits fits = new Fits(new FileInfo(Path.Combine(Gui.DataFolder, "kplr001234567-2009166043257_lpd-targ.fits")));
            BinaryTableHDU table = (BinaryTableHDU)fits.Read()[1];
            Array[] flux = (Array[])table.GetColumn("FLUX");

            Assert.Equal(20, flux.Length);
            Array[] cell = (Array[])flux[7];
            // Each FLUX cell is a 5-row image of 6-column float rows, so row 3 of cell 7 holds
            // 3007 to 3057 for frame 7.
            Assert.Equal(5, cell.Length);
            // Row r, column c at frame t holds 1000 r + 10 c + t.
            Assert.Equal(new float[] { 3007, 3017, 3027, 3037, 3047, 3057 }, (float[])cell[3]);
        }

        [Fact]
        public void QuarterIsReadIntoFitsCurveAndLightCurve()
        {
            StellarProposal proposal = new StellarProposal();
            FitsCurve fits = FitsCurve.Read(Gui.QuarterFile(1), proposal);
            LightCurve curve = new LightCurve(fits, "K1Q1.csv");

            Assert.Equal(1, fits.quarter);
            Assert.Equal(300, fits.time.Length);
            // Rows 5 (no time) and 7 (no raw flux) are left out.
            Assert.Equal(298, curve.FitsPoints.Count);
            Assert.Equal(new List<int> { 1 }, curve.Quarters);
            Assert.Equal("S3", curve.Season);
            Assert.Equal(42, curve.SkyGroup);
            Assert.Equal(120.0, curve.StartTime);
            // The end time is that of the last of 300 rows, 299 cadences after 120.0, checked to 6
            // decimals.
            Assert.Equal(120.0 + 299 * 0.020433611, curve.EndTime, 6);
            Assert.Equal(13, curve.Aperture.CCD);
            Assert.Equal(2, curve.Aperture.CCDOutput);
            Assert.Equal(700, curve.Aperture.CCDRow);
            Assert.Equal(3, curve.Aperture.Pixels[1][2]);
            Assert.Equal(0.8, curve.Aperture.Transform[1][0]);
            Assert.Equal("KIC 1234567", proposal.Identifier);
            Assert.Equal(5778, proposal.KeplerTemperature);
            Assert.True(proposal.KeplerTemperatureSupplied);
            Assert.Equal(11.0, proposal.Jmagnitude2MASS);
        }

        /// <summary>
        /// The curve finds its file in its own folder by season and quarter.
        /// </summary>
        [Fact]
        public void SkyGroupAndApertureDetailsAreFoundBySeasonAndQuarter()
        {
            string folder = Gui.CopyOfStar();
            Star star = new Star();
            LightCurve curve = new LightCurve();
            curve.FilePath = Path.Combine(folder, "kplr001234567Q2.csv");
            curve.Quarters.Add(2);
            curve.Aperture = new Aperture<int>();

            // With season S3 the sky group stays 0. Only S0 gives 42 and fills the star's
            // declination, and the aperture details read afterwards carry that sky group into the
            // proposal.
            curve.Season = "S3";
            curve.ReadSkygroup(star);
            Assert.Equal(0, curve.SkyGroup);

            curve.Season = "S0";
            curve.ReadSkygroup(star);
            Assert.Equal(42, curve.SkyGroup);
            Assert.Equal(44.25, star.StellarProposal.Declination);

            curve.ReadApertureDetails(star);
            Assert.Equal(42, star.StellarProposal.SkyGroup);
            Assert.Equal(13, curve.Aperture.CCD);
            Assert.Equal(-0.001106, curve.Aperture.RightAscensionDelta);
            Assert.Equal(-0.8, curve.Aperture.Transform[0][1]);
        }

        [Fact]
        public void TargetPixelSeriesCountsRowsFromTheBottom()
        {
            string folder = Gui.CopyOfStar();
            LightCurve curve = new LightCurve(FitsCurve.Read(Path.Combine(folder, "kplr001234567-2009166043257_llc.fits"), new StellarProposal()),
                Path.Combine(folder, "kplr001234567Q1.csv"));

            curve.ReadTargetPixelsFile();
            List<XYPoint> series = curve.GetTargetPixels(2, 1);

            Assert.Equal(20, series.Count);
            // Point 4 is frame 4 of 20, at time 120.0 plus 4 cadences. Its flux of 3024 is data
            // row 3 × 1000 + column 2 × 10 + frame 4.
            Assert.Equal(120.0 + 4 * 0.020433611, series[4].X, 9);
            // Screen row 1 of 5 is data row 3.
            Assert.Equal(3000 + 20 + 4, series[4].Y);
        }
    }
}
