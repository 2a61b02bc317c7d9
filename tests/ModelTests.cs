using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using TransitAnalysis;
using Xunit;

namespace KepCurve.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// A star whose parameters are all supplied, so Fixup has nothing to assume.
        /// </summary>
        internal static StellarProposal SunLike()
        {
            StellarProposal proposal = new StellarProposal();
            proposal.SkyGroup = 42;
            proposal.Jmagnitude2MASS = 11.0;
            proposal.Kmagnitude2MASS = 10.63;
            proposal.AvExtinction = 0;
            proposal.Temperature = 5778;
            proposal.Radius = 1.0;
            proposal.LogG = 4.44;
            proposal.Metallicity = 0;
            proposal.U1 = 0.38;
            proposal.U2 = 0.27;
            return proposal;
        }

        [Fact]
        public void PointsRoundTripThroughCsv()
        {
            string file = Path.GetTempFileName();
            FitsPoint fitsPoint = new FitsPoint(131.1 / 3, 10000.1f / 7, 1.0 / 3, 503.25, double.NaN);
            Point point = new Point(131.1 / 3, 0.9 / 7, 503.25, 702.5, 2.0 / 3);
            using (StreamWriter writer = new StreamWriter(file))
            {
                fitsPoint.WriteCSV(writer);
                point.WriteCSV(writer);
            }
            string[] lines = File.ReadAllLines(file);

            FitsPoint fitsBack = new FitsPoint(lines[0]);
            Point pointBack = new Point(lines[1]);
            Assert.Equal(new double[] { fitsPoint.Time, fitsPoint.RawFlux, fitsPoint.CorrectedFlux, fitsPoint.PixelCentreX },
                new double[] { fitsBack.Time, fitsBack.RawFlux, fitsBack.CorrectedFlux, fitsBack.PixelCentreX });
            Assert.True(double.IsNaN(fitsBack.PixelCentreY));
            Assert.Equal(new double[] { point.Time, point.Flux, point.PixelCentreX, point.PixelCentreY, point.Phase },
                new double[] { pointBack.Time, pointBack.Flux, pointBack.PixelCentreX, pointBack.PixelCentreY, pointBack.Phase });
            Assert.Throws<FormatException>(() => new Point("1,2,3"));
        }

        [Fact]
        public void PointsSortByTheirOwnFieldOrTheChosenOne()
        {
            List<FitsPoint> fits = new List<FitsPoint> { new FitsPoint(3, 1, 9, 0, 0), new FitsPoint(1, 2, 8, 0, 0), new FitsPoint(2, 3, 7, 0, 0) };
            fits.Sort();
            Assert.Equal(new double[] { 1, 2, 3 }, fits.Select(p => p.Time));
            fits.Sort(new FitsPointComparerFactory(FitsPointComparison.CorrectedFlux));
            Assert.Equal(new double[] { 7, 8, 9 }, fits.Select(p => p.CorrectedFlux));

            List<Point> points = new List<Point> { new Point(2, 0.5, 0, 0), new Point(1, 0.7, 0, 0), new Point(3, 0.6, 0, 0) };
            points.Sort();
            Assert.Equal(new double[] { 1, 2, 3 }, points.Select(p => p.Time));
            points.Sort(new PointComparerFactory(PointComparison.Flux));
            Assert.Equal(new double[] { 0.5, 0.6, 0.7 }, points.Select(p => p.Flux));

            List<XYPoint> xy = new List<XYPoint> { new XYPoint(0.7, 1), new XYPoint(0.2, 3), new XYPoint(0.5, 2) };
            xy.Sort();
            Assert.Equal(new double[] { 0.2, 0.5, 0.7 }, xy.Select(p => p.X));
            xy.Sort(new XYPointComparerFactory(XYPointComparison.Y));
            Assert.Equal(new double[] { 1, 2, 3 }, xy.Select(p => p.Y));

            List<Transit> transits = new List<Transit> { new Transit(130), new Transit(120), new Transit(125) };
            transits.Sort();
            Assert.Equal(new double[] { 120, 125, 130 }, transits.Select(t => t.TransitMidPoint));

            List<Exclusion> exclusions = new List<Exclusion> { new Exclusion(5, 6), new Exclusion(1, 9), new Exclusion(3, 4) };
            exclusions.Sort(new ExclusionComparerFactory(ExclusionComparison.End));
            Assert.Equal(new double[] { 4, 6, 9 }, exclusions.Select(e => e.End));

            // A grid bound to the star's lists sorts them on a column.
            SortableBindingList<Exclusion> bound = new SortableBindingList<Exclusion>();
            exclusions.ForEach(bound.Add);
            ((IBindingList)bound).ApplySort(TypeDescriptor.GetProperties(typeof(Exclusion))["Start"], ListSortDirection.Descending);
            Assert.Equal(new double[] { 5, 3, 1 }, bound.Select(e => e.Start));
        }

        /// <summary>
        /// A marked transit covers its own event only; the planet's prediction repeats every period.
        /// </summary>
        [Fact]
        public void TransitAndExclusionWindows()
        {
            Planet planet = new Planet();
            planet.Identifier = "b";
            planet.Period = 2.5;
            planet.TransitMidPoint = 121.5;
            planet.RSource = 0.1;
            planet.RpRStar = 0.1;
            Transit transit = new Transit(121.5);
            transit.Period = 2.5;
            transit.RSource = 0.1;
            transit.RpRStar = 0.1;
            double half = transit.Duration / 2;

            Assert.True(half > 0.02 && half < 0.1);
            Assert.True(transit.InTransit(121.5 + half * 0.99));
            Assert.False(transit.InTransit(121.5 + half * 1.01));
            Assert.False(transit.InTransit(124.0));
            Assert.True(planet.InTransit(124.0));

            Exclusion exclusion = new Exclusion(10, 11);
            Assert.True(exclusion.InTransit(10) && exclusion.InTransit(11));
            Assert.False(exclusion.InTransit(11.0000001));

            Star star = new Star();
            star.Planets.Add(planet);
            transit.PlanetID = "b";
            star.Transits.Add(transit);
            Transit orphan = new Transit(200);
            orphan.Period = 2.5;
            orphan.RSource = 0.1;
            orphan.RpRStar = 0.1;
            star.Transits.Add(orphan);
            Assert.True(star.InMarkedTransit(121.5, planet));
            Assert.True(star.InPredictedTransit(124.0, planet));
            Assert.False(star.InPredictedTransit(121.5, planet));
            Assert.True(star.InOrphanTransit(200));
            Assert.Equal(1, star.NumberOfTransits(planet));
        }

        /// <summary>
        /// One degree east of (30, 0) on the tangent plane is atan(π/180) degrees of right
        /// ascension, and one degree south of the pole as far from it.
        /// </summary>
        [Fact]
        public void AperturePixelsProjectGnomonicallyOntoTheSky()
        {
            Aperture<int> aperture = new Aperture<int>();
            aperture.Transform = new List<List<double>> { new List<double> { 1, 0 }, new List<double> { 0, 1 } };
            aperture.RightAscensionDelta = 0.001;
            aperture.DeclinationDelta = 0.001;
            aperture.RightAscension = 30;
            aperture.Declination = 0;

            Assert.Equal(30 + Math.Atan(Math.PI / 180) * 180 / Math.PI, aperture.GetRightAscension(1000, 0, false), 9);
            Assert.Equal(0, aperture.GetDeclination(1000, 0, false), 9);
            Assert.Equal(Math.Atan(Math.PI / 180) * 180 / Math.PI, aperture.GetDeclination(0, 1000, false), 9);

            WCSTransform pole = new WCSTransform(new List<List<double>> { new List<double> { 1, 0 }, new List<double> { 0, 1 } }, 45, 90);
            Assert.Equal(90 - Math.Atan(Math.PI / 180) * 180 / Math.PI, pole.GetDeclination(0, -1, false), 9);
            Assert.Equal(45, pole.GetRightAscension(0, -1, false), 9);
            Assert.Equal(135, pole.GetRightAscension(1, 0, false), 9);
        }

        [Fact]
        public void EveryMainSequenceClassificationRoundTrips()
        {
            StellarModel model = StellarModelFactory.GenerateModel(SunLike(), true);
            List<BVentry> table = (List<BVentry>)typeof(StellarModel).GetField("modelParameters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model);

            Assert.Equal(91, table.Count);
            foreach (BVentry entry in table)
            {
                Assert.Equal(entry.Classification, new StellarClass(entry.Classification, model).ToString());
            }
            Assert.Equal(0.642, new StellarClass("G2V", model).BVIndex);
            SpectralClass spectral;
            string extra;
            Assert.True(SpectralClass.TryParse("sdM1.5VI", out spectral, out extra));
            Assert.Equal("M1.5", spectral.ToString());
            Assert.Equal("VI", extra);
            Assert.False(SpectralClass.TryParse("X5V", out spectral, out extra));
        }

        [Fact]
        public void SunLikeLimbDarkeningIsTheMeanOfTheTwoGridRows()
        {
            string msg = "";
            LimbDarkeningFactory factory = new LimbDarkeningFactory(42, ref msg);
            QuadraticLimbDarkening quadratic = factory.GetQuadraticFunction(5778, 4.44, 0);

            Assert.Equal("", msg);
            // Rows (5750 K, log g 4.0, [M/H] 0) and (6000 K, 4.5, +0.2) of the table.
            Assert.Equal((0.3985 + 0.3539) / 2, quadratic.Coefficients[0], 10);
            Assert.Equal((0.2586 + 0.2851) / 2, quadratic.Coefficients[1], 10);
            Assert.Null(factory.GetQuadraticFunction(9000, 4.44, 0));

            string missing = "";
            Assert.Null(new LimbDarkeningFactory(99, ref missing).GetQuadraticFunction(5778, 4.44, 0));
            Assert.Contains("kepler.ch_99_100.ld does not exist", missing);
        }

        [Fact]
        public void FixupDerivesTheStarFrom2MassMagnitudes()
        {
            StellarProposal proposal = new StellarProposal();
            proposal.SkyGroup = 42;
            proposal.Jmagnitude2MASS = 11.0;
            proposal.Kmagnitude2MASS = 10.63;
            proposal.AvExtinction = 0;

            string msg = proposal.Fixup();

            Assert.Contains("No valid temperature supplied", msg);
            Assert.InRange(proposal.Temperature, 5000, 6500);
            Assert.InRange(proposal.Radius, 0.5, 2);
            Assert.InRange(proposal.LogG, 4, 5);
            Assert.Equal(-0.2, proposal.Metallicity);
            Assert.InRange(proposal.U1, 0.2, 0.6);
            Assert.InRange(proposal.U2, 0.1, 0.4);
        }

        [Fact]
        public void SaveThenLoadGivesTheStarBack()
        {
            string folder = Gui.CopyOfStar();
            Star star = new Star();
            star.Project = "kplr001234567";
            star.StellarProposal = SunLike();
            Planet planet = new Planet();
            planet.Identifier = "b";
            planet.Period = 2.5;
            planet.TransitMidPoint = 121.5;
            planet.RpRStar = 0.1;
            planet.MarkerColour = Color.Red;
            planet.PredictedColour = Color.FromArgb(12, 34, 56);
            star.Planets.Add(planet);
            Transit transit = new Transit(121.5);
            transit.PlanetID = "b";
            transit.Complete = true;
            transit.RpRStar = 0.1;
            star.Transits.Add(transit);
            star.Exclusions.Add(new Exclusion(122, 122.5));
            LightCurve curve = new LightCurve(FitsCurve.Read(Path.Combine(folder, "kplr001234567-2009166043257_llc.fits"), new StellarProposal()),
                Path.Combine(folder, "kplr001234567Q1.csv"));
            curve.Normalise(star);
            star.Curves.Add(curve);

            star.Save(Path.Combine(folder, "kplr001234567.xml"));
            Star loaded = new Star();
            loaded.Load(Path.Combine(folder, "kplr001234567.xml"));

            Assert.Equal("kplr001234567", loaded.Project);
            Assert.Equal(5778, loaded.StellarProposal.Temperature);
            Planet planetBack = Assert.Single(loaded.Planets);
            Assert.Equal(Color.Red, planetBack.MarkerColour);
            Assert.Equal(Color.FromArgb(12, 34, 56).ToArgb(), planetBack.PredictedColour.ToArgb());
            Assert.Equal(2.5, planetBack.Period);
            Transit transitBack = Assert.Single(loaded.Transits);
            Assert.Equal("b", transitBack.PlanetID);
            Assert.True(transitBack.Complete);
            Assert.Equal(121.5, transitBack.TransitMidPoint);
            Assert.Equal(122.5, Assert.Single(loaded.Exclusions).End);
            LightCurve curveBack = Assert.Single(loaded.Curves);
            Assert.Equal(new List<int> { 1 }, curveBack.Quarters);
            Assert.Equal(curve.FitsPoints.Count, curveBack.FitsPoints.Count);
            Assert.Equal(curve.Normalised.Count, curveBack.Normalised.Count);
            Assert.Equal(curve.Normalised[10].Flux, curveBack.Normalised[10].Flux);
            Assert.Equal(3, curveBack.Aperture.Pixels[1][1]);
        }

        /// <summary>
        /// The trend is taken out around the marked transit, which keeps its depth, and around an
        /// outlier.
        /// </summary>
        [Fact]
        public void DetrendFlattensTheCurveAndKeepsMarkedTransits()
        {
            Star star = new Star();
            star.StellarProposal = SunLike();
            Transit transit = new Transit(121.5);
            transit.Period = 2.5;
            transit.RSource = 0.1;
            transit.RpRStar = 0.1;
            star.Transits.Add(transit);
            LightCurve curve = new LightCurve();
            curve.FilePath = "K1Q1.csv";
            for (int i = 0; i < 300; i++)
            {
                double time = 120 + i * Constants.LongCadenceDelta;
                double flux = 1000 * (1 + 0.005 * Math.Sin(time / 1.5)) * (transit.InTransit(time) ? 0.99 : 1) * (i == 200 ? 1.01 : 1);
                curve.FitsPoints.Add(new FitsPoint(time, flux, flux, 500, 700));
            }
            curve.Normalise(star);
            List<int> progress = new List<int>();

            curve.Detrend(star, 31, 3, 3, 3, 0, 100, (percent, state) => progress.Add(percent));

            Assert.Equal(300, curve.Detrended.Count);
            // An outlier at point 200 is masked out of the trend, and so are its neighbours only.
            List<double> outside = curve.Detrended.Where(p => Math.Abs(p.Time - 121.5) > 0.3 && Math.Abs(p.Time - 124.09) > 0.1 && p.Time > 120.4 && p.Time < 125.6).Select(p => p.Flux).ToList();
            Assert.True(outside.Max() - outside.Min() < 0.001, "trend left in");
            double inside = curve.Detrended.Where(p => Math.Abs(p.Time - 121.5) < 0.02).Average(p => p.Flux);
            Assert.Equal(0.99, inside / outside.Average(), 3);
            Assert.Equal(100, progress.Last());
        }
    }
}
