/*
 * xUnit tests that drive the TransitAnalysis model types directly: CSV round trips and sort orders
 * of points, transit and exclusion windows, orbital and sky geometry, the stellar classification
 * table, limb-darkening lookup, Fixup of a sparse star, saving and loading a star, and normalising
 * and detrending light curves. Most tests build their objects in place, and SunLike supplies a
 * fully specified star to several of them. Gui helpers read private fields and copy a sample star
 * folder. The limb-darkening test writes a table file beside the application and changes the
 * thread culture, and it undoes both in a finally block.
 */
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
    /// <summary>
    /// xUnit makes a fresh instance for each test, and the class has no fields, so nothing carries
    /// over between tests.
    /// </summary>
    public class ModelTests
    {
        /// <summary>
        /// A star whose parameters are all supplied, so Fixup has nothing to assume.
        /// </summary>
        internal static StellarProposal SunLike()
        {
            // The values are a Sun-like G dwarf: 5778 K, one solar radius, log g 4.44 and zero
            // metallicity. J−K is 0.37 and sky group 42 has a limb-darkening table, which other
            // tests rely on.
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
            // GetTempFileName creates an empty file, and the StreamWriter below overwrites it.
            string file = Path.GetTempFileName();
            // Values such as 131.1/3 have no short decimal form, so exact equality after reading
            // back shows the CSV keeps full precision. The NaN Y centre checks that NaN survives
            // the trip.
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
            // PixelCentreY is left out of the array above and checked on its own for NaN.
            Assert.True(double.IsNaN(fitsBack.PixelCentreY));
            Assert.Equal(new double[] { point.Time, point.Flux, point.PixelCentreX, point.PixelCentreY, point.Phase },
                new double[] { pointBack.Time, pointBack.Flux, pointBack.PixelCentreX, pointBack.PixelCentreY, pointBack.Phase });
            // A line with too few fields throws FormatException rather than giving a partly filled
            // point.
            Assert.Throws<FormatException>(() => new Point("1,2,3"));
        }

        [Fact]
        public void PointsSortByTheirOwnFieldOrTheChosenOne()
        {
            // Time and corrected flux run in opposite orders, so each sort visibly reorders the
            // list. Sort() with no comparer must order by Time.
            List<FitsPoint> fits = new List<FitsPoint> { new FitsPoint(3, 1, 9, 0, 0), new FitsPoint(1, 2, 8, 0, 0), new FitsPoint(2, 3, 7, 0, 0) };
            fits.Sort();
            Assert.Equal(new double[] { 1, 2, 3 }, fits.Select(p => p.Time));
            // The factory acts as an IComparer that sorts on the field named by the enum value.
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

            // With no comparer, transits sort on their mid-point.
            List<Transit> transits = new List<Transit> { new Transit(130), new Transit(120), new Transit(125) };
            transits.Sort();
            Assert.Equal(new double[] { 120, 125, 130 }, transits.Select(t => t.TransitMidPoint));

            List<Exclusion> exclusions = new List<Exclusion> { new Exclusion(5, 6), new Exclusion(1, 9), new Exclusion(3, 4) };
            // Sorted on End, the list becomes (3,4), (5,6), (1,9). That is the order copied into
            // the bound list below.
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
            // Duration is worked out from the period, RSource and Rp/R*. The test only pins half
            // of it between 0.02 and 0.1 days.
            double half = transit.Duration / 2;

            Assert.True(half > 0.02 && half < 0.1);
            // At 0.99 and 1.01 of the half-width, the two times lie just inside and just outside
            // the window's edge.
            Assert.True(transit.InTransit(121.5 + half * 0.99));
            Assert.False(transit.InTransit(121.5 + half * 1.01));
            // 124.0 is 121.5 plus one period of 2.5. The marked transit covers only its own event,
            // but the planet predicts one there.
            Assert.False(transit.InTransit(124.0));
            Assert.True(planet.InTransit(124.0));

            Exclusion exclusion = new Exclusion(10, 11);
            // An exclusion includes both of its end points, and nothing past the end.
            Assert.True(exclusion.InTransit(10) && exclusion.InTransit(11));
            Assert.False(exclusion.InTransit(11.0000001));

            Star star = new Star();
            star.Planets.Add(planet);
            transit.PlanetID = "b";
            star.Transits.Add(transit);
            // The orphan has no PlanetID, and 200 is 31.4 periods after 121.5, so it matches no
            // planet.
            Transit orphan = new Transit(200);
            orphan.Period = 2.5;
            orphan.RSource = 0.1;
            orphan.RpRStar = 0.1;
            star.Transits.Add(orphan);
            Assert.True(star.InMarkedTransit(121.5, planet));
            Assert.True(star.InPredictedTransit(124.0, planet));
            // At 121.5 a marked transit already exists, so no predicted one is reported there.
            Assert.False(star.InPredictedTransit(121.5, planet));
            Assert.True(star.InOrphanTransit(200));
            // Only the transit tagged "b" counts. The orphan does not.
            Assert.Equal(1, star.NumberOfTransits(planet));

            // The in-transit phases run from 0.496 to 0.504 whatever order the points come in.
            double max, min;
            // The fifth Point argument is the phase. The point at 123 with phase 0.1 is out of
            // transit and does not move min or max.
            new LightCurve().GetPhase(planet, new List<Point> { new Point(121.51, 1, 0, 0, 0.504), new Point(121.49, 1, 0, 0, 0.496), new Point(123, 1, 0, 0, 0.1) }, out max, out min);
            Assert.Equal(new double[] { 0.496, 0.504 }, new double[] { min, max });
        }

        /// <summary>
        /// Kepler's third law: four times the orbit takes eight times the period. A semi-major axis
        /// read from an older file sets a/R* through the star's radius.
        /// </summary>
        [Fact]
        public void PlanetOrbitFollowsKeplersThirdLaw()
        {
            Planet planet = new Planet();
            planet.Period = 10;
            planet.ARStar = 20;
            // Period goes as a to the power 1.5. Quadrupling a/R* from 20 to 80 gives 10 × 4^1.5 =
            // 80.
            Assert.Equal(80, planet.GetPeriodFromARStar(80, 0), 9);

            planet.StellarRadius = 1;
            // The XML string form is parsed into SemiMajorAxis in AU.
            planet.SemiMajorAxisXML = "0.0465";
            Assert.Equal(0.0465, planet.SemiMajorAxis, 9);
            Assert.Equal(696342.0 / (0.0465 * 149597871.0), planet.RSource, 9);
        }

        /// <summary>
        /// One degree east of (30, 0) on the tangent plane is atan(π/180) degrees of right
        /// ascension, and one degree south of the pole as far from it.
        /// </summary>
        [Fact]
        public void AperturePixelsProjectGnomonicallyOntoTheSky()
        {
            Aperture<int> aperture = new Aperture<int>();
            // The identity transform with 0.001 degrees per pixel makes 1000 pixels equal one
            // degree on the tangent plane.
            aperture.Transform = new List<List<double>> { new List<double> { 1, 0 }, new List<double> { 0, 1 } };
            aperture.RightAscensionDelta = 0.001;
            aperture.DeclinationDelta = 0.001;
            aperture.RightAscension = 30;
            aperture.Declination = 0;

            // On the gnomonic plane, an offset of ξ = π/180 radians at declination 0 gives atan(ξ)
            // in right ascension. That is slightly less than one degree.
            Assert.Equal(30 + Math.Atan(Math.PI / 180) * 180 / Math.PI, aperture.GetRightAscension(1000, 0, false), 9);
            Assert.Equal(0, aperture.GetDeclination(1000, 0, false), 9);
            Assert.Equal(Math.Atan(Math.PI / 180) * 180 / Math.PI, aperture.GetDeclination(0, 1000, false), 9);

            // With no pixel scale given, one unit moves one degree on the tangent plane, as the
            // assertions below show.
            WCSTransform pole = new WCSTransform(new List<List<double>> { new List<double> { 1, 0 }, new List<double> { 0, 1 } }, 45, 90);
            Assert.Equal(90 - Math.Atan(Math.PI / 180) * 180 / Math.PI, pole.GetDeclination(0, -1, false), 9);
            // Stepping along −y from the pole keeps the reference right ascension of 45. Stepping
            // along +x turns it a quarter circle to 135.
            Assert.Equal(45, pole.GetRightAscension(0, -1, false), 9);
            Assert.Equal(135, pole.GetRightAscension(1, 0, false), 9);
        }

        [Fact]
        public void EveryMainSequenceClassificationRoundTrips()
        {
            StellarModel model = StellarModelFactory.GenerateModel(SunLike(), true);
            // The classification table is private, so reflection reads the modelParameters field
            // to count its 91 rows.
            List<BVentry> table = (List<BVentry>)typeof(StellarModel).GetField("modelParameters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model);

            Assert.Equal(91, table.Count);
            foreach (BVentry entry in table)
            {
                // Each table classification parses into a StellarClass and prints back as the same
                // string.
                Assert.Equal(entry.Classification, new StellarClass(entry.Classification, model).ToString());
            }
            Assert.Equal(0.642, new StellarClass("G2V", model).BVIndex);
            SpectralClass spectral;
            string extra;
            // The "sd" prefix is accepted. The spectral part stops at "M1.5", and the leftover
            // "VI" comes back in extra.
            Assert.True(SpectralClass.TryParse("sdM1.5VI", out spectral, out extra));
            Assert.Equal("M1.5", spectral.ToString());
            Assert.Equal("VI", extra);
            // X is not a spectral letter, so parsing fails instead of throwing.
            Assert.False(SpectralClass.TryParse("X5V", out spectral, out extra));

            LuminosityClass giant = new LuminosityClass("IIIb");
            Assert.Equal(new object[] { YerkesClassification.III, YerkesSubClassification.b }, new object[] { giant.Class, giant.SubClass });
            // "sdK5" gives no luminosity class, yet the private luminosityClass field holds VI.
            Assert.Equal(YerkesClassification.VI, Gui.Field<LuminosityClass>(new StellarClass("sdK5", model), "luminosityClass").Class);
        }

        /// <summary>
        /// A star hotter or redder than every row of the table, or with no Kepler temperature, has
        /// no model rather than a failure.
        /// </summary>
        [Fact]
        public void AStarOffTheTableGetsANaNModel()
        {
            StellarProposal proposal = SunLike();
            // Raising J to 14 lifts J−K from 0.37 to 3.37.
            proposal.Jmagnitude2MASS = 14.0;
            StellarModel red = StellarModelFactory.GenerateModel(proposal, true);
            Assert.True(double.IsNaN(red.Temperature) && double.IsNaN(red.Mv));
            // With no matching row there is no bounding class either, so MinClass stays null.
            Assert.Null(red.MinClass);

            // A blank proposal has no temperature. The initial model is still built, with a NaN
            // temperature.
            StellarModel unknown = StellarModelFactory.GenerateInitialModel(new StellarProposal());
            Assert.True(double.IsNaN(unknown.Temperature));
        }

        [Fact]
        public void SunLikeLimbDarkeningIsTheMeanOfTheTwoGridRows()
        {
            string msg = "";
            // msg is passed by ref and collects load messages. It stays empty when the table for
            // sky group 42 is found.
            LimbDarkeningFactory factory = new LimbDarkeningFactory(42, ref msg);
            QuadraticLimbDarkening quadratic = factory.GetQuadraticFunction(5778, 4.44, 0);

            Assert.Equal("", msg);
            // Rows (5750 K, log g 4.0, [M/H] 0) and (6000 K, 4.5, +0.2) of the table.
            Assert.Equal((0.3985 + 0.3539) / 2, quadratic.Coefficients[0], 10);
            Assert.Equal((0.2586 + 0.2851) / 2, quadratic.Coefficients[1], 10);
            // At 9000 K the point lies outside the grid, so no function is returned.
            Assert.Null(factory.GetQuadraticFunction(9000, 4.44, 0));

            // [M/H] -0.7 steps between the grid points -1.0 and -0.5, and -3.0 clamps to -2.5; the
            // table repeats its rows over [M/H].
            Assert.Equal(quadratic.Coefficients, factory.GetQuadraticFunction(5778, 4.44, -0.7).Coefficients);
            // These calls only check that a clamped or in-between metallicity still finds rows.
            Assert.NotNull(factory.GetQuadraticFunction(5778, 4.44, -3.0));
            Assert.NotNull(factory.GetQuadraticFunction(5778, 4.44, -0.3));

            string missing = "";
            // Sky group 99 has no table. The factory reports the missing file in the message and
            // returns null rather than throwing.
            Assert.Null(new LimbDarkeningFactory(99, ref missing).GetQuadraticFunction(5778, 4.44, 0));
            Assert.Contains("kepler.ch_99_100.ld does not exist", missing);

            // A row cut short keeps its place, and a comma-decimal locale reads the same table.
            string table = Path.Combine(System.Windows.Forms.Application.StartupPath, "kepler.ch_99_100.ld");
            // The sky-group-42 table, kepler.ch_41_42.ld, is copied under the sky-group-99 name.
            // Equal results then show both groups read the same data.
            List<string> lines = File.ReadAllLines(Path.Combine(System.Windows.Forms.Application.StartupPath, "kepler.ch_41_42.ld")).ToList();
            int first = lines.FindIndex(l => !l.StartsWith("#"));
            // The first data row is cut to two values to check that later rows keep their
            // positions.
            lines[first] = "0.1 0.2";
            File.WriteAllLines(table, lines);
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE writes decimals with a comma. Matching coefficients show the table's
                // numbers are not read through the thread culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                Assert.Equal(quadratic.Coefficients, new LimbDarkeningFactory(99, ref msg).GetQuadraticFunction(5778, 4.44, 0).Coefficients);
            }
            finally
            {
                // The finally block restores the culture and deletes the copied table even when
                // the assertion fails, so later tests see neither.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(table);
            }
        }

        [Fact]
        public void TerminatingHypergeometricSeriesIsFiniteAtOne()
        {
            // With a = −1 the series stops after one term, 1 + abz/c. Here that is 1 − 2 = −1, and
            // with b = 1 it is 1 − 1 = 0.
            Assert.Equal(-1, GaussHypergeometric.hyp2f1(-1, 2, 1, 1), 12);
            Assert.Equal(0, GaussHypergeometric.hyp2f1(-1, 1, 1, 1), 12);
        }

        [Fact]
        public void FixupDerivesTheStarFrom2MassMagnitudes()
        {
            // Only the sky group, the 2MASS magnitudes and extinction are given. Temperature,
            // radius, log g, metallicity and limb darkening are left for Fixup.
            StellarProposal proposal = new StellarProposal();
            proposal.SkyGroup = 42;
            proposal.Jmagnitude2MASS = 11.0;
            proposal.Kmagnitude2MASS = 10.63;
            proposal.AvExtinction = 0;

            // Fixup fills in the missing values and returns text that explains what it assumed.
            string msg = proposal.Fixup();

            Assert.Contains("No valid temperature supplied", msg);
            Assert.InRange(proposal.Temperature, 5000, 6500);
            Assert.InRange(proposal.Radius, 0.5, 2);
            Assert.InRange(proposal.LogG, 4, 5);
            // Metallicity with nothing supplied comes out as exactly −0.2.
            Assert.Equal(-0.2, proposal.Metallicity);
            Assert.InRange(proposal.U1, 0.2, 0.6);
            Assert.InRange(proposal.U2, 0.1, 0.4);
        }

        [Fact]
        public void SaveThenLoadGivesTheStarBack()
        {
            // The copied folder holds the sample Q1 FITS file and CSV that the light curve is read
            // from.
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
            // The curve is normalised before saving, so Normalised has points to compare after
            // loading.
            curve.Normalise(star);
            star.Curves.Add(curve);

            star.Save(Path.Combine(folder, "kplr001234567.xml"));
            Star loaded = new Star();
            // Loading goes into a fresh Star, so every value checked comes from the XML file.
            loaded.Load(Path.Combine(folder, "kplr001234567.xml"));

            Assert.Equal("kplr001234567", loaded.Project);
            Assert.Equal(5778, loaded.StellarProposal.Temperature);
            Planet planetBack = Assert.Single(loaded.Planets);
            Assert.Equal(Color.Red, planetBack.MarkerColour);
            // Color equality also compares names, so the unnamed colour is compared by its ARGB
            // value only. Red comes back still equal as a named colour.
            Assert.Equal(Color.FromArgb(12, 34, 56).ToArgb(), planetBack.PredictedColour.ToArgb());
            Assert.Equal(2.5, planetBack.Period);
            Transit transitBack = Assert.Single(loaded.Transits);
            Assert.Equal("b", transitBack.PlanetID);
            Assert.True(transitBack.Complete);
            Assert.Equal(121.5, transitBack.TransitMidPoint);
            Assert.Equal(122.5, Assert.Single(loaded.Exclusions).End);
            LightCurve curveBack = Assert.Single(loaded.Curves);
            // The Q1 file yields a single quarter, 1.
            Assert.Equal(new List<int> { 1 }, curveBack.Quarters);
            Assert.Equal(curve.FitsPoints.Count, curveBack.FitsPoints.Count);
            Assert.Equal(curve.Normalised.Count, curveBack.Normalised.Count);
            Assert.Equal(curve.Normalised[10].Flux, curveBack.Normalised[10].Flux);
            // The aperture pixel map is stored and restored. Pixel [1][1] holds 3 in the sample
            // file.
            Assert.Equal(3, curveBack.Aperture.Pixels[1][1]);
        }

        /// <summary>
        /// Raw flux scatters ten times as much as corrected flux; each is culled at three times its
        /// own deviation, which drops only the raw outlier.
        /// </summary>
        [Fact]
        public void NormaliseCullsEachSeriesByItsOwnScatter()
        {
            LightCurve curve = new LightCurve(false, 3, 3);
            for (int i = 0; i < 200; i++)
            {
                // Raw flux has a 1% sine plus a 10% spike at i = 50. Corrected flux has a 0.1%
                // sine and no spike.
                curve.FitsPoints.Add(new FitsPoint(120 + i * Constants.LongCadenceDelta, 1000 * (1 + 0.01 * Math.Sin(i * 1.3) + (i == 50 ? 0.1 : 0)), 1000 * (1 + 0.001 * Math.Sin(i * 1.3)), 0, 0));
            }
            curve.Normalise(new Star());

            // All 200 corrected points stay, while the raw series loses exactly one point, the
            // spike.
            Assert.Equal(200, curve.Normalised.Count);
            Assert.Equal(199, curve.NormalisedRaw.Count);
            Assert.DoesNotContain(curve.NormalisedRaw, p => p.Flux > 1.05);
        }

        /// <summary>
        /// Mid-transit, a planet of half the star's radius blocks the limb-darkened disc's centre:
        /// the model's flux is what a sum over the disc gives.
        /// </summary>
        [Fact]
        public void LimbDarkenedModelMatchesTheDiscAndValidNeedsEveryParameter()
        {
            PlanetProposal proposal = new PlanetProposal();
            // A new proposal lacks its parameters, so it is not valid.
            Assert.False(proposal.Valid);
            proposal.Period = 2.5;
            proposal.RSource = 0.1;
            proposal.P = 0.5;
            proposal.U1 = 0.4;
            proposal.U2 = 0.3;
            proposal.TransitMidPoint = 121.5;
            Assert.True(proposal.Valid);

            // The disc is summed as 20000 thin rings. Each is weighted by the quadratic law 1 −
            // u1(1−μ) − u2(1−μ)² and by r for its area. The planet at the centre with P = 0.5
            // hides every ring with r < 0.5.
            double blocked = 0, total = 0;
            for (int i = 0; i < 20000; i++)
            {
                double r = (i + 0.5) / 20000, mu = Math.Sqrt(1 - r * r);
                double ring = (1 - 0.4 * (1 - mu) - 0.3 * (1 - mu) * (1 - mu)) * r;
                total += ring;
                blocked += r < 0.5 ? ring : 0;
            }
            Assert.Equal(1 - blocked / total, proposal.LimbDarkenedMidTransitFlux(), 5);

            // A single NaN parameter is enough to make the proposal invalid.
            proposal.U2 = double.NaN;
            Assert.False(proposal.Valid);
        }

        /// <summary>
        /// A negative quadratic coefficient spreads its guesses by its size.
        /// </summary>
        [Fact]
        public void NegativeParameterIsSpreadByItsSize()
        {
            PlanetProposal proposal = new PlanetProposal();
            proposal.U2 = -0.05;
            // StartEdit comes before ConfigureParameter, which sets Global freedom, NaN bounds and
            // spread 10.
            proposal.StartEdit();
            proposal.ConfigureParameter("U2", ParameterFreedom.Global, double.NaN, double.NaN, 10);
            PlanetParameter u2 = proposal.GetParameter("U2");

            u2.SetGuess(-0.1);
            u2.AcceptGuess();
            // The new guess is drawn around the accepted −0.1. The assertion keeps it within 0.1
            // of that, even with a spread of 10.
            u2.MakeGuess();

            Assert.InRange(u2.GuessedValue, -0.2, 0);
        }

        [Fact]
        public void NormalisedSeriesShowsItsScaledValues()
        {
            XYSeries series = new XYSeries(new List<XYPoint> { new XYPoint(0, 10), new XYPoint(1, 30), new XYPoint(2, 20) });
            // Y maps to (y − min)/(max − min): 10, 30 and 20 become 0, 1 and 0.5.
            series.NormaliseY();
            Assert.Equal(new double[] { 0, 1, 0.5 }, series.YValues);
            Assert.Equal(1, series.MaxY);
        }

        [Fact]
        public void WildcardFilterMatchesOtherCharactersAsThemselves()
        {
            PropertyDescriptor identifier = TypeDescriptor.GetProperties(typeof(Planet))["Identifier"];
            // In "K.(*", only "*" is a wildcard, while "." and "(" must match themselves.
            ObjectListView.StringComparerPredicate filter = new ObjectListView.StringComparerPredicate(identifier, "K.(*", ObjectListView.RelationalOperator.Equal);
            Planet planet = new Planet();
            planet.Identifier = "K.(b";
            Assert.True(filter.Matches(planet));
            // "x" does not match the literal ".", so the filter rejects this identifier.
            planet.Identifier = "Kx(b";
            Assert.False(filter.Matches(planet));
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
                // Flux is a 0.5% sine with a period of 3π days, times 0.99 inside the marked
                // transit and times 1.01 at point 200.
                double flux = 1000 * (1 + 0.005 * Math.Sin(time / 1.5)) * (transit.InTransit(time) ? 0.99 : 1) * (i == 200 ? 1.01 : 1);
                curve.FitsPoints.Add(new FitsPoint(time, flux, flux, 500, 700));
            }
            curve.Normalise(star);
            List<int> progress = new List<int>();

            // The callback records each reported percentage, and the last one must be 100.
            curve.Detrend(star, 31, 3, 3, 3, 0, 100, (percent, state) => progress.Add(percent));

            Assert.Equal(300, curve.Detrended.Count);
            // An outlier at point 200 is masked out of the trend, and so are its neighbours only.
            List<double> outside = curve.Detrended.Where(p => Math.Abs(p.Time - 121.5) > 0.3 && Math.Abs(p.Time - 124.09) > 0.1 && p.Time > 120.4 && p.Time < 125.6).Select(p => p.Flux).ToList();
            // Across the remaining points, detrended flux varies by less than 0.001.
            Assert.True(outside.Max() - outside.Min() < 0.001, "trend left in");
            double inside = curve.Detrended.Where(p => Math.Abs(p.Time - 121.5) < 0.02).Average(p => p.Flux);
            // The transit's 1% dip survives detrending: in-transit flux over out-of-transit flux
            // stays at 0.99.
            Assert.Equal(0.99, inside / outside.Average(), 3);
            Assert.Equal(100, progress.Last());
        }
    }
}
