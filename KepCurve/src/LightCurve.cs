/*
 * Builds and transforms a star's brightness-over-time series from FITS data, for one observing
 * quarter or several merged ones. Samples read by the FITS constructor or ReadCSV go into
 * fitsPoints. Normalise divides them by a mean or median baseline into the normalised and
 * normalisedRaw series, may Cull outliers, and ComputePhase then stamps each derived point with an
 * orbital phase. Detrend drops transit and exclusion samples, fills time gaps, flags and replaces
 * outliers, and subtracts a boxcar-smoothed trend, then puts the transit samples back into
 * detrended and detrendedRaw. Composite curves keep per-quarter curves, found by Fixup, so
 * sky-coordinate offsets use each quarter's aperture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using nom.tam.fits;
using TransitAnalysis;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;

namespace KepCurve
{
    /// <summary>
    /// Scalar properties raise PropertyChanged only when the value actually changes, while list
    /// series have plain get and set with no notification. XML serialisation writes FilePath as the
    /// filename attribute and Quarters as repeated Quarter elements. Every point series is
    /// XmlIgnore and is kept in CSV files instead.
    /// </summary>
    public class LightCurve : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private String filePath = null;
        private double startTime = 0;
        /// <summary>
        /// Together with startTime this bounds the curve in time; IncludesTime and the composite
        /// aperture lookup compare sample times against the pair, inclusive at both ends.
        /// </summary>
        private double endTime = 0;
        /// <summary>
        /// The median centres are only stored, copied and serialised here; nothing in this class
        /// computes them.
        /// </summary>
        private double medianCentreX = 0;
        private double medianCentreY = 0;
        private String season = null;

        /// <summary>
        /// Zero stands for unknown, so the merge constructor takes the first non-zero value it
        /// meets.
        /// </summary>
        private int skyGroup = 0;

        /// <summary>
        /// When true, Normalise and NormaliseDetrendedRaw divide by the mean flux; when false, by
        /// the median.
        /// </summary>
        private bool useMean = false;

        /// <summary>
        /// Multiple of the series standard deviation above 1 that Cull keeps; Normalise calls Cull
        /// only when this or lowerLimit is non-zero.
        /// </summary>
        private int upperLimit = 0;

        private int lowerLimit = 0;

        /// <summary>
        /// Samples as read, each with time, raw and corrected flux and pixel centroid; the four
        /// derived series below stay null until built or read.
        /// </summary>
        private List<FitsPoint> fitsPoints = new List<FitsPoint>();
        private List<Point> normalised = null;
        private List<Point> normalisedRaw = null;
        /// <summary>
        /// Output of Detrend: each point's flux has the smoothed trend removed and the trend median
        /// added back, with the transit samples merged in.
        /// </summary>
        private List<Point> detrended = null;
        private List<Point> detrendedRaw = null;

        /// <summary>
        /// Per-quarter curves of a composite, filled by Fixup and searched by sample time to choose
        /// the aperture for sky offsets.
        /// </summary>
        private List<LightCurve> comprises = new List<LightCurve>();

        private List<int> quarters = new List<int>();
        /// <summary>
        /// Pixel aperture with sky reference values; ReadApertureDetails writes into it, so it must
        /// already be set before that call.
        /// </summary>
        private Aperture<int> aperture = null;
        /// <summary>
        /// Per-cadence pixel images, index-aligned with targetTimes; both stay null until
        /// ReadTargetPixelsFile finds a target pixel file.
        /// </summary>
        private List<Aperture<float>> targetPixels = null;
        private double[] targetTimes = null;
        public LightCurve() {}

        /// <summary>
        /// Settings-only constructor; the point series stay empty until ReadCSV, Normalise or
        /// Detrend fills them.
        /// </summary>
        public LightCurve(bool useMean, int upperLimit, int lowerLimit)
        {
            this.useMean = useMean;
            this.upperLimit = upperLimit;
            this.lowerLimit = lowerLimit;
        }

        /// <summary>
        /// One quarter from its FITS content: the samples whose time and both fluxes are numbers,
        /// saved as filePath.
        /// </summary>
        public LightCurve(FitsCurve fits, string filePath)
        {
            this.filePath = filePath;
            for (int i = 0; i < fits.time.Length; i++)
            {
                // Only time and the two fluxes are tested, so a kept sample may still carry a NaN
                // pixel centre.
                if (!Double.IsNaN(fits.time[i]) && !Single.IsNaN(fits.rawFlux[i]) && !Single.IsNaN(fits.corrFlux[i]))
                {
                    fitsPoints.Add(new FitsPoint(fits.time[i], fits.rawFlux[i], fits.corrFlux[i], fits.pixelCentreX[i], fits.pixelCentreY[i]));
                }
            }
            quarters.Add(fits.quarter);
            // Season is stored as S followed by the number, for example season 2 gives S2, the
            // same form FindFitsFileByType compares against.
            season = String.Format("S{0}", fits.season);
            skyGroup = fits.skygroup;
            startTime = fits.tstart;
            endTime = fits.tstop;
            aperture = fits.aperture;
        }

        /// <summary>
        /// Copies the settings and times and builds a new FitsPoint from each sample. Season,
        /// quarters, aperture and every derived series are not copied and keep their defaults.
        /// </summary>
        public LightCurve(LightCurve curve)
        {
            this.skyGroup = curve.skyGroup;
            this.filePath = curve.FilePath;
            this.startTime = curve.StartTime;
            this.endTime = curve.EndTime;
            this.medianCentreX = curve.MedianCentreX;
            this.medianCentreY = curve.MedianCentreY;
            this.useMean = curve.UseMean;
            this.upperLimit = curve.UpperLimit;
            this.lowerLimit = curve.LowerLimit;
            foreach (FitsPoint point in curve.fitsPoints)
            {
                FitsPoints.Add(new FitsPoint(point));
            }
        }

        /// <summary>
        /// Merges quarter curves into one composite: StartTime becomes the earliest start, EndTime
        /// the latest end, SkyGroup the first non-zero value and Aperture the first non-null one.
        /// Each input must already be normalised, because AddRange throws on a null Normalised or
        /// NormalisedRaw list. With no curves StartTime stays at double.MaxValue and EndTime at
        /// double.MinValue.
        /// </summary>
        public LightCurve(List<LightCurve> curves, string project)
        {
            skyGroup = 0;
            StartTime = double.MaxValue;
            EndTime = double.MinValue;
            Normalised = new List<Point>();
            NormalisedRaw = new List<Point>();

            foreach (LightCurve curve in curves)
            {
                if (skyGroup == 0 && curve.skyGroup != 0)
                {
                    skyGroup = curve.skyGroup;
                }
                if (curve.StartTime < StartTime)
                {
                    StartTime = curve.StartTime;
                }
                if (curve.EndTime > EndTime)
                {
                    EndTime = curve.EndTime;
                }
                if (aperture == null)
                {
                    aperture = curve.Aperture;
                }
                // Quarters are appended as given, so two inputs sharing a quarter leave it twice
                // in the list and GetQuarters prints it twice.
                Quarters.AddRange(curve.Quarters);
                FitsPoints.AddRange(curve.FitsPoints);
                Normalised.AddRange(curve.Normalised);
                NormalisedRaw.AddRange(curve.NormalisedRaw);
                // Sorting after each merge puts the combined lists in the order set by the
                // FitsPoint and Point comparisons, whatever order the input curves arrive in.
                FitsPoints.Sort();
                Normalised.Sort();
                NormalisedRaw.Sort();
            }

            // Example: project K1 with quarters 3 and 2 gives DataDirectory/K1/K1Q2Q3.csv, because
            // GetQuarters sorts first; Fixup later parses the quarter numbers back out of this
            // name.
            filePath = Path.Combine(Properties.Settings.Default.DataDirectory, project, String.Format("{0}{1}.csv", project, GetQuarters()));
        }

        /// <summary>
        /// When Quarters is empty, as after XML loading of a composite, rebuilds it from the file
        /// name; then, for a multi-quarter curve, collects each quarter's curve from the star into
        /// comprises.
        /// </summary>
        public void Fixup(Star star)
        {
            if (quarters.Count == 0)
            {
                // Parsing starts after the first Q: K1Q2Q3Q5 leaves 2Q3Q5, which the loop splits
                // into 2, 3 and 5. With no Q the whole name is parsed, so int.Parse throws
                // FormatException unless the name is all digits.
                String substringToCheck = FileName.Substring(Path.GetFileNameWithoutExtension(FileName).IndexOf("Q") + 1);
                while (substringToCheck.Length > 0)
                {
                    int qPosition = substringToCheck.IndexOf("Q");
                    // A Q right at position 0, as in a doubled QQ, falls to the else branch, where
                    // int.Parse meets the remaining text including that Q.
                    if (qPosition > 0)
                    {
                        String substr = substringToCheck.Substring(0, qPosition);
                        int i = int.Parse(substr);
                        quarters.Add(i);
                        substringToCheck = substringToCheck.Substring(qPosition + 1);
                    }
                    else
                    {
                        int i = int.Parse(substringToCheck);
                        quarters.Add(i);
                        substringToCheck = "";
                    }
                }
                quarters.Sort();
            }
            // comprises is only appended to, never cleared here; a quarter the star returns no
            // curve for is skipped.
            if (quarters.Count > 1)
            {
                foreach (int i in quarters)
                {
                    LightCurve curve = star.GetCurveForQuarter(i);
                    if (curve != null)
                    {
                        comprises.Add(curve);
                    }
                }
            }
        }

        [XmlAttribute("filename")]
        public String FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                if (filePath != value)
                {
                    filePath = value;
                    NotifyPropertyChanged("FilePath");
                }
            }
        }

        [XmlIgnore]
        public String FileName
        {
            get
            {
                // Name without directory or extension; Fixup parses it and every progress label in
                // the detrending code shows it.
                return Path.GetFileNameWithoutExtension(filePath);
            }
        }

        [XmlIgnore]
        public Boolean IsComposite
        {
            get
            {
                // True only once Fixup has found at least one per-quarter curve.
                return comprises != null && comprises.Count > 0;
            }
        }

        [XmlIgnore]
        public Boolean IsNormalised
        {
            get
            {
                // These Is flags treat an empty list the same as a null one.
                return normalised != null && normalised.Count > 0;
            }
        }

        [XmlIgnore]
        public Boolean IsNormalisedRaw
        {
            get
            {
                return normalisedRaw != null && normalisedRaw.Count > 0;
            }
        }

        [XmlIgnore]
        public Boolean IsDetrended
        {
            get
            {
                return detrended != null && detrended.Count > 0;
            }
        }

        [XmlIgnore]
        public Boolean IsDetrendedRaw
        {
            get
            {
                return detrendedRaw != null && detrendedRaw.Count > 0;
            }
        }

        [XmlElement("Start")]
        public double StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                if (startTime != value)
                {
                    startTime = value;
                    NotifyPropertyChanged("StartTime");
                }
            }
        }

        [XmlElement("Stop")]
        public double EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                if (endTime != value)
                {
                    endTime = value;
                    NotifyPropertyChanged("EndTime");
                }
            }
        }

        [XmlElement("MedianCentreX")]
        public double MedianCentreX
        {
            get
            {
                return medianCentreX;
            }
            set
            {
                if (medianCentreX != value)
                {
                    medianCentreX = value;
                    NotifyPropertyChanged("MedianCentreX");
                }
            }
        }

        [XmlElement("MedianCentreY")]
        public double MedianCentreY
        {
            get
            {
                return medianCentreY;
            }
            set
            {
                if (medianCentreY != value)
                {
                    medianCentreY = value;
                    NotifyPropertyChanged("MedianCentreY");
                }
            }
        }

        [XmlElement("Season")]
        public String Season
        {
            get
            {
                return season;
            }
            set
            {
                if (season != value)
                {
                    season = value;
                    NotifyPropertyChanged("Season");
                }
            }
        }

        [XmlElement("SkyGroup")]
        public int SkyGroup
        {
            get
            {
                return skyGroup;
            }
            set
            {
                if (skyGroup != value)
                {
                    skyGroup = value;
                    NotifyPropertyChanged("SkyGroup");
                }
            }
        }

        [XmlElement("UseMean")]
        public bool UseMean
        {
            get
            {
                return useMean;
            }
            set
            {
                if (useMean != value)
                {
                    useMean = value;
                    NotifyPropertyChanged("UseMean");
                }
            }
        }

        [XmlElement("UpperLimit")]
        public int UpperLimit
        {
            get
            {
                return upperLimit;
            }
            set
            {
                if (upperLimit != value)
                {
                    upperLimit = value;
                    NotifyPropertyChanged("UpperLimit");
                }
            }
        }

        [XmlElement("LowerLimit")]
        public int LowerLimit
        {
            get
            {
                return lowerLimit;
            }
            set
            {
                if (lowerLimit != value)
                {
                    lowerLimit = value;
                    NotifyPropertyChanged("LowerLimit");
                }
            }
        }

        [XmlElement("Aperture")]
        public Aperture<int> Aperture
        {
            get
            {
                return aperture;
            }
            set
            {
                if (aperture != value)
                {
                    aperture = value;
                    NotifyPropertyChanged("Aperture");
                }
            }
        }

        [XmlIgnore]
        public List<FitsPoint> FitsPoints
        {
            get
            {
                return fitsPoints;
            }
            set
            {
                fitsPoints = value;
            }
        }

        /// <summary>
        /// Each Array property copies its list into a new array and throws NullReferenceException
        /// while that list is still null.
        /// </summary>
        [XmlIgnore]
        public FitsPoint[] FitsPointArray
        {
            get
            {
                return fitsPoints.ToArray();
            }
        }

        [XmlIgnore]
        public List<Point> Normalised
        {
            get
            {
                return normalised;
            }
            set
            {
                normalised = value;
            }
        }

        [XmlIgnore]
        public Point[] NormalisedArray
        {
            get
            {
                return normalised.ToArray();
            }
        }

        [XmlIgnore]
        public List<Point> NormalisedRaw
        {
            get
            {
                return normalisedRaw;
            }
            set
            {
                normalisedRaw = value;
            }
        }

        [XmlIgnore]
        public Point[] NormalisedRawArray
        {
            get
            {
                return normalisedRaw.ToArray();
            }
        }

        [XmlIgnore]
        public List<Point> Detrended
        {
            get
            {
                return detrended;
            }
            set
            {
                detrended = value;
            }
        }

        [XmlIgnore]
        public Point[] DetrendedArray
        {
            get
            {
                return detrended.ToArray();
            }
        }

        [XmlIgnore]
        public List<Point> DetrendedRaw
        {
            get
            {
                return detrendedRaw;
            }
            set
            {
                detrendedRaw = value;
            }
        }

        [XmlIgnore]
        public Point[] DetrendedRawArray
        {
            get
            {
                return detrendedRaw.ToArray();
            }
        }

        /// <summary>
        /// Serialised as one Quarter element per entry; GetQuarters sorts this same list in place.
        /// </summary>
        [XmlElement("Quarter")]
        public List<int> Quarters
        {
            get
            {
                return quarters;
            }
            set
            {
                quarters = value;
            }
        }

        [XmlIgnore]
        public List<Aperture<float>> TargetPixels
        {
            get
            {
                return targetPixels;
            }
        }

        /// <summary>
        /// Nothing is raised while no handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Returns corrected or raw flux of every sample in fitsPoints order, as a new list that
        /// Median may sort freely.
        /// </summary>
        private List<double> GetFitsFlux(Boolean useRaw)
        {
            List<double> fitsFlux = new List<double>();

            for (int i = 0; i < fitsPoints.Count; i++)
            {
                fitsFlux.Add(useRaw ? fitsPoints[i].RawFlux : fitsPoints[i].CorrectedFlux);
            }

            return fitsFlux;
        }

        /// <summary>
        /// Reads each point's Phase, so ComputePhase must run first. The returned list keeps every
        /// point, while the out values span only points the planet reports as in transit. With no
        /// in-transit point, or null inputs, min stays double.MaxValue and max double.MinValue.
        /// </summary>
        public List<double> GetPhase(Planet planet, IList<Point> points,out double maxInTransitPhase, out double minInTransitPhase) 
        {
            List<double> phase = new List<double>();
            minInTransitPhase = Double.MaxValue;
            maxInTransitPhase = Double.MinValue;
            if (points == null || planet == null)
            {
                return phase;
            }

            foreach (Point point in points)
            {
                if (planet.InTransit(point.Time))
                {
                    if (point.Phase < minInTransitPhase)
                    {
                        minInTransitPhase = point.Phase;
                    }
                    if (point.Phase > maxInTransitPhase)
                    {
                        maxInTransitPhase = point.Phase;
                    }
                }
                phase.Add(point.Phase);
            }
            return phase;
        }

        /// <summary>
        /// The flux, time and phase extractors return new lists, so Median can sort them without
        /// reordering the source points.
        /// </summary>
        private static List<double> GetFlux(List<Point> points)
        {
            List<double> flux = new List<double>();

            foreach (Point point in points)
            {
                flux.Add(point.Flux);
            }
            return flux;
        }

        private static List<double> GetTime(List<Point> points)
        {
            List<double> time = new List<double>();
            foreach (Point point in points)
            {
                time.Add(point.Time);
            }
            return time;
        }

        private static List<double> GetPhase(List<Point> points)
        {
            List<double> phase = new List<double>();

            foreach (Point point in points)
            {
                phase.Add(point.Phase);
            }
            return phase;
        }

        private static List<double> GetY(IList<XYPoint> points)
        {
            List<double> Y = new List<double>();

            foreach (XYPoint point in points)
            {
                Y.Add(point.Y);
            }
            return Y;
        }

        private List<double> GetNormalisedFlux(Boolean raw)
        {
            return GetFlux(raw ? normalisedRaw : normalised);
        }

        /// <summary>
        /// Example: fluxes 0.99, 1.00 and 1.02 have median 1.00, giving deltas -0.01, 0 and 0.02 in
        /// the original order, since the median is taken from a separate copy.
        /// </summary>
        public List<double> GetNormalisedFluxDeltas(Boolean raw)
        {
            List<Point> working = raw ? normalisedRaw : normalised;
            List<double> deltas = new List<double>();

            double medianY = Median(GetNormalisedFlux(raw));

            foreach (Point point in working)
            {
                deltas.Add(point.Flux - medianY);
            }

            return deltas;
        }

        /// <summary>
        /// Centroid extractors exist for both Point and FitsPoint lists; each returns the values in
        /// list order.
        /// </summary>
        public static List<double> GetXCentroids(IList<Point> points)
        {
            List<double> X = new List<double>();

            foreach (Point point in points)
            {
                X.Add(point.PixelCentreX);
            }
            return X;
        }

        public static List<double> GetXCentroids(IList<FitsPoint> points)
        {
            List<double> X = new List<double>();

            foreach (FitsPoint point in points)
            {
                X.Add(point.PixelCentreX);
            }
            return X;
        }

        public static List<double> GetYCentroids(IList<Point> points)
        {
            List<double> Y = new List<double>();

            foreach (Point point in points)
            {
                Y.Add(point.PixelCentreY);
            }
            return Y;
        }

        public static List<double> GetYCentroids(IList<FitsPoint> points)
        {
            List<double> Y = new List<double>();

            foreach (FitsPoint point in points)
            {
                Y.Add(point.PixelCentreY);
            }
            return Y;
        }

        /// <summary>
        /// Offsets of the X pixel centre from its median over the normalised series; throws if
        /// normalised is null and, through Median, if it is empty.
        /// </summary>
        public List<double> GetNormalisedXCentroids()
        {
            double medianX = Median(GetXCentroids(normalised));
            List<double> deltaX = new List<double>();

            foreach (Point point in normalised)
            {
                deltaX.Add(point.PixelCentreX - medianX);
            }
            return deltaX;
        }

         public List<double> GetNormalisedYCentroids()
        {
            double medianY = Median(GetYCentroids(normalised));
             List<double> deltaY = new List<double>();

             foreach (Point point in normalised)
             {
                 deltaY.Add(point.PixelCentreY - medianY);
             }
             return deltaY;
        }

        /// <summary>
        /// The median covers every point, but points whose Time is NaN give no delta, so the result
        /// can be shorter than the series and then loses index alignment with it.
        /// </summary>
        public List<double> GetDetrendedFluxDeltas(Boolean raw)
        {
            List<Point> working = raw ? detrendedRaw : detrended;
            List<double> deltas = new List<double>();
            
            double medianDeltaY = Median(GetFlux(working));

            foreach (Point point in working)
            {
                if (!Double.IsNaN(point.Time))
                {
                    deltas.Add(point.Flux - medianDeltaY);
                }
            }
            return deltas;
        }

        /// <summary>
        /// Centroid offsets here are taken against the detrended series, whose centroids
        /// ReAddTransits already corrected by their smoothed trend.
        /// </summary>
        public List<double> GetDetrendedXCentroids()
        {
            double medianX = Median(GetXCentroids(detrended));
            List<double> deltaX = new List<double>();

            foreach (Point point in detrended)
            {
                deltaX.Add(point.PixelCentreX - medianX);
            }
            return deltaX;
        }

        public List<double> GetDetrendedYCentroids()
        {
            double medianY = Median(GetYCentroids(detrended));
            List<double> deltaY = new List<double>();

            foreach (Point point in detrended)
            {
                deltaY.Add(point.PixelCentreY - medianY);
            }
            return deltaY;
        }

        /// <summary>
        /// For each detrended sample, turns its centroid offset from the series median into a right
        /// ascension through an aperture and subtracts the star's proposed value. A single-quarter
        /// curve uses its own Aperture; otherwise the comprising curve whose StartTime to EndTime
        /// range holds the sample time is used, the last match winning. Samples no comprising curve
        /// covers are left out, so the list can be shorter than detrended.
        /// </summary>
        public List<double> GetRightAscensions(Star star)
        {
            double medianX = Median(GetXCentroids(detrended));
            double medianY = Median(GetYCentroids(detrended));
            List<double> deltaX = new List<double>();

            for (int i = 0; i < detrended.Count; i++)
            {
                bool inTransit = star.InAnyMarkedTransit(detrended[i].Time);
                // A Quarters count of zero also takes the else branch, which adds nothing while
                // comprises is empty.
                if (Quarters.Count == 1)
                {
                    deltaX.Add(Aperture.GetRightAscension(detrended[i].PixelCentreX - medianX, detrended[i].PixelCentreY - medianY, inTransit) - star.StellarProposal.RightAscension);
                }
                else
                {
                    LightCurve curve = null;
                    foreach (LightCurve thisCurve in comprises)
                    {
                        if (thisCurve.StartTime <= detrended[i].Time && detrended[i].Time <= thisCurve.EndTime)
                        {
                            curve = thisCurve;
                        }
                    }
                    if (curve != null)
                    {
                        deltaX.Add(curve.Aperture.GetRightAscension(detrended[i].PixelCentreX - medianX, detrended[i].PixelCentreY - medianY, inTransit) - star.StellarProposal.RightAscension);
                    }
                }

            }

            return deltaX;
        }

        /// <summary>
        /// Same aperture choice as GetRightAscensions, producing declination offsets from the
        /// star's proposed declination.
        /// </summary>
        public List<double> GetDeclinations(Star star)
        {
            double medianX = Median(GetXCentroids(detrended));
            double medianY = Median(GetYCentroids(detrended));
            List<double> deltaY = new List<double>();

            for (int i = 0; i < detrended.Count; i++)
            {
                bool inTransit = star.InAnyMarkedTransit(detrended[i].Time);
                if (Quarters.Count == 1)
                {
                    deltaY.Add(Aperture.GetDeclination(detrended[i].PixelCentreX - medianX, detrended[i].PixelCentreY - medianY, inTransit) - star.StellarProposal.Declination);
                }
                else
                {
                    LightCurve curve = null;
                    foreach (LightCurve thisCurve in comprises)
                    {
                        if (thisCurve.StartTime <= detrended[i].Time && detrended[i].Time <= thisCurve.EndTime)
                        {
                            curve = thisCurve;
                        }
                    }
                    if (curve != null)
                    {
                        deltaY.Add(curve.Aperture.GetDeclination(detrended[i].PixelCentreX - medianX, detrended[i].PixelCentreY - medianY, inTransit) - star.StellarProposal.Declination);
                    }
                }
            }
            return deltaY;
        }

        private static double Sum(IList<double> flux)
        {
            double sumVal = 0;

            foreach (double value in flux)
            {
                sumVal = sumVal + value;
            }
            return sumVal;
        }

        /// <summary>
        /// Bounds are inclusive: a time equal to startTime or endTime counts as included.
        /// </summary>
        public Boolean IncludesTime(double time)
        {
            if (time >= startTime && time <= endTime)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorts the curve's own quarters list in place before formatting. Example: quarters 5 and
        /// 2 give Q2Q5; no quarters give an empty string.
        /// </summary>
        public String GetQuarters()
        {
            String quarters = "";
            this.quarters.Sort();
            foreach (int i in this.quarters)
            {
                quarters = quarters + String.Format("Q{0}", i);
            }
            return quarters;
        }

        /// <summary>
        /// An empty list gives 0 / 0, which is NaN for doubles.
        /// </summary>
        public static double Mean(IList<double> flux)
        {
            return Sum(flux) / flux.Count;
        }

        /// <summary>
        /// Sorts the list passed in, so callers that need their order keep must pass a copy.
        /// Example: 1, 4, 2, 3 sorts to 1, 2, 3, 4 and returns (2 + 3) / 2 = 2.5.
        /// </summary>
        public static double Median(List<double> flux)
        {
            int midPointIndex;
            // Parity test: Count 5 gives Math.Round(2.5), which is 2 under the default
            // round-half-to-even rule, so 4 differs from 5 and the odd branch runs. An empty list
            // counts as even, and flux[-1] then throws.
            double medianVal = 0;
            flux.Sort();

            // The Array Length Is Even.
            if (Math.Round(flux.Count / 2.0) * 2 == flux.Count)
            {
                midPointIndex = (flux.Count / 2);
                medianVal = flux[midPointIndex - 1];
                medianVal += flux[midPointIndex];
                medianVal /= 2;
            }
            // The Array Length Is Odd.
            else
            {
                midPointIndex = (flux.Count / 2);
                medianVal = flux[midPointIndex];
            }

            return medianVal;
        }

        /// <summary>
        /// Sample deviation with n - 1 as divisor: values 1, 2 and 3 have mean 2 and squared
        /// deviations summing to 2, so the result is sqrt(2 / 2) = 1. A single value gives 0 / 0,
        /// which is NaN.
        /// </summary>
        public static double StandardDeviation(IList<double> flux)
        {
            double sumVal = 0;
            
            double meanVal = Mean(flux);

            foreach (double value in flux)
            {
                sumVal += Math.Pow((value - meanVal), 2);
            }
            return Math.Sqrt(sumVal / (flux.Count - 1));
        }

        /// <summary>
        /// Phase is the fraction of a period since epoch, shifted by half so a time at epoch lands
        /// at 0.5. Example with epoch 100 and period 10: time 100 gives 0.5, time 97 gives 0.2, and
        /// time 90 gives -0.5 % 1 = -0.5, corrected to 0.5. Each non-null derived series is updated
        /// in place; fitsPoints carries no phase.
        /// </summary>
        public void ComputePhase(double period, double epoch)
        {
            if (normalised != null)
            {
                foreach (Point point in normalised)
                {
                    point.Phase = (((point.Time - epoch) / period + 0.5) % 1);

                    // The C# % operator keeps the sign of the dividend, so times well before epoch
                    // give a negative remainder that this lifts into the 0 to 1 range.
                    if (point.Phase < 0)
                    {
                        point.Phase = 1 + point.Phase;
                    }
                }
            }

            if (normalisedRaw != null)
            {
                foreach (Point point in normalisedRaw)
                {
                    point.Phase = (((point.Time - epoch) / period + 0.5) % 1);
                    if (point.Phase < 0)
                    {
                        point.Phase = 1 + point.Phase;
                    }
                }
            }

            if (detrended != null)
            {
                foreach (Point point in detrended)
                {
                    point.Phase = (((point.Time - epoch) / period + 0.5) % 1);
                    if (point.Phase < 0)
                    {
                        point.Phase = 1 + point.Phase;
                    }
                }
            }

            if (detrendedRaw != null)
            {
                foreach (Point point in detrendedRaw)
                {
                    point.Phase = (((point.Time - epoch) / period + 0.5) % 1);
                    if (point.Phase < 0)
                    {
                        point.Phase = 1 + point.Phase;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds both normalised series from fitsPoints. The baselines come from every sample,
        /// including those inside the star's exclusion windows, and excluded samples are dropped
        /// only afterwards. Example: a median corrected flux of 5000 turns a sample of 4950 into
        /// 0.99. A zero baseline yields infinite or NaN fluxes.
        /// </summary>
        public void Normalise(Star star)
        {
            double baseline = useMean ? Mean(GetFitsFlux(false)) : Median(GetFitsFlux(false));
            double rawBaseline = useMean ? Mean(GetFitsFlux(true)) : Median(GetFitsFlux(true));

            normalised = new List<Point>();
            normalisedRaw = new List<Point>();

           foreach (FitsPoint fitsPoint in fitsPoints)
           {
               // Centroids are set explicitly on both points, so the raw point carries the same
               // pixel centre as the corrected one.
               Point point = new Point(fitsPoint, false);
               Point rawPoint = new Point(fitsPoint, true);

               point.Flux = fitsPoint.CorrectedFlux / baseline;
               point.PixelCentreX = fitsPoint.PixelCentreX;
               point.PixelCentreY = fitsPoint.PixelCentreY;


               rawPoint.Flux = fitsPoint.RawFlux / rawBaseline;
               rawPoint.PixelCentreX = point.PixelCentreX;
               rawPoint.PixelCentreY = point.PixelCentreY;

               if (!star.InExclusion(fitsPoint.Time))
               {
                   normalised.Add(point);
                   normalisedRaw.Add(rawPoint);
               }
           }
           // With both limits zero no culling happens; any non-zero limit runs Cull on both
           // normalised series.
           if (upperLimit != 0 || lowerLimit != 0)
           {
               Cull();
           }
        }

        /// <summary>
        /// Divides detrendedRaw by its own mean or median so it centres on 1 like the corrected
        /// detrended series, dropping points inside exclusion windows. detrendedRaw is replaced
        /// only at the end, after Cull has run, and Cull itself filters the normalised series.
        /// </summary>
        public void NormaliseDetrendedRaw(Star star)
        {
            double baseline = useMean ? Mean(GetFlux(detrendedRaw)) : Median(GetFlux(detrendedRaw));
            List<Point> toReNormalise = new List<Point>();

            foreach (Point rawDetrendedPoint in detrendedRaw)
            {
                Point revisedRawDetrendedPoint = new Point(rawDetrendedPoint);

                revisedRawDetrendedPoint.Flux = rawDetrendedPoint.Flux /baseline;
                revisedRawDetrendedPoint.PixelCentreX = rawDetrendedPoint.PixelCentreX;
                revisedRawDetrendedPoint.PixelCentreY = rawDetrendedPoint.PixelCentreY;

                if (!star.InExclusion(rawDetrendedPoint.Time))
                {
                    toReNormalise.Add(revisedRawDetrendedPoint);
                }
            }
            if (upperLimit != 0 || lowerLimit != 0)
            {
                Cull();
            }
            detrendedRaw = toReNormalise;
        }

        /// <summary>
        /// Limits are multiples of the standard deviation of each normalised series, corrected or
        /// raw, measured around 1. Example: deviation 0.001, UpperLimit 3 and LowerLimit 5 keep
        /// 0.995 &lt; flux &lt; 1.003, with both bounds excluded. If UpperLimit is zero or negative, upperL &gt; 0
        /// fails and every point is dropped.
        /// </summary>
        public  void Cull()
        {
            // Each deviation is measured over the whole series before filtering, so an outlier
            // widens the band it is tested against.
            double normalisedDeviation = StandardDeviation(GetNormalisedFlux(false));

            double upperL  = upperLimit * normalisedDeviation;
            double lowerL  = lowerLimit * normalisedDeviation;

            List<Point> newNormalised = new List<Point>();
            foreach (Point point in Normalised)
            {
                if (upperL > 0 && point.Flux < 1 + upperL && point.Flux > 1 - lowerL)
                {
                    newNormalised.Add(new Point(point));
                }
            }
            normalised = newNormalised;

            // The raw series gets its own deviation, so the same limits can give different bands
            // for raw and corrected flux.
            normalisedDeviation = StandardDeviation(GetNormalisedFlux(true));
            upperL = upperLimit * normalisedDeviation;
            lowerL = lowerLimit * normalisedDeviation;

            newNormalised = new List<Point>();
            foreach (Point point in NormalisedRaw)
            {
                if (upperL > 0 && point.Flux < 1 + upperL && point.Flux > 1 - lowerL)
                {
                    newNormalised.Add(new Point(point));
                }
            }
            normalisedRaw = newNormalised;
        
        }

        /// <summary>
        /// Fills time gaps with evenly spaced synthetic samples, appending original and synthetic
        /// points in time order to interpolated and returning just the synthetic X values. The
        /// cadence comes from the first spacing: below 0.02 the short cadence constant is used,
        /// otherwise the long one. Example: a gap of three steps gives newPointCount 3 and adds
        /// points at X + step and X + 2 step, with Y rising by a third of the change each time.
        /// </summary>
        public static List<double> InterpolateX(IList<XYPoint> interpolated, IList<XYPoint> original)
        {
            double step = Constants.LongCadenceDelta;
            List<double> xInterpolated = new List<double>();

            if (original.Count > 1)
            {
                double w = original[1].X - original[0].X;
                if (w < 0.02)
                {
                    step = Constants.ShortCadenceDelta;
                }
            }

            // Gaps under one and a half steps round to 0 or 1 and add no synthetic points, so only
            // the original point is appended for them.
            for (int i = 0; i < original.Count - 1; i++)
            {
                double dx = original[i + 1].X - original[i].X;
                int newPointCount = (int)Math.Round(dx / step);
                interpolated.Add(new XYPoint(original[i].X, original[i].Y));

                if (newPointCount > 1)
                {
                    double dy = (original[i + 1].Y - original[i].Y) / (newPointCount);

                    for (int j = 1; j < newPointCount; j++)
                    {
                        double newX = original[i].X + (j) * step;
                        double newY = original[i].Y + (j) * dy;
                        interpolated.Add(new XYPoint(newX, newY));
                        xInterpolated.Add(newX);
                    }
                }
            }

            // The last original point is added after the loop; an empty input throws here, because
            // index -1 is out of range.
            interpolated.Add(new XYPoint(original[original.Count - 1].X, original[original.Count - 1].Y));
            return xInterpolated;
        }

        /// <summary>
        /// Absolute slope between each point and the one before it, with a leading 0 so index i
        /// matches point i. Example: (0, 1) then (0.5, 2) gives 0 and 2. Equal X values divide by
        /// zero and give infinity or NaN.
        /// </summary>
        private static List<double> ComputeYDeltas(IList<XYPoint> original)
        {
            List<double> deltas = new List<double>();
            deltas.Add(0);
            for (int i = 0; i < original.Count - 1; i++)
            {
                double dy = original[i + 1].Y - original[i].Y;
                double dx = original[i + 1].X - original[i].X;
                deltas.Add(Math.Abs(dy / dx));
            }
            return deltas;
        }

        /// <summary>
        /// Sets flags on neighbours of each flagged point, changing mask in place and returning
        /// that same list. Neighbours 1 to extendBy - 1 on each side are set, so extendBy 3 marks i
        /// - 1, i + 1, i - 2 and i + 2, while 0 or 1 changes nothing. Points within extendBy of
        /// either end are never used as centres, and values outside 0 to 9 return the mask
        /// untouched.
        /// </summary>
        private List<Boolean> ExtendMask(IList<Boolean> mask, int extendBy)
        {
            if (extendBy < 0 || extendBy > 9)
            {
                return (List<Boolean>)mask;
            }

            // Only the flags as given are spread, so a flag set here does not spread again.
            List<Boolean> flagged = new List<Boolean>(mask);
            for (int i = extendBy; i < mask.Count - extendBy; i++)
            {
                if (flagged[i])
                {
                    for (int j = 1; j < extendBy; j++)
                    {
                        mask[i - j] = true;
                        mask[i + j] = true;
                    }
                }
            }
            return (List<Boolean>)mask;
        }

        /// <summary>
        /// Flags a point when its slope from ComputeYDeltas differs from the window's median slope
        /// by more than deltaSigma window deviations, or when its Y over the window's median Y is
        /// further from 1 than deltaY times the window's Y deviation. Example: period 31 gives
        /// halfPeriod 15; indices 0 to 14 use the 30 points from 0, and a middle index i uses the
        /// 15 points starting at i. Fewer points than the window makes GetRange throw
        /// ArgumentException.
        /// </summary>
        private List<Boolean> ComputeWindowedSigmas(IList<XYPoint> points, double deltaSigma, double deltaY, int period)
        {
            List<Boolean> mask = new List<Boolean>();
            List<double> yValues = GetY(points);
            List<double> lineYDelta = ComputeYDeltas(points);

            int halfPeriod = period / 2;
            for (int i = 0; i < points.Count; i++)
            {
                int startPoint, windowLength;
                if (i < halfPeriod)
                {
                    startPoint = 0;
                    windowLength = halfPeriod * 2;
                }
                else if (i > points.Count - halfPeriod)
                {
                    startPoint = points.Count - halfPeriod;
                    windowLength = halfPeriod;
                }
                else
                {
                    startPoint = i;
                    windowLength = halfPeriod;
                }

                // The second GetRange argument is a count, not an end index.
                List<double> deltaSubset = lineYDelta.GetRange(startPoint, windowLength);

                double sigma = StandardDeviation(deltaSubset);
                double med = Median(deltaSubset);

                //subsets


                List<double> ySubset = GetY(points).GetRange(startPoint, windowLength);
                double subsetMedian = Median(ySubset);
                double devOfSubset = StandardDeviation(ySubset);

                // Every window chosen above contains i, so yValues[i] tested below is point i's Y
                // divided by the current window's median.
                for (int j = startPoint; j < startPoint + windowLength; j++)
                {
                    yValues[j] = points[j].Y / subsetMedian;
                }

                if (Math.Abs(med - lineYDelta[i]) > deltaSigma * sigma)
                {
                    mask.Add(true);
                }
                else if (Math.Abs(1 - yValues[i]) > deltaY * devOfSubset)
                {
                    mask.Add(true);
                }
                else
                {
                    mask.Add(false);
                }
            }

            return mask;
        }

        /// <summary>
        /// Works on a new Y list; index 0 is never replaced, since each replaced value is built
        /// from the one before it.
        /// </summary>
        private static List<double> MaskOutY(IList<XYPoint> points, List<Boolean> sigmask)
        {
            List<double> maskedY = GetY(points);
            int i = 1;
            while (i < maskedY.Count)
            {
                if (!sigmask[i])
                {
                    int maskStart = i;
                    int maskWidth = 1;
                    while (maskStart + maskWidth < maskedY.Count && sigmask[maskStart + maskWidth])
                    {
                        maskWidth++;
                    }
                    double dy = (maskedY[maskStart + maskWidth - 1] - maskedY[maskStart - 1]) / maskWidth;
                    for (int j = maskStart; j < maskStart + maskWidth; j++)
                    {
                        maskedY[j] = maskedY[j - 1] + dy;
                    }
                    i = maskStart + maskWidth;
                }
                else
                {
                    i++;
                }
            }
            return maskedY;
        }

        /// <summary>
        /// Centred moving average over period samples, written into a copy so each window reads
        /// unsmoothed input. Example: period 5 averages indices j - 2 to j + 2 and divides by 5,
        /// and the first and last two values keep their input values. An odd period keeps the
        /// window symmetric; with fewer points than the period the loop does not run and the copy
        /// is returned unchanged.
        /// </summary>
        private static List<double> BoxedAverage(IList<double> yValues, int period)
        {
            List<double> smoothed = new List<double>(yValues);
            int periodEdge = (period - 1) / 2;
             
            int lastPoint = yValues.Count-1;
            for (int i = lastPoint - (period - 1) / 2 , j = periodEdge; j < i+1; j++)
            {
                int start = j - (period - 1) / 2;
                int end = j + (period - 1) / 2;
                double value = 0;
                for (int k = start; k < end + 1; k++)
                {
                    value = value + yValues[k];
                }
                smoothed[j] = value / period;
            }
            return smoothed;
        }

        /// <summary>
        /// Keeps (time, flux) pairs outside every transit and, when cullExclusions is set, outside
        /// exclusion windows too. The centroid versions below apply the same test to normalised, so
        /// for the corrected series all three lists hold the same times in the same order.
        /// </summary>
        private static List<XYPoint> CullTransits(Star star,bool cullExclusions, List<Point> points)
        {
            List<XYPoint> cullNormalised = new List<XYPoint>();
            foreach (Point point in points)
            {
                if (!star.InAnyTransit(point.Time) && (!cullExclusions || !star.InExclusion(point.Time)))
                {
                    cullNormalised.Add(new XYPoint(point.Time, point.Flux));
                }
            }
            return cullNormalised;
        }

        private List<XYPoint> CullXCentroids(Star star,bool cullExclusions)
        {
            List<XYPoint> cullNormalisedX = new List<XYPoint>();
            foreach (Point point in normalised)
            {
                if (!star.InAnyTransit(point.Time) && (!cullExclusions || !star.InExclusion(point.Time)))
                {
                    cullNormalisedX.Add(new XYPoint(point.Time, point.PixelCentreX));
                }
            }
            return cullNormalisedX;
        }

        private List<XYPoint> CullYCentroids(Star star, bool cullExclusions)
        {
            List<XYPoint> cullNormalisedY = new List<XYPoint>();
            foreach (Point point in normalised)
            {
                if (!star.InAnyTransit(point.Time) && (!cullExclusions || !star.InExclusion(point.Time)))
                {
                    cullNormalisedY.Add(new XYPoint(point.Time, point.PixelCentreY));
                }
            }
            return cullNormalisedY;
        }

        /// <summary>
        /// Same as CullTransits on normalised, but with only the exclusion test, so transit samples
        /// stay in.
        /// </summary>
        private List<XYPoint> CullExclusions(Star star)
        {
            List<XYPoint> cullNormalised = new List<XYPoint>();
            foreach (Point point in normalised)
            {
                if (!star.InExclusion(point.Time))
                {
                    cullNormalised.Add(new XYPoint(point.Time, point.Flux));
                }
            }
            return cullNormalised;
        }

        /// <summary>
        /// Builds a full detrended series: the detrended out-of-transit samples, with centroids
        /// taken from the centroid lists at the same index, plus every in-transit sample of the
        /// matching normalised series corrected by the smoothed trend at its time. Subtracting the
        /// trend and adding the median keeps the transit dip on the same level as the detrended
        /// baseline. Example: flux 0.990 where the trend is 1.002 and the median 1.000 becomes
        /// 0.988.
        /// </summary>
        private List<Point> ReAddTransits(IList<XYPoint> flux, IList<double> smoothedFlux, double fluxMedian, 
            IList<XYPoint> xCentroids, IList<double> smoothedXCentroids, double xMedian, 
            IList<XYPoint> yCentroids, IList<double> smoothedYCentroids, double yMedian, Star star, 
            IList<XYPoint> interpolated, Boolean raw)
        {
            List<Point> fullDetrendedFlux = new List<Point>();

            int i;
            for (i = 0; i < flux.Count; i++)
            {
                // xCentroids and yCentroids are read with the flux index, which relies on their
                // holding the same times as flux.
                fullDetrendedFlux.Add(new Point(flux[i].X, flux[i].Y, xCentroids[i].Y, yCentroids[i].Y));
            }

            List<Point> addBackIn = raw ? normalisedRaw : normalised;
            foreach (Point point in addBackIn)
            {
                if (star.InAnyTransit(point.Time))
                {
                    // Times before the first grid point take the first smoothed value, because
                    // InterpolatedY needs a grid point on each side of the time.
                    double fixedDeltaY = smoothedFlux[0];
                    if (point.Time >= interpolated[0].X)
                    {
                        fixedDeltaY = InterpolatedY(point.Time, interpolated, smoothedFlux);
                    }
                    double newY = point.Flux - fixedDeltaY + fluxMedian;
                    fullDetrendedFlux.Add(new Point(point.Time, newY, point.PixelCentreX - InterpolatedY(point.Time, interpolated, smoothedXCentroids) + xMedian,
                        point.PixelCentreY - InterpolatedY(point.Time, interpolated, smoothedYCentroids) + yMedian, point.Phase));
                }
            }
            // The re-added transit points were appended after all others, so sorting merges them
            // back into order.
            fullDetrendedFlux.Sort();

            return fullDetrendedFlux;
        }

        /// <summary>
        /// Linear interpolation on the grid: x0 is the last grid X below x and x1 the first above
        /// it. Example: grid X 1.0 and 1.1 with smoothed values 5 and 7 give 6 at x = 1.05. A grid
        /// X exactly equal to x is neither below nor above, so its neighbours are used.
        /// </summary>
        private static double InterpolatedY(double x, IList<XYPoint> interpolated, IList<double> smoothedY)
        {
            double y0 = double.MinValue;
            double y1 = double.MinValue;
            double x0 = double.MinValue;
            double x1 = double.MinValue;

            for (int i = 0; i < interpolated.Count; i++)
            {
                if (interpolated[i].X < x)
                {
                    y0 = smoothedY[i];
                    x0 = interpolated[i].X;
                }
                if (interpolated[i].X > x)
                {
                    y1 = smoothedY[i];
                    x1 = interpolated[i].X;
                    break;
                }
            }
            double x2 = (x - x0) / (x1 - x0);
            double y2 = y1 - y0;

            return x2 * y2 + y0;
        }

        /// <summary>
        /// Detrends one component: fills gaps on the cadence grid, flags outliers, widens the
        /// flags, replaces flagged values, smooths with a boxcar of period samples, then subtracts
        /// the trend and adds back the grid median. Synthetic grid points are dropped from the
        /// result, so it holds the culled times again, while smoothedY stays on the full grid and
        /// is indexed by grid position. Example: startVal 100 with allocated 50 reports 110, 120,
        /// 130, 140 and 150.
        /// </summary>
        public List<XYPoint> DetrendCulled(int startVal, int allocated, String component, IList<XYPoint> culled, out List<double> smoothedY, out double medianY, int period, double deltaSigma, double deltaFlux, int maskExtendBy, ReportProgressDelegate reporter)
        {
            BackgroundProgress progressReport = new BackgroundProgress();
            List<XYPoint> interpolated = new List<XYPoint>();
            List<XYPoint> maskedY = new List<XYPoint>();
            List<double> interpolatedX = InterpolateX(interpolated, culled);
            List<XYPoint> interpolatedMaskedY = new List<XYPoint>();
            
            progressReport.NextPhase = true;
            progressReport.CumulativeLabel = string.Format("{0}: missing times interpolated\r\n", FileName);
            progressReport.ProgressLabel = string.Format("{0}: missing times interpolated", FileName);
            if (reporter != null)
            {
                reporter(startVal + allocated / 5, progressReport);
            }

            // detrended is reset on each call; Detrend assigns it again from ReAddTransits once
            // all components are done.
            detrended = new List<Point>();

            // An even period is raised by one, for example 30 becomes 31, so BoxedAverage has a
            // centre sample.
            if ((period & 1) == 0)
            {
                period = period + 1;
            }

            List<Boolean> windowedSigmasMask = ComputeWindowedSigmas(interpolated, deltaSigma, deltaFlux, period);

            progressReport.NextPhase = true;
            progressReport.CumulativeLabel = string.Format("{0}: Sigmas computed\r\n", FileName);
            progressReport.ProgressLabel = string.Format("{0}: Sigmas computed", FileName);
            if (reporter != null)
            {
                reporter(startVal + (2 * allocated / 5), progressReport);
            }

            windowedSigmasMask = ExtendMask(windowedSigmasMask, maskExtendBy);

            // The median comes from the grid values before any masking or smoothing, and it is
            // what each detrended value is shifted back to.
            medianY = Median(GetY(interpolated));

            List<double> maskedYs = MaskOutY(interpolated, windowedSigmasMask);

            progressReport.NextPhase = true;
            progressReport.CumulativeLabel = string.Format("{0}: {1} values masked\r\n", FileName,component);
            progressReport.ProgressLabel = string.Format("{0}: {1} values masked", FileName,component);
            if (reporter != null)
            {
                reporter(startVal + (3*allocated / 5), progressReport);
            }

            smoothedY = BoxedAverage(maskedYs, period);

            progressReport.NextPhase = true;
            progressReport.CumulativeLabel = string.Format("{0}: {1} values smoothed\r\n", FileName, component);
            progressReport.ProgressLabel = string.Format("{0}: {1} values smoothed", FileName, component);
            if (reporter != null)
            {
                reporter(startVal + (4*allocated / 5), progressReport);
            }

            for (int i = 0; i < interpolated.Count; i++)
            {
                maskedY.Add(new XYPoint(interpolated[i].X, interpolated[i].Y - smoothedY[i] + medianY));
            }

            foreach (XYPoint maskedPoint in maskedY)
            {
                // Exact double comparison: a grid point is dropped when its X equals one of the
                // synthetic X values computed in InterpolateX.
                if (!interpolatedX.Contains(maskedPoint.X))
                {
                    interpolatedMaskedY.Add(new XYPoint(maskedPoint.X, maskedPoint.Y));
                }
            }

            progressReport.NextPhase = true;
            progressReport.CumulativeLabel = string.Format("{0}: {1} detrended\r\n", FileName,component);
            progressReport.ProgressLabel = string.Format("{0}: {1} detrended", FileName,component);
            if (reporter != null)
            {
                reporter(startVal + allocated, progressReport);
            }

            return interpolatedMaskedY;
        }

        /// <summary>
        /// Runs DetrendCulled on corrected flux, raw flux and the X and Y centroids, each culled of
        /// transit and exclusion samples, then rebuilds detrended and detrendedRaw with
        /// ReAddTransits and rescales detrendedRaw. Both normalised series must exist, and phases
        /// should be computed first because re-added transit points keep their Phase. Example:
        /// allocated 500 gives each component 100, spanning startVal to startVal + 400, and the
        /// final report is startVal + 500.
        /// </summary>
        public void Detrend(Star star, int period, double deltaSigma, double deltaFlux, int maskExtendBy, int startVal, int allocated, ReportProgressDelegate reporter)
        {
            BackgroundProgress progressReport = new BackgroundProgress();
            List<XYPoint> culledNormalised = CullTransits(star, true, normalised);
            List<XYPoint> culledNormalisedRaw = CullTransits(star, true, normalisedRaw);
            List<XYPoint> culledXCentroids = CullXCentroids(star, true);
            List<XYPoint> culledYCentroids = CullYCentroids(star, true);

            List<double> smoothedY = null;
            List<double> smoothedYRaw = null;
            List<double> smoothedX = null;
            List<double> smoothedYCentroid = null;
 
            double fluxMedian=0;
            double fluxMedianRaw=0;
            double xMedian=0;
            double yMedian=0;

            int nextStart = startVal;
            int step = allocated / 5;

            progressReport.NextPhase = true;
            progressReport.CumulativeLabel = string.Format("Starting {0}\r\n", FileName);
            progressReport.ProgressLabel = string.Format("Starting {0}", FileName);
            if (reporter != null)
            {
                reporter(startVal, progressReport);
            }

            // These grids repeat the ones DetrendCulled builds internally from the same input,
            // because ReAddTransits needs a grid to read the smoothed trends by time.
            List<XYPoint> interpolated = new List<XYPoint>();
            List<XYPoint> interpolatedRaw = new List<XYPoint>();

            List<double> interpolatedX = InterpolateX(interpolated, culledNormalised);
            List<double> interpolatedRawX = InterpolateX(interpolatedRaw, culledNormalisedRaw);

            //clean the flux - culledNormalised is culled of any existing transit sections and anything in an exclusion
            //interpolatedX is a list of time whenever an interpolation happened (data gap or irregular cadence)
            List<XYPoint> maskedY = DetrendCulled(nextStart, step, "flux",culledNormalised, out smoothedY, out fluxMedian,
                period, deltaSigma, deltaFlux, maskExtendBy, reporter);
            nextStart = nextStart + step;

            List<XYPoint> maskedYRaw = DetrendCulled(nextStart, step, "raw flux", culledNormalisedRaw, out smoothedYRaw, out fluxMedianRaw,
                period, deltaSigma, deltaFlux, maskExtendBy, reporter);
            nextStart = nextStart + step;

            List<XYPoint> maskedYX = DetrendCulled(nextStart, step, "X", culledXCentroids, out smoothedX, out xMedian,
                period, deltaSigma, deltaFlux, maskExtendBy, reporter);
            nextStart = nextStart + step;

            List<XYPoint> maskedYCentroid = DetrendCulled(nextStart, step, "Y", culledYCentroids, out smoothedYCentroid, out yMedian,
                 period, deltaSigma, deltaFlux, maskExtendBy, reporter);
            nextStart = nextStart + step;

            detrended = ReAddTransits(maskedY, smoothedY, fluxMedian,
                maskedYX, smoothedX, xMedian,
                maskedYCentroid, smoothedYCentroid, yMedian,
                star, interpolated,false);

            // The raw flux reuses the centroid trends of the corrected series, while its transit
            // samples come from normalisedRaw.
            detrendedRaw = ReAddTransits(maskedYRaw, smoothedYRaw, fluxMedianRaw,
                maskedYX, smoothedX, xMedian,
                maskedYCentroid, smoothedYCentroid, yMedian,
                star,interpolatedRaw, true);

            NormaliseDetrendedRaw(star);

            progressReport.NextPhase = true;
            progressReport.CumulativeLabel = string.Format("Detrend {0} completed\r\n", FileName);
            progressReport.ProgressLabel = string.Format("Detrend {0} completed", FileName);
            if (reporter != null)
            {
                reporter(startVal + allocated, progressReport);
            }
        }

        /// <summary>
        /// Builds phase-folded points: samples in a marked transit keep their own flux, all others
        /// take a 31-sample boxcar of the series, and both are shifted by the boxcar median so the
        /// baseline sits near 0. Median receives a copy because it sorts, and smoothed is still
        /// read by index below. Phases must come from an earlier ComputePhase.
        /// </summary>
        public List<XYPoint> GetSortedPhase(Star star, Boolean raw)
        {
            List<XYPoint> detrendedPhases = new List<XYPoint>();
            List<Point> working = raw ? detrendedRaw : detrended;
            List<double> smoothed = BoxedAverage(GetFlux(working), 31);
            double median = Median(new List<double>(smoothed));

            for (int i = 0; i < working.Count; i++)
            {
                Point point = working[i];
                if (star.InAnyMarkedTransit(point.Time))
                {
                    detrendedPhases.Add(new XYPoint(point.Phase, point.Flux - median));
                }
                else
                {
                    detrendedPhases.Add(new XYPoint(point.Phase, smoothed[i] - median));
                }
            }
            detrendedPhases.Sort();
            return detrendedPhases;
        }

        /// <summary>
        /// Writes fitsPoints to FilePath and each non-null derived series to a sibling file.
        /// Example: K1Q2.csv also gives K1Q2_norm.csv, K1Q2_rnorm.csv, K1Q2_detrended.csv and
        /// K1Q2_rdetrended.csv, the names ReadCSV looks for.
        /// </summary>
        public void WriteCSV()
        {
            StreamWriter outputFile = new StreamWriter(filePath);
            foreach (FitsPoint point in FitsPoints)
            {
                point.WriteCSV(outputFile);
            }
            outputFile.Close();
            outputFile.Dispose();
            if (normalised != null)
            {
                String dir = Path.GetDirectoryName(filePath);
                String nameNoExt = Path.GetFileNameWithoutExtension(filePath);
                outputFile = new StreamWriter(Path.Combine(dir, String.Format("{0}_norm.csv", nameNoExt)));
                foreach (Point point in normalised)
                {
                    point.WriteCSV(outputFile);
                }
                outputFile.Close();
                outputFile.Dispose();
            }
            if (normalisedRaw != null)
            {
                String dir = Path.GetDirectoryName(filePath);
                String nameNoExt = Path.GetFileNameWithoutExtension(filePath);
                outputFile = new StreamWriter(Path.Combine(dir, String.Format("{0}_rnorm.csv", nameNoExt)));
                foreach (Point point in normalisedRaw)
                {
                    point.WriteCSV(outputFile);
                }
                outputFile.Close();
                outputFile.Dispose();
            }
            if (detrended != null)
            {
                String dir = Path.GetDirectoryName(filePath);
                String nameNoExt = Path.GetFileNameWithoutExtension(filePath);
                outputFile = new StreamWriter(Path.Combine(dir, String.Format("{0}_detrended.csv", nameNoExt)));
                foreach (Point point in detrended)
                {
                    point.WriteCSV(outputFile);
                }
                outputFile.Close();
                outputFile.Dispose();
            }
            if (detrendedRaw != null)
            {
                String dir = Path.GetDirectoryName(filePath);
                String nameNoExt = Path.GetFileNameWithoutExtension(filePath);
                outputFile = new StreamWriter(Path.Combine(dir, String.Format("{0}_rdetrended.csv", nameNoExt)));
                foreach (Point point in detrendedRaw)
                {
                    point.WriteCSV(outputFile);
                }
                outputFile.Close();
                outputFile.Dispose();
            }
        }

        /// <summary>
        /// Searches the directory of FilePath for files matching the pattern and returns the first
        /// whose PRIMARY header has this curve's Season and one of its Quarters, or null if none
        /// does. Each candidate is read in full to reach its headers.
        /// </summary>
        private FileInfo FindFitsFileByType(String fileType)
        {
            String dirName = Path.GetDirectoryName(filePath);
            DirectoryInfo directory = new DirectoryInfo(dirName);

            FileInfo[] files = directory.GetFiles(fileType);

            foreach (FileInfo fitsFile in files)
            {
                if (fitsFile.Exists)
                {
                    Fits fitsData = new Fits(fitsFile);
                    BasicHDU[] hdus = fitsData.Read();
                    foreach (BasicHDU currentHDU in hdus)
                    {
                        ImageHDU imHDU = currentHDU as ImageHDU;

                        if (imHDU != null)
                        {
                            string extName = imHDU.Header.GetStringValue("EXTNAME");
                            if (extName == "PRIMARY")
                            {
                                string season = String.Format("S{0}", imHDU.Header.GetIntValue("SEASON"));
                                int quarter = imHDU.Header.GetIntValue("QUARTER");
                                // Header SEASON 2 becomes S2 to match the stored form; for a
                                // composite, a file for any of its quarters matches.
                                if (Season == season && Quarters.Contains(quarter))
                                {
                                    fitsData.Close();
                                    return fitsFile;
                                }
                            }
                        }
                    }
                    fitsData.Close();
                }
            }
            return null;
        }

        private FileInfo FindFitsFile()
        {
            return FindFitsFileByType("*llc.fits");
        }

        private FileInfo FindTargetPixelsFile()
        {
            return FindFitsFileByType("*lpd-targ.fits");
        }

        /// <summary>
        /// Leaves targetPixels and targetTimes unchanged when no matching target pixel file is
        /// found.
        /// </summary>
        public void ReadTargetPixelsFile()
        {
            FileInfo fitsFile = FindTargetPixelsFile();
            if (fitsFile != null && fitsFile.Exists)
            {
                Fits fitsData = new Fits(fitsFile);
                BasicHDU[] hdus = fitsData.Read();
                foreach (BasicHDU currentHDU in hdus)
                {
                    BinaryTableHDU bHDU = currentHDU as BinaryTableHDU;

                    if (bHDU != null)
                    {
                        string extName = bHDU.Header.GetStringValue("EXTNAME");
                        if (extName == "TARGETTABLES")
                        {
                            // FLUX holds one image per cadence and TIME one time per cadence, so
                            // targetPixels[i] and targetTimes[i] describe the same cadence.
                            Array[] flux = (Array[])bHDU.GetColumn("FLUX");
                            targetTimes = (double[])bHDU.GetColumn("TIME");
                            targetPixels = Aperture<float>.GetApertureListFromArray(flux);
                        }
                    }
                }
                fitsData.Close();
            }
        }

        /// <summary>
        /// Time series of one pixel across all cadences. Rows are counted from the bottom: with 5
        /// rows, y = 0 reads row 4. Throws if ReadTargetPixelsFile has not loaded data.
        /// </summary>
        public List<XYPoint> GetTargetPixels(int x, int y)
        {
            List<XYPoint> points = new List<XYPoint>();
            for (int i = 0; i < targetPixels.Count; i++)
            {
                int yPos = targetPixels[i].Pixels.Count - y - 1;

                float flux = targetPixels[i].Pixels[yPos][x];
                points.Add(new XYPoint(targetTimes[i], flux));
            }
            return points;
        }

        /// <summary>
        /// Both public readers do nothing when no matching light curve file is found.
        /// </summary>
        public void ReadSkygroup(Star star)
        {
            FileInfo fitsFile = FindFitsFile();
            if (fitsFile != null)
            {
                ReadSkygroup(fitsFile, star);
            }
        }

        public void ReadApertureDetails(Star star)
        {
            FileInfo fitsFile = FindFitsFile();
            if (fitsFile != null)
            {
                ReadApertureDetails(fitsFile, star);
            }
        }

        /// <summary>
        /// From the PRIMARY header copies SKYGROUP to the star and this curve and, when SKYGROUP is
        /// present, MODULE and OUTPUT to the aperture. From the APERTURE header reads the reference
        /// sky values, their per-pixel deltas and the 2 by 2 PC matrix into Aperture. Absent CRVAL
        /// and CDELT keys keep earlier values, and stellar parameters are read from every image HDU
        /// when star is given.
        /// </summary>
        private void ReadApertureDetails(FileInfo fitsFile, Star star)
        {
            Fits fitsData = new Fits(fitsFile);
            BasicHDU[] hdus = fitsData.Read();
            foreach (BasicHDU currentHDU in hdus)
            {
                ImageHDU imHDU = currentHDU as ImageHDU;

                if (imHDU != null)
                {
                    string extName = imHDU.Header.GetStringValue("EXTNAME");
                    if (extName == "PRIMARY")
                    {
                        if (imHDU.Header.ContainsKey("SKYGROUP"))
                        {
                            star.StellarProposal.SkyGroup = imHDU.Header.GetIntValue("SKYGROUP");
                            skyGroup = star.StellarProposal.SkyGroup;
                            aperture.CCD = imHDU.Header.GetIntValue("MODULE");
                            aperture.CCDOutput = imHDU.Header.GetIntValue("OUTPUT");
                        }
                    }
                    else if (extName == "APERTURE")
                    {
                        double pc1_1 = imHDU.Header.GetDoubleValue("PC1_1");
                        double pc1_2 = imHDU.Header.GetDoubleValue("PC1_2");
                        double pc2_1 = imHDU.Header.GetDoubleValue("PC2_1");
                        double pc2_2 = imHDU.Header.GetDoubleValue("PC2_2");

                        if (imHDU.Header.ContainsKey("CRVAL1"))
                        {
                            Aperture.RightAscension = imHDU.Header.GetDoubleValue("CRVAL1");
                        }
                        if (imHDU.Header.ContainsKey("CDELT1"))
                        {
                            Aperture.RightAscensionDelta = imHDU.Header.GetDoubleValue("CDELT1");
                        }
                        if (imHDU.Header.ContainsKey("CRVAL2"))
                        {
                            Aperture.Declination = imHDU.Header.GetDoubleValue("CRVAL2");
                        }
                        if (imHDU.Header.ContainsKey("CDELT2"))
                        {
                            Aperture.DeclinationDelta = imHDU.Header.GetDoubleValue("CDELT2");
                        }

                        // Transform rows are [PC1_1, PC1_2] and [PC2_1, PC2_2]; the PC keys are
                        // read without the ContainsKey check used for CRVAL and CDELT.
                        Aperture.Transform = new List<List<double>> ( 
                            new List<List<double>>{ new List<double>(){ pc1_1,pc1_2 }, 
                                                    new List<double>(){ pc2_1,pc2_2 } } );

                    }
                    if (star != null)
                    {
                        StellarProposal.ReadStellarParameters(star.StellarProposal, imHDU);
                    }
                }
            }
            fitsData.Close();
        }

        /// <summary>
        /// Sets only this curve's SkyGroup, leaving the star's value alone, plus stellar parameters
        /// from each image HDU when star is given.
        /// </summary>
        private void ReadSkygroup(FileInfo fitsFile, Star star)
        {
            Fits fitsData = new Fits(fitsFile);
            BasicHDU[] hdus = fitsData.Read();
            foreach (BasicHDU currentHDU in hdus)
            {
                ImageHDU imHDU = currentHDU as ImageHDU;

                if (imHDU != null)
                {
                    string extName = imHDU.Header.GetStringValue("EXTNAME");
                    if (extName == "PRIMARY")
                    {
                        if (imHDU.Header.ContainsKey("SKYGROUP"))
                        {
                            skyGroup = imHDU.Header.GetIntValue("SKYGROUP");
                        }
                    }
                    if (star != null)
                    {
                        StellarProposal.ReadStellarParameters(star.StellarProposal, imHDU);
                    }
                }
            }
            fitsData.Close();
        }

        /// <summary>
        /// Reads FilePath into FitsPoints and loads each sibling series file that exists; a missing
        /// sibling leaves that series as it was. FitsPoints is appended to rather than replaced,
        /// while each loaded series gets a new list. The main file must exist or StreamReader
        /// throws.
        /// </summary>
        public void ReadCSV()
        {
            String dir = Path.GetDirectoryName(filePath);
            String nameNoExt = Path.GetFileNameWithoutExtension(filePath);

            StreamReader inputFile = new StreamReader(filePath);
            String line;
            FileInfo normalisedFile = new FileInfo(Path.Combine(dir, String.Format("{0}_norm.csv", nameNoExt)));
            FileInfo normalisedRawFile = new FileInfo(Path.Combine(dir, String.Format("{0}_rnorm.csv", nameNoExt)));
            FileInfo detrendedFile = new FileInfo(Path.Combine(dir, String.Format("{0}_detrended.csv", nameNoExt)));
            FileInfo detrendedRawFile = new FileInfo(Path.Combine(dir, String.Format("{0}_rdetrended.csv", nameNoExt)));

           
            while ((line = inputFile.ReadLine()) != null)
            {
                FitsPoint point = new FitsPoint(line);
                FitsPoints.Add(point);
            }
            inputFile.Close();

            if (normalisedFile.Exists)
            {
                inputFile = new StreamReader(normalisedFile.FullName);
                Normalised = new List<Point>();
                while ((line = inputFile.ReadLine()) != null)
                {
                    Point point = new Point(line);
                    Normalised.Add(point);
                }
                inputFile.Close();
            }
            if (normalisedRawFile.Exists)
            {
                inputFile = new StreamReader(normalisedRawFile.FullName);
                NormalisedRaw = new List<Point>();
                while ((line = inputFile.ReadLine()) != null)
                {
                    Point point = new Point(line);
                    NormalisedRaw.Add(point);
                }
                inputFile.Close();
            }
            if (detrendedFile.Exists)
            {
                inputFile = new StreamReader(detrendedFile.FullName);
                Detrended = new List<Point>();
                while ((line = inputFile.ReadLine()) != null)
                {
                    Point point = new Point(line);
                    Detrended.Add(point);
                }
                inputFile.Close();
            }
            if (detrendedRawFile.Exists)
            {
                inputFile = new StreamReader(detrendedRawFile.FullName);
                DetrendedRaw = new List<Point>();
                while ((line = inputFile.ReadLine()) != null)
                {
                    Point point = new Point(line);
                    DetrendedRaw.Add(point);
                }
                inputFile.Close();
            }
        }

    }
}
