/*
 * Models a transiting planet's light curve from orbital and limb-darkening values and compares it
 * with observed flux points. Each parameter property raises PropertyChanged on change, and a
 * PlanetParameter wrapping that property sits in one of three lists (fixed, global, per-transit);
 * the constructors, SetParameter and ConfigureParameter move wrappers between these lists. Times
 * become sky-projected centre separations z through t2z, and z becomes flux through
 * uniformTransitCurve or limbDarkenedTransitCurve, which draw on the elliptic-integral helpers.
 * SetSampleToFit or SetSampleToBin must run first to fill sample, series, residuals and
 * limbDarkenedCurve. RecomputeResiduals and RecomputeLimbDarkenedCurve then refresh those series
 * after parameters change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using TransitAnalysis;
using MathNet.Numerics.Statistics;
using System.Drawing;
using System.Xml.Serialization;

namespace KepCurve
{
    /// <summary>
    /// Bound views see every parameter setter through INotifyPropertyChanged, but derived read-only
    /// values such as Duration, StartTime and ARStar raise no event of their own when the values
    /// they depend on change.
    /// </summary>
    public class PlanetProposal : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Stop threshold for the size of one term in appellHypergeometricFunction's series loop.
        /// </summary>
        private const double errorTolerance = 1e-14;
        /// <summary>
        /// Width of one bin in CreateBins, in the same time unit as the point X values it is
        /// compared with; bin centres step by exactly this amount.
        /// </summary>
        private const double binWidth = 0.0102168055;
        /// <summary>
        /// Declared outside the Fields region with no initialiser, so it is 0.0 until set; that 0.0
        /// is the value the default constructor registers for TransitMidPoint.
        /// </summary>
        private double transitMidPoint;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Fields
        /// <summary>
        /// NaN marks a value not yet set. Valid rejects any NaN here, and ModelFunction falls back
        /// to the uniform model while u1 or u2 is NaN.
        /// </summary>
        private double period = Double.NaN;
        private double inclination = 90.0;
        /// <summary>
        /// rSource acts as stellar radius over semi-major axis, since ARStar and t2z_circular both
        /// take 1/rSource as the orbit size; p is the planet radius in units of the stellar radius,
        /// which the curve functions treat as 1.
        /// </summary>
        private double rSource = Double.NaN, p = Double.NaN;
        private double u1 = Double.NaN, u2 = Double.NaN;
        private double eccentricity = 0.0, longitudeOfPericentre = 90.0;
        /// <summary>
        /// sample keeps observed points in absolute time, and RecomputeResiduals walks it index for
        /// index with series and residuals, so all three must hold the same number of points.
        /// </summary>
        private XYSeries sample = null;
        private XYSeries series = null;
        private XYSeries residuals = null;
        private XYSeries limbDarkenedCurve = null;
        /// <summary>
        /// Scratch state for SetSampleToBin: summed flux per bin and the matching sample counts,
        /// aligned by index; both are set to null once binning ends.
        /// </summary>
        private XYSeries binnedSample = null;
        private List<int> samplesPerBin = null;
        /// <summary>
        /// Every PlanetParameter belongs in one of these three lists according to its freedom;
        /// SetParameter and ConfigureParameter remove a name from all three before adding it to
        /// one.
        /// </summary>
        private List<PlanetParameter> fixedParameters = new List<PlanetParameter>();
        private List<PlanetParameter> globalParameters = new List<PlanetParameter>();
        private List<PlanetParameter> perTransitParameters = new List<PlanetParameter>();
        #endregion

        #region Constructors
        /// <summary>
        /// Registers all nine parameter properties as fixed, at their field defaults and with NaN
        /// bounds and spread.
        /// </summary>
        public PlanetProposal()
        {
            AddParameter("Period", this.period, fixedParameters);
            AddParameter("Inclination", this.inclination, fixedParameters);
            AddParameter("RSource", this.rSource, fixedParameters);
            AddParameter("P", this.p, fixedParameters);
            AddParameter("U1", this.u1, fixedParameters);
            AddParameter("U2", this.u2, fixedParameters);
            AddParameter("Eccentricity", this.eccentricity, fixedParameters);
            AddParameter("LongitudeOfPericentre", this.longitudeOfPericentre, fixedParameters);
            AddParameter("TransitMidPoint", this.transitMidPoint, fixedParameters);
        }

        /// <summary>
        /// Copies every parameter of initialProposal, rebound to this new instance, into the list
        /// it came from. It then replaces TransitMidPoint with the given time, bounded ±1% around
        /// it with spread 0.1; for example, 100.0 gives bounds 99.0 and 101.0, while a negative
        /// time gives a minimum above the maximum.
        /// </summary>
        public PlanetProposal(PlanetProposal initialProposal, double transitMidPoint, bool allowTransitsToFloat)
        {
            ParameterFreedom freedom;

            // Floating transits make TransitMidPoint a per-transit parameter; otherwise it is held
            // fixed.
            if (allowTransitsToFloat)
                freedom = ParameterFreedom.PerTransit;
            else
                freedom = ParameterFreedom.None;

            // CopyParameter appends without removing anything, so the source lists are reproduced
            // in order into these initially empty lists.
            foreach (PlanetParameter param in initialProposal.FixedParameters)
                CopyParameter(param, fixedParameters);
            foreach (PlanetParameter param in initialProposal.GlobalParameters)
                CopyParameter(param, globalParameters);
            foreach (PlanetParameter param in initialProposal.PerTransitParameters)
                CopyParameter(param, perTransitParameters);
            // SetParameter first drops the copied TransitMidPoint from whichever list held it, so
            // the name appears only once afterwards.
            SetParameter("TransitMidPoint", freedom, transitMidPoint, 0.99 * transitMidPoint, 1.01 * transitMidPoint, 0.1);
        }

        /// <summary>
        /// Builds the lists from plain Parameter descriptions. A property not named in the list
        /// keeps its field default and gets no PlanetParameter. Every name must match a public
        /// property exactly, or SetParameter throws.
        /// </summary>
        public PlanetProposal(List<Parameter> parameters, double transitMidPoint, bool allowTransitsToFloat)
        {
            ParameterFreedom freedom;

            if (allowTransitsToFloat)
                freedom = ParameterFreedom.PerTransit;
            else
                freedom = ParameterFreedom.None;

            foreach (Parameter param in parameters)
                SetParameter(param.name, param.freedom, param.initialValue, param.min, param.max, param.standardDeviation);
            SetParameter("TransitMidPoint", freedom, transitMidPoint, 0.99 * transitMidPoint, 1.01 * transitMidPoint, 0.1);
        }
        #endregion

        #region Properties
        /// <summary>
        /// XmlSerializer writes only the nine parameter properties; every derived value and series
        /// below carries XmlIgnore.
        /// </summary>
        [XmlElement("Period")]
        public double Period
        {
            get { return period; }
            set
            {
                // Setters raise PropertyChanged only when the value differs; because NaN != NaN is
                // true, assigning NaN over NaN still raises it.
                if (period != value)
                {
                    period = value;
                    NotifyPropertyChanged("Period");
                }
            }
        }

        [XmlElement("Inclination")]
        public double Inclination
        {
            get { return inclination; }
            set
            {
                if (inclination != value)
                {
                    inclination = value;
                    NotifyPropertyChanged("Inclination");
                }
            }
        }

        [XmlElement("RSource")]
        public double RSource
        {
            get { return rSource; }
            set
            {
                if (rSource != value)
                {
                    rSource = value;
                    NotifyPropertyChanged("RSource");
                }
            }

        }

        /// <summary>
        /// Orbit size in stellar radii: NaN while rSource is unset and infinite when it is zero.
        /// </summary>
        [XmlIgnore]
        public double ARStar { get { return 1.0 / rSource; } }

        [XmlElement("P")]
        public double P
        {
            get { return p; }
            set
            {
                if (p != value)
                {
                    p = value;
                    NotifyPropertyChanged("P");
                }
            }

        }

        [XmlElement("TransitMidPoint")]
        public double TransitMidPoint
        {
            get { return transitMidPoint; }
            set
            {
                if (transitMidPoint != value)
                {
                    transitMidPoint = value;
                    NotifyPropertyChanged("TransitMidPoint");
                }
            }
        }

        [XmlElement("U1")]
        public double U1
        {
            get { return u1; }
            set
            {
                if (u1 != value)
                {
                    u1 = value;
                    NotifyPropertyChanged("U1");
                }
            }
        }

        [XmlElement("U2")]
        public double U2
        {
            get { return u2; }
            set
            {
                if (u2 != value)
                {
                    u2 = value;
                    NotifyPropertyChanged("U2");
                }
            }
        }

        [XmlElement("Eccentricity")]
        public double Eccentricity
        {
            get { return eccentricity; }
            set
            {
                if (eccentricity != value)
                {
                    eccentricity = value;
                    NotifyPropertyChanged("Eccentricity");
                }
            }
        }

        [XmlElement("LongitudeOfPericentre")]
        public double LongitudeOfPericentre
        {
            get { return longitudeOfPericentre; }
            set
            {
                if (longitudeOfPericentre != value)
                {
                    longitudeOfPericentre = value;
                    NotifyPropertyChanged("LongitudeOfPericentre");
                }
            }
        }

        /// <summary>
        /// transit duration in days
        /// </summary>
        [XmlIgnore]
        public double Duration
        {
            get
            {
                // Twice the time from mid-transit to the moment z equals 1 + P, always computed
                // with the circular formula whatever the eccentricity. With period 3, rSource 0.1,
                // P 0.1 and inclination 90°, the half-duration is about 0.0526 and the duration
                // about 0.105, in the period's time unit.
                return 2.0 * z2dt_circular(1.0 + P);
            }
        }

        [XmlIgnore]
        public double StartTime
        {
            get
            {
                // For an eccentric orbit the margin becomes three circular half-durations on each
                // side instead of one; EndTime uses the same rule.
                double halfDuration = z2dt_circular(1.0 + P);
                if (this.eccentricity > 0.0)
                    halfDuration *= 3.0;
                return this.TransitMidPoint - halfDuration;
            }
        }

        [XmlIgnore]
        public double EndTime
        {
            get
            {
                double halfDuration = z2dt_circular(1.0 + P);
                if (this.eccentricity > 0.0)
                    halfDuration *= 3.0;
                return this.TransitMidPoint + halfDuration;
            }
        }

        [XmlIgnore]
        public XYSeries XYSeries { get { return series; } }

        [XmlIgnore]
        public XYSeries Residuals { get { return residuals; } }

        [XmlIgnore]
        public XYSeries LimbDarkenedCurve { get { return limbDarkenedCurve; } }

        [XmlIgnore]
        public double WeightedSumOfResiduals
        {
            get
            {
                // Sum of squared residuals with each residual scaled by 10 000, so a residual of
                // 0.0005 adds 25. With no residuals it returns Double.MaxValue, which loses
                // against any computed fit when minimising.
                if (this.residuals == null || this.residuals.Points == null || residuals.Points.Count == 0)
                    return Double.MaxValue;
                else
                {
                    double chi = 0.0;
                    foreach (XYPoint p in this.Residuals.Points)
                        chi += Math.Pow(p.Y * 10000, 2);
                    return chi;
                }
            }
        }

        [XmlIgnore]
        public List<PlanetParameter> FixedParameters { get { return fixedParameters; } }

        [XmlIgnore]
        public List<PlanetParameter> GlobalParameters { get { return globalParameters; } }

        [XmlIgnore]
        public List<PlanetParameter> PerTransitParameters { get { return perTransitParameters; } }

        [XmlIgnore]
        public EvaluateY ModelFunction
        {
            get
            {
                // With either coefficient NaN the limb-darkened formula would yield NaN, so the
                // uniform-disk model is returned instead.
                if (Double.IsNaN(u1) || Double.IsNaN(u2))
                    return UniformFlux;
                else
                    return LimbDarkenedFlux;
            }
        }

        [XmlIgnore]
        public bool Valid
        {
            get
            {
                // Rejects a NaN among the eight orbital and limb-darkening values, a zero radius
                // ratio, eccentricity outside [0, 1) and a longitude outside [0, 360].
                // TransitMidPoint is not part of this test, and a negative P passes it.
                if (Double.IsNaN(this.Period) ||
                    Double.IsNaN(this.Inclination) ||
                    Double.IsNaN(this.RSource))
                    return false;
                else if (Double.IsNaN(this.P) ||
                    Double.IsNaN(this.U1) ||
                    Double.IsNaN(this.U2))
                    return false;
                else if (Double.IsNaN(this.Eccentricity) ||
                    Double.IsNaN(this.LongitudeOfPericentre))
                    return false;
                else if (P == 0.0)
                    return false;
                else if (Eccentricity < 0.0 || Eccentricity >= 1.0)
                    return false;
                else if (LongitudeOfPericentre < 0 || LongitudeOfPericentre > 360.0)
                    return false;
                else
                    return true;
            }
        }

        [XmlIgnore]
        public bool SeriesValid
        {
            get
            {
                // True only when SetSampleToFit or SetSampleToBin left a non-empty series and
                // Valid also holds.
                if (this.series == null || this.series.Points == null || series.Points.Count == 0)
                    return false;
                else
                    return Valid;
            }
        }
        #endregion

        #region Methods
        private void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #region Fitting
        /// <summary>
        /// Removes only the first entry with the given name; an absent name leaves the list
        /// unchanged.
        /// </summary>
        private void RemoveParameter(String name, List<PlanetParameter> paramList)
        {
            PlanetParameter param = null;
            foreach (PlanetParameter parameter in paramList)
            {
                if (parameter.Name == name)
                {
                    param = parameter;
                    break;
                }
            }
            if (param != null)
                paramList.Remove(param);
        }

        /// <summary>
        /// Wraps the descriptor in a PlanetParameter bound to this instance, appends it, and then
        /// calls SetValue with initialValue.
        /// </summary>
        private void AddParameter(PropertyDescriptor property, List<PlanetParameter> paramList, double initialValue, double min, double max, double standardDeviation)
        {
            PlanetParameter param = new PlanetParameter(this, property, initialValue, min, max, standardDeviation);
            paramList.Add(param);
            param.SetValue(initialValue);
        }

        /// <summary>
        /// Appends an existing parameter object unchanged; ConfigureParameter uses this to move a
        /// parameter between lists.
        /// </summary>
        private void AddParameter(PlanetParameter param, List<PlanetParameter> paramList)
        {
            paramList.Add(param);
        }

        /// <summary>
        /// Looks the property up by exact, case-sensitive name and wraps it with NaN bounds and
        /// spread; unlike the descriptor overload, it does not call SetValue.
        /// </summary>
        private void AddParameter(String propertyname, double initialValue, List<PlanetParameter> paramList)
        {
            PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(this);
            PropertyDescriptor propertyDescriptor = coll.Find(propertyname, false);
            PlanetParameter param = new PlanetParameter(this, propertyDescriptor, initialValue, Double.NaN, Double.NaN, Double.NaN);
            paramList.Add(param);
        }

        /// <summary>
        /// The copy is built against this instance from the source parameter and then given the
        /// source's current Value through SetValue.
        /// </summary>
        private void CopyParameter(PlanetParameter param, List<PlanetParameter> paramList)
        {
            PlanetParameter newParam = new PlanetParameter(this, param);
            paramList.Add(newParam);
            newParam.SetValue(param.Value);
        }

        /// <summary>
        /// Searches fixed, then global, then per-transit, and returns the first match by name or
        /// null.
        /// </summary>
        private PlanetParameter FindParameter(String name)
        {
            foreach (PlanetParameter param in FixedParameters)
                if (param.Name == name)
                    return param;
            foreach (PlanetParameter param in GlobalParameters)
                if (param.Name == name)
                    return param;
            foreach (PlanetParameter param in PerTransitParameters)
                if (param.Name == name)
                    return param;
            return null;
        }

        /// <summary>
        /// Moves an existing parameter to the list for freedom and updates its range in place, so
        /// the same PlanetParameter object and its value are kept. An unknown name makes
        /// FindParameter return null, and the next line throws. The standard deviation argument is
        /// stored into Variance as given.
        /// </summary>
        public void ConfigureParameter(String name, ParameterFreedom freedom, double min, double max, double standardDeviation)
        {
            PlanetParameter param = FindParameter(name);
            param.MinimumValue = min;
            param.MaximumValue = max;
            param.Variance = standardDeviation;
            // Removing the name from all three lists before adding keeps it in one list only; a
            // freedom value outside the three cases below leaves the parameter in none.
            RemoveParameter(name, perTransitParameters);
            RemoveParameter(name, GlobalParameters);
            RemoveParameter(name, FixedParameters);
            switch (freedom)
            {
                case ParameterFreedom.None:
                    AddParameter(param, fixedParameters);
                    break;

                case ParameterFreedom.Global:
                    AddParameter(param, globalParameters);
                    break;

                case ParameterFreedom.PerTransit:
                    AddParameter(param, perTransitParameters);
                    break;
            }
            param.GetValue();
        }

        /// <summary>
        /// Replaces any parameter of that name with a new one built from the property descriptor
        /// and the given value, bounds and spread. PropertyDescriptorCollection.Find returns null
        /// for an unknown name, and parameter.Name then throws.
        /// </summary>
        private void SetParameter(String name, ParameterFreedom freedom, double initialValue, double min, double max, double standardDeviation)
        {
            PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(this);
            PropertyDescriptor parameter = coll.Find(name, false);
            RemoveParameter(parameter.Name, perTransitParameters);
            RemoveParameter(parameter.Name, GlobalParameters);
            RemoveParameter(parameter.Name, FixedParameters);
            switch (freedom)
            {
                case ParameterFreedom.None:
                    AddParameter(parameter, fixedParameters, initialValue, min, max, standardDeviation);
                    break;

                case ParameterFreedom.Global:
                    AddParameter(parameter, globalParameters, initialValue, min, max, standardDeviation);
                    break;

                case ParameterFreedom.PerTransit:
                    AddParameter(parameter, perTransitParameters, initialValue, min, max, standardDeviation);
                    break;
            }
        }
        #endregion

        #region Fitting Transit Light Curve
        /// <summary>
        /// Polynomial approximation in m1 = 1 − k² of the form 1 + m1·A(m1) + m1·B(m1)·ln(1/m1). At
        /// k = 0 the log term is 0 and the result is 1 + a1 + a2 + a3 + a4 ≈ 1.5708; as k nears 1
        /// it tends to 1. At k = 1 exactly, 0·Infinity gives NaN, and |k| &gt; 1 takes the log of a
        /// negative number, which is also NaN.
        /// </summary>
        private double hastingsEllipticalIntegral_First(double k)
        {
            double m1 = 1.0 - k * k;
            double lm1 = Math.Log(1.0 / m1);

            double a1 = 0.44325141463;
            double a2 = 0.0626060122;
            double a3 = 0.04757383546;
            double a4 = 0.01736506451;
            double b1 = 0.2499836831;
            double b2 = 0.09200180037;
            double b3 = 0.04069697526;
            double b4 = 0.00526449639;

            double ee1 = 1.0 + m1 * (a1 + m1 * (a2 + m1 * (a3 + m1 * a4)));
            double ee2 = m1 * (b1 + m1 * (b2 + m1 * (b3 + m1 * b4))) * lm1;
            return ee1 + ee2;
        }

        /// <summary>
        /// Approximation of the form a0 + m1·A(m1) − (b0 + m1·B(m1))·ln m1. At k = 0 it also gives
        /// ≈ 1.5708, but it grows without bound as k nears 1 because −0.5·ln m1 dominates. k = 1
        /// returns positive infinity, and |k| &gt; 1 returns NaN.
        /// </summary>
        private double hastingsEllipticalIntegral_Second(double k)
        {
            double m1 = 1.0 - k * k;
            double lm1 = Math.Log(m1);

            double a0 = 1.38629436112;
            double a1 = 0.09666344259;
            double a2 = 0.03590092383;
            double a3 = 0.03742563713;
            double a4 = 0.01451196212;
            double b0 = 0.5;
            double b1 = 0.12498593597;
            double b2 = 0.06880248576;
            double b3 = 0.03328355346;
            double b4 = 0.00441787012;

            double ee1 = a0 + m1 * (a1 + m1 * (a2 + m1 * (a3 + m1 * a4)));
            double ee2 = (b0 + m1 * (b1 + m1 * (b2 + m1 * (b3 + m1 * b4)))) * lm1;
            return ee1 - ee2;
        }

        /// <summary>
        /// Returns both approximations for one modulus.
        /// </summary>
        private void hastingsEllipticalIntegral(double k, out double first, out double second)
        {
            first = hastingsEllipticalIntegral_First(k);
            second = hastingsEllipticalIntegral_Second(k);
        }

        /// <summary>
        /// Iterative evaluation for characteristic n and modulus k: kc starts at sqrt(1 − k²), and
        /// the loop refines c, d, p, m0 and kc until kc/g is within 1e-8 of 1. It then returns
        /// π/2·(c·m0 + d)/(m0·(m0 + p)). An n below −1 makes p negative, which is written to the
        /// console and thrown as an Exception.
        /// </summary>
        private double bulirschEllipticalIntegral(double n, double k)
        {
            double kc = Math.Sqrt(1.0 - Math.Pow(k, 2.0));
            double p = n + 1.0;
            if (p < 0.0)
            {
                System.Console.WriteLine("Bulirsch: 'p' < 0; p = " + p.ToString());
                throw new Exception("Bulirsch: 'p' < 0; p = " + p.ToString());
            }

            p = Math.Sqrt(p);
            double m0 = 1.0;
            double c = 1.0;
            double d = 1.0 / p;
            double e = kc;
            while (true)
            {
                double f = c;
                double g = e / p;
                c = d / p + c;
                d = 2.0 * (f * g + d);
                p = g + p;
                g = m0;
                m0 = kc + m0;
                // g holds the previous m0 here, so the test compares the current kc with it;
                // otherwise kc becomes 2·sqrt(e) and e is rescaled by the new m0.
                if (Math.Abs(1.0 - kc / g) > 1e-8)
                {
                    kc = 2.0 * Math.Sqrt(e);
                    e = kc * m0;
                }
                else
                {
                    return (Math.PI / 2.0) * (c * m0 + d) / (m0 * (m0 + p));
                }
            }
        }

        /// <summary>
        /// Region test for the series in appellHypergeometricFunction: |x| must be below 0.99.
        /// </summary>
        private bool appelOk(double x)
        {
            return (Math.Abs(x) < 0.99);
        }

        /// <summary>
        /// Two-variable series summed over powers of z1, with the z2 part of each term evaluated by
        /// GaussHypergeometric.hyp2f1. The arguments are first ordered so that |z1| ≤ |z2|, and b1
        /// and b2 are swapped together with them.
        /// </summary>
        private double appellHypergeometricFunction(double a, double b1, double b2, double c, double z1, double z2)
        {
            if (Math.Abs(z1) > Math.Abs(z2))
            {
                double ztemp = z1;
                double btemp = b1;
                z1 = z2;
                z2 = ztemp;
                b1 = b2;
                b2 = btemp;
            }

            if (!appelOk(z1))
            {
                // When |z1| ≥ 0.99, the arguments are transformed to z1new = (z1 − z2)/(z1 − 1)
                // with prefactors (1 − z1)^(−b1)·(1 − z2)^(c − a − b2). The recursive call then
                // sums directly, because after its swap the smaller variable is at most |z1new| <
                // 0.99. A z1new outside that region throws instead.
                double z1new = (z1 - z2) / (z1 - 1);
                if (!appelOk(z1new))
                {
                    throw new Exception("Analytic continuation not implemented");
                }
                double res1 = Math.Pow((1 - z1), -b1);
                double res2 = Math.Pow((1 - z2), c - a - b2);
                double res3 = appellHypergeometricFunction(c - a, b1, c - b1 - b2, c, z1new, z2);
                return res1 * res2 * res3;
            }

            // Term i is prod·hyp2f1(a, b2, c, z2): prod gains a factor a·b1·z1/(c·i), and then a,
            // b1 and c each rise by one. The loop ends only when a term is below errorTolerance
            // while the hyp2f1 factor exceeds 1e-13, so a hyp2f1 value of near zero does not stop
            // the sum.
            double F1 = 0;
            double prod = 1;
            int i = 0;
            while (true)
            {
                double Foft = TransitAnalysis.GaussHypergeometric.hyp2f1(a, b2, c, z2);
                double incr = prod * Foft;
                if (Math.Abs(incr) < errorTolerance && Math.Abs(Foft) > 1e-13)
                    break;
                F1 = F1 + incr;
                i = i + 1;
                prod = prod * a * b1 * z1 / c / i;
                c = c + 1;
                a = a + 1;
                b1 = b1 + 1;
            }
            return F1;
        }

        private double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        private double Hours(double days)
        {
            return days * 24.0;
        }

        /// <summary>
        /// Maps an absolute time t to the projected centre separation z in stellar radii. A zero
        /// eccentricity uses the circular formula; any other value goes through Kepler's equation
        /// via OrbitalElements.
        /// </summary>
        private double t2z(double t)
        {
            if (eccentricity == 0.0)
                return t2z_circular(t);
            else
            {
                // compute the true anomaly at the time of observation, t
                double longitudeOfPericentreRadians = DegreesToRadians(this.longitudeOfPericentre);
                // True anomaly at mid-transit is taken as 90° minus the longitude of pericentre.
                // With ω = 90° it is 0, so the eccentric anomaly and the mean-anomaly offset are
                // also 0, and pericentre passage falls at transitMidPoint.
                double longitudeOfPericentreAsAlongReferencePlane = DegreesToRadians(90.0) - longitudeOfPericentreRadians;
                // Eccentric anomaly from true anomaly through tan(E/2) = sqrt((1 − e)/(1 +
                // e))·tan(f/2), written with Atan2 so the quadrant follows the half-angle's sine
                // and cosine.
                double eccentricAnomalyZeroTrueAnomaly =
                    2.0 * Math.Atan2(
                        Math.Sqrt((1.0 - eccentricity) / (1.0 + eccentricity)) * Math.Sin(longitudeOfPericentreAsAlongReferencePlane / 2.0),
                        Math.Cos(longitudeOfPericentreAsAlongReferencePlane / 2.0)
                    );

                // compute mean angular velocity
                double meanAngularVelocity = 2.0 * Math.PI / period;

                // compute time of pericentre passing, using zero true anomaly
                double timeOfPericentre = transitMidPoint - (eccentricAnomalyZeroTrueAnomaly - eccentricity * Math.Sin(eccentricAnomalyZeroTrueAnomaly)) / meanAngularVelocity;

                // C# % keeps the sign of the dividend, so times before timeOfPericentre give a
                // mean anomaly in (−2π, 0].
                double meanAnomalyAtTime = 2.0 * Math.PI * (t - timeOfPericentre) / period % (2 * Math.PI);

                // compute new eccentric anomaly at time of observation              
                double eccentricAnomalyAtTime = OrbitalElements.EccentricAnomaly(eccentricity, meanAnomalyAtTime);

                // convert to true anomaly
                double trueAnomalyAtTime = OrbitalElements.TrueAnomaly(eccentricity, eccentricAnomalyAtTime);

                // compute distance from focus
                double radiusAtTime = (1.0 - eccentricity * eccentricity) / (1.0 + eccentricity * Math.Cos(trueAnomalyAtTime));

                // compute projected distance
                double projectedRadiusAtTime = radiusAtTime * Math.Sqrt(1.0 - Math.Pow(Math.Sin(DegreesToRadians(inclination)) * Math.Sin(longitudeOfPericentreRadians + trueAnomalyAtTime), 2.0));

                // The radius is in semi-major-axis units, so dividing by rSource converts it to
                // stellar radii. The projection factor sqrt(1 − (sin i·sin(ω + f))²) is equally
                // small at both conjunctions, so callers keep times inside windows around
                // transitMidPoint.
                return projectedRadiusAtTime / rSource;
            }
        }

        /// <summary>
        /// z = a·sqrt(sin²(nΔt) + cos²i·cos²(nΔt)), with a = 1/rSource, n = 2π/period and Δt = t −
        /// transitMidPoint. For period 3, rSource 0.1 and i = 90°, z = 10·|sin(nΔt)|: 0 at
        /// mid-transit and about 1.045 at Δt = 0.05. Half a period later z returns to its
        /// mid-transit value.
        /// </summary>
        private double t2z_circular(double t)
        {
            double n = 2.0 * Math.PI / period;
            double a_orbit = 1.0 / rSource;
            return a_orbit * Math.Sqrt(
                Math.Pow(Math.Sin(n * (t - transitMidPoint)), 2) +
                Math.Pow(Math.Cos(DegreesToRadians(inclination)) * Math.Cos(n * (t - transitMidPoint)), 2)
            );
        }

        private double z2dt(double z)
        {
            if (eccentricity == 0.0)
                return z2dt_circular(z);
            else
            {
                double longitudeOfPericentreRadians = DegreesToRadians(this.longitudeOfPericentre);
                double longitudeOfPericentreAsAlongReferencePlane = DegreesToRadians(90.0) - longitudeOfPericentreRadians;
                double eccentricAnomalyZeroTrueAnomaly =
                    2.0 * Math.Atan2(
                        Math.Sqrt((1.0 - eccentricity) / (1.0 + eccentricity)) * Math.Sin(longitudeOfPericentreAsAlongReferencePlane / 2.0),
                        Math.Cos(longitudeOfPericentreAsAlongReferencePlane / 2.0)
                    );

                // compute mean angular velocity
                double meanAngularVelocity = 2.0 * Math.PI / period;

                // compute time of pericentre passing, using zero true anomaly
                double timeOfPericentre = transitMidPoint - (eccentricAnomalyZeroTrueAnomaly - eccentricity * Math.Sin(eccentricAnomalyZeroTrueAnomaly)) / meanAngularVelocity;

                double radiiAtMiddleTransit = z * rSource;

                return Double.NaN;
            }
        }

        /// <summary>
        /// Solves t2z_circular for the offset: cos²(nΔt) = (1 − (z/a)²)/sin²i, here written as
        /// dt0sq/dtsq with both signs flipped, and the Acos result is scaled by period/2π. With
        /// period 3, rSource 0.1, i = 90° and z = 1.1, the ratio is 0.9879, Acos(0.99393) ≈ 0.1102,
        /// and the offset is ≈ 0.0526. When z &lt; a·cos i the ratio exceeds 1 and Math.Acos
        /// returns NaN.
        /// </summary>
        private double z2dt_circular(double z)
        {
            double a_orbit = 1.0 / rSource;
            double dt0sq = Math.Pow(z / a_orbit, 2) - 1.0;
            double dtsq = Math.Pow(Math.Cos(inclination / 180.0 * Math.PI), 2) - 1.0;
            return (period / (2.0 * Math.PI)) * Math.Acos(Math.Sqrt(dt0sq / dtsq));
        }

        /// <summary>
        /// Returns normalised flux, 1 minus the blocked fraction, for one separation.
        /// </summary>
        private double uniformTransitCurve(double z, double p)
        {
            return uniformTransitCurve(z, p, false);
        }

        /// <summary>
        /// Fraction I_s of a unit-radius stellar disk covered by a disk of radius |p0| at centre
        /// distance |z0|. The cases are no overlap (0), partial overlap, planet wholly inside (p²)
        /// and star wholly covered (1). For example, z = 0.5 and p = 0.1 falls under z ≤ 1 − p,
        /// giving I_s = 0.01 and flux 0.99.
        /// </summary>
        private double uniformTransitCurve(double z0, double p0, bool complement)
        {
            double absz0 = Math.Abs(z0);
            double I_s = 0.0;
            double absp0 = Math.Abs(p0);
            // A negative radius ratio negates the blocked fraction, so the returned flux rises
            // above 1 instead of dropping.
            bool negative_x = p0 < 0.0;
            double p_2 = absp0 * absp0;

            if (1.0 + absp0 <= absz0)
                I_s = 0;
            else if (Math.Abs(1.0 - absp0) < absz0 && absz0 <= 1.0 + absp0)
            {
                double z_2 = absz0 * absz0;
                // Partial overlap: k1 and k2 are law-of-cosines angles at the planet and star
                // centres, and k3 is the triangle term. For z = 1.0 and p = 0.1: k1 = acos(0.05) ≈
                // 1.5208, k2 = acos(0.995) ≈ 0.10004 and k3 ≈ 0.09987, giving I_s ≈ 0.00489, about
                // half of the full 0.01.
                double k1 = Math.Acos((p_2 + z_2 - 1.0) / (2.0 * absp0 * absz0));
                double k2 = Math.Acos((1.0 - p_2 + z_2) / (2.0 * absz0));
                double k3 = 0.5 * Math.Sqrt(4.0 * z_2 - Math.Pow(1.0 + z_2 - p_2, 2));

                I_s = (1.0 / Math.PI) * (p_2 * k1 + k2 - k3);
            }
            else if (absz0 <= 1.0 - absp0)
                I_s = p_2;
            else if (absz0 <= absp0 - 1.0)
                I_s = 1.0;

            if (negative_x)
                I_s *= -1.0;

            // complement true returns the blocked fraction itself; false returns the flux 1 − I_s.
            if (complement)
                return I_s;
            else
                return 1.0 - I_s;
        }

        private double[] uniformTransitCurve(double[] z, double p)
        {
            return uniformTransitCurve(z, p, false);
        }

        /// <summary>
        /// Applies the same case analysis element by element into a new array; z0 itself is not
        /// modified.
        /// </summary>
        private double[] uniformTransitCurve(double[] z0, double p0, bool complement)
        {
            double[] absz0 = new double[z0.Length];
            double[] I_s = new double[z0.Length];
            double absp0 = Math.Abs(p0);
            bool negative_x = p0 < 0.0;
            double p_2 = absp0 * absp0;

            for (int i = 0; i < z0.Length; i++)
            {
                absz0[i] = Math.Abs(z0[i]);
                I_s[i] = 0.0;

                if (1.0 + absp0 <= absz0[i])
                    I_s[i] = 0;
                else if (Math.Abs(1.0 - absp0) < absz0[i] && absz0[i] <= 1.0 + absp0)
                {
                    double z_2 = absz0[i] * absz0[i];
                    double k1 = Math.Acos((p_2 + z_2 - 1.0) / (2.0 * absp0 * absz0[i]));
                    double k2 = Math.Acos((1.0 - p_2 + z_2) / (2.0 * absz0[i]));
                    double k3 = 0.5 * Math.Sqrt(4.0 * z_2 - Math.Pow(1.0 + z_2 - p_2, 2));

                    I_s[i] = (1.0 / Math.PI) * (p_2 * k1 + k2 - k3);
                }
                else if (absz0[i] <= 1.0 - absp0)
                    I_s[i] = p_2;
                else if (absz0[i] <= absp0 - 1.0)
                    I_s[i] = 1.0;

                if (negative_x)
                    I_s[i] *= -1.0;

                if (!complement)
                    I_s[i] = 1.0 - I_s[i];
            }

            return I_s;
        }

        /// <summary>
        /// Mandel & Agol ApJL 580, L171–L175, 2002         
        /// </summary>
        private double limbDarkenedTransitCurve(double z0, double p0)
        {
            // Quadratic limb-darkened flux at separation z0 for radius ratio |p0|. It combines the
            // uniform blocked fraction with lambdae and eta, which are chosen by the (p, z)
            // region. The coefficients enter as uAlpha = u1 + 2u2 and uBeta = −u2, and the sum is
            // divided by 1 − u1/3 − u2/6 so that an unocculted star has flux 1.
            double p = Math.Abs(p0);
            double z = z0;
            double lambdae = 0.0, eta = 0.0;
            // The blocked fraction here uses the signed p0, so a negative ratio makes it negative
            // even though p below is |p0|.
            double uniformIntensity = 1.0 - uniformTransitCurve(z0, p0);
            double limbDarkenedIntensity;
            double uAlpha = u1 + 2.0 * u2;
            double uBeta = -u2;
            double unitNormalization = 1.0 - u1 / 3.0 - u2 / 6.0;

            double a = Math.Pow(z - p, 2.0);
            double b = Math.Pow(z + p, 2.0);
            double k = 0.5 * Math.Sqrt((1.0 - a) / (z * p));

            double p_2 = p * p;
            double z_2 = z * z;

            // A zero radius ratio returns unobscured flux before any region is tested.
            if (p == 0.0)
                return 1.0;

            // Table 1 cases
            bool eq_eta_star_a = p > 0.0 && z >= 1 + p;
            bool eq_eta_star_b = p > 0.0 && z > 0.5 + Math.Abs(p - 0.5) && z < 1 + p;
            bool eq_eta_1_a = p > 0.0 && p < 0.5 && z > p && z < 1 - p;
            bool eq_eta_1_b = p > 0.0 && p < 0.5 && z == 1 - p;
            bool eq_eta_1_c = p > 0.0 && p < 0.5 && z == p;
            bool eq_eta_1_d = p == 0.5 && z == 0.5;
            bool eq_eta_1_e = p > 0.5 && z == p;
            bool eq_eta_1_f = p > 0.5 && z >= Math.Abs(1.0 - p) && z < p;
            bool eq_eta_1_g = p > 0.0 && p < 1.0 && z > 0.0 && z < 0.5 - Math.Abs(p - 0.5);
            bool eq_eta_1_h = p > 0.0 && p < 1.0 && z == 0.0;
            bool eq_eta_1_i = p > 1.0 && z >= 0.0 && z < p - 1.0;

            // star_a is the no-overlap region, where lambdae and eta stay 0.
            if (eq_eta_star_a)
            {
                lambdae = 0.0;
                eta = 0.0;
            }

            // The single point p = z = 0.5 uses closed-form constants.
            if (eq_eta_1_d)
            {
                lambdae = 1.0 / 3.0 - 4.0 / (9.0 * Math.PI);
                eta = 3.0 / 32.0;
            }

            // The planet disk covers the whole star (z < p − 1), giving lambdae = 1 and eta = 0.5.
            if (eq_eta_1_i)
            {
                lambdae = 1.0;
                eta = 0.5;
            }

            // Two elliptic-integral forms for lambdae: caseLambda1 for a planet crossing the limb
            // (star_b, f) uses modulus sqrt((1 − a)/(b − a)), and caseLambda2 for a planet inside
            // the disk (1_a, 1_g) uses its reciprocal.
            bool caseLambda1 = eq_eta_star_b || eq_eta_1_f;
            bool caseLambda2 = eq_eta_1_a || eq_eta_1_g;
            double q, modulus, ellipticalThird, ellipticalFirst, ellipticalSecond;

            if (caseLambda1)
            {
                q = p_2 - z_2;
                modulus = Math.Sqrt((1.0 - a) / (b - a));
                // The third-kind term takes n = 1/a − 1; a is 0 at z = p, where n would be
                // infinite, and those points fall under the z == p flags instead.
                ellipticalThird = bulirschEllipticalIntegral(1.0 / a - 1.0, modulus);
                ellipticalFirst = hastingsEllipticalIntegral_First(modulus);
                ellipticalSecond = hastingsEllipticalIntegral_Second(modulus);
                lambdae = 1.0 / (9.0 * Math.PI * Math.Sqrt(p * z)) * (((1.0 - b) * (2.0 * b + a - 3.0) - 3.0 * q * (b - 2.0)) * ellipticalSecond + 4.0 * p * z * (z_2 + 7.0 * p_2 - 4.0) * ellipticalFirst - 3.0 * (q / a) * ellipticalThird);
            }

            if (caseLambda2)
            {
                q = p_2 - z_2;
                modulus = Math.Sqrt((b - a) / (1.0 - a));
                ellipticalThird = bulirschEllipticalIntegral(b / a - 1.0, modulus);
                ellipticalFirst = hastingsEllipticalIntegral_First(modulus);
                ellipticalSecond = hastingsEllipticalIntegral_Second(modulus);
                lambdae = 2.0 / (9.0 * Math.PI * Math.Sqrt(1.0 - a)) * ((1.0 - 5.0 * z_2 + p_2 + q * q) * ellipticalSecond + (1.0 - a) * (z_2 + 7.0 * p_2 - 4.0) * ellipticalFirst - 3.0 * (q / a) * ellipticalThird);
            }

            // Planet edge through the stellar centre with p > 0.5 (z = p): closed form with
            // modulus 1/(2p).
            if (eq_eta_1_e)
            {
                ellipticalFirst = hastingsEllipticalIntegral_First(0.5 / p);
                ellipticalSecond = hastingsEllipticalIntegral_Second(0.5 / p);
                lambdae = 1.0 / 3.0 + (16.0 * p * (2.0 * p_2 - 1.0) * ellipticalFirst - (1.0 - 4.0 * p_2) * (3.0 - 8.0 * p_2) * ellipticalSecond / p) / (9.0 * Math.PI);
            }

            // Planet edge through the stellar centre with p < 0.5 (z = p): closed form with
            // modulus 2p.
            if (eq_eta_1_c)
            {
                ellipticalFirst = hastingsEllipticalIntegral_First(2.0 * p);
                ellipticalSecond = hastingsEllipticalIntegral_Second(2.0 * p);
                lambdae = 1.0 / 3.0 + 2.0 / (9.0 * Math.PI) * (4.0 * (2.0 * p_2 - 1.0) * ellipticalFirst + (1.0 - 4.0 * p_2) * ellipticalSecond);
            }

            // Planet touching the limb from inside (z = 1 − p): closed form built from an arccos
            // and a square root, with no elliptic integrals.
            if (eq_eta_1_b)
            {
                double arg1 = 1.0 - 2.0 * p;
                double arg2 = p * (1.0 - p);
                lambdae = 2.0 / 3.0 * (Math.Acos(arg1) / Math.PI - 2.0 / (3.0 * Math.PI) * Math.Sqrt(arg2) * (3.0 + 2.0 * p - 8.0 * p_2) - (p > 0.5 ? 1.0 : 0.0));
            }

            // Planet centred on the star (z = 0, p < 1).
            if (eq_eta_1_h)
            {
                lambdae = -2.0 / 3.0 * Math.Pow((1.0 - p_2), 1.5);
            }

            // eta for regions where the planet crosses the limb reuses the same angles as the
            // uniform partial-overlap case.
            if (eq_eta_star_b || eq_eta_1_e || eq_eta_1_f)
            {
                double kappa1 = Math.Acos((p_2 + z_2 - 1.0) / (2.0 * p * z));
                double kappa2 = Math.Acos((1 - p_2 + z_2) / (2.0 * z));
                eta = 1.0 / (2.0 * Math.PI) * (kappa2 + kappa1 * p_2 * (p_2 + 2.0 * z_2) - 0.25 * (1.0 + 5.0 * p_2 + z_2) * Math.Sqrt((1.0 - a) * (b - 1.0)));
            }

            // eta for a planet wholly inside the disk is 0.5·p²·(p² + 2z²).
            if (eq_eta_1_a || eq_eta_1_b || eq_eta_1_c || eq_eta_1_g || eq_eta_1_h)
            {
                eta = 0.5 * p_2 * (p_2 + 2.0 * z_2);
            }

            // Equation 28
            limbDarkenedIntensity = 1.0 - ((1.0 - uAlpha) * uniformIntensity + uAlpha * (lambdae + 2.0 / 3.0 * (p > z ? 1.0 : 0.0)) - uBeta * eta) / unitNormalization;
            // The 2/3 step applies when p > z, that is, when the planet disk covers the stellar
            // centre. With u1 = u2 = 0, uAlpha and uBeta vanish and the normalisation is 1, so the
            // result reduces to 1 − uniformIntensity; for example, z = 0 and p = 0.1 give 0.99.
            return limbDarkenedIntensity;
        }

        /// <summary>
        /// Evaluates the scalar form element by element into a new array of the same length.
        /// </summary>
        private double[] limbDarkenedTransitCurve(double[] z0, double p0)
        {
            int n = z0.Length;
            double[] y = new double[n];
            for (int i = 0; i < n; i++)
            {
                y[i] = limbDarkenedTransitCurve(z0[i], p0);
            }
            return y;
        }

        /// <summary>
        /// Returns 20 (amplitude, chi-squared) pairs. Each pass rebuilds a uniform model for radius
        /// ratio sqrt(depth) and weights squared differences from data: points where the scaled
        /// model is exactly 0 get weight 1, and the rest get the spread of the data at those
        /// points. data must have at least as many entries as z.
        /// </summary>
        private Tuple<double, double>[] depthChiSquared(double[] z, double depth, double[] data)
        {
            int depth_n = 20;
            double[] baselineAmplitude = new double[depth_n];
            double[] chiSquared = new double[depth_n];
            Tuple<double, double>[] chiSq = new Tuple<double, double>[depth_n];

            // test a range of depths
            for (int i = 0; i < depth_n; i++)
            {
                baselineAmplitude[i] = -0.09000000000000001;
                chiSquared[i] = 0.0;
                double[] transitModel = uniformTransitCurve(z, Math.Sqrt(depth));
                double[] theTransitModel = new double[transitModel.Length];
                double[] baseline = new double[transitModel.Length];
                double[] estimatedSigma = new double[transitModel.Length];
                List<double> baselineValues = new List<double>();

                // calculate k_j from baseline grids
                for (int j = 0; j < transitModel.Length; j++)
                {
                    transitModel[j] = -(transitModel[j] / baselineAmplitude[i]);
                    if (transitModel[j] == 0.0)
                        baselineValues.Add(data[j]);
                }

                // estimate sigma_j
                double sigma_j = MathNet.Numerics.Statistics.Statistics.StandardDeviation(baselineValues);
                for (int j = 0; j < transitModel.Length; j++)
                {
                    if (transitModel[j] == 0.0)
                        estimatedSigma[j] = 1.0;
                    else
                        estimatedSigma[j] = sigma_j;
                }

                // calculate outer most baseline
                double outerBaseline = 0.0;
                for (int j = 0; j < transitModel.Length; j++)
                {
                    baseline[j] = outerBaseline;
                }

                // calculate data baseline
                for (int j = 0; j < transitModel.Length; j++)
                {
                    theTransitModel[j] = baseline[j] + transitModel[j] * baselineAmplitude[i];
                }

                // calculate chi squared
                for (int j = 0; j < transitModel.Length; j++)
                {
                    chiSquared[i] += estimatedSigma[j] * Math.Pow(theTransitModel[j] - data[j], 2.0);
                }

                chiSq[i] = new Tuple<double, double>(baselineAmplitude[i], chiSquared[i]);
            }
            return chiSq;
        }

        /// <summary>
        /// Lays out empty bins for SetSampleToBin. With n = 1 + floor(half-duration / binWidth), a
        /// half-duration of 0.0526 gives 0.0526/0.0102168 ≈ 5.15, so n = 6. Centres then run from
        /// −12 binWidths (≈ −0.1226) upward in binWidth steps, about 24 bins.
        /// </summary>
        private void CreateBins()
        {
            double durationOfTransit = z2dt_circular(1.0 + P);
            int numberOfBins = 1 + (Int32)Math.Floor(durationOfTransit / binWidth);
            binnedSample = new XYSeries();
            samplesPerBin = new List<int>();

            // Centres are stored as offsets from the mid-point. Because n·binWidth exceeds the
            // half-duration, the grid reaches past the ±2 half-duration window that
            // AddTransitToBin accepts.
            for (double theTime = transitMidPoint - 2.0 * (numberOfBins * binWidth); theTime < transitMidPoint + 2.0 * (numberOfBins * binWidth); theTime += binWidth)
            {
                binnedSample.Points.Add(new XYPoint(theTime - transitMidPoint, 0.0));
                samplesPerBin.Add(0);
            }
        }

        /// <summary>
        /// Linear scan with inclusive edges, so a time exactly on a shared edge goes to the earlier
        /// bin; returns −1 when no bin contains the time.
        /// </summary>
        private int FindBin(double time)
        {
            int bin = 0;

            foreach (XYPoint p in binnedSample.Points)
            {
                if (time >= p.X - 0.5 * binWidth && time <= p.X + 0.5 * binWidth)
                    return bin;
                bin = bin + 1;
            }

            return -1;
        }

        /// <summary>
        /// Folds one transit: each point within ±2 half-durations of midPoint is shifted to its
        /// offset from midPoint and binned, its Y is summed into that bin, and the bin's count
        /// grows by one. Points landing in no bin are skipped.
        /// </summary>
        private void AddTransitToBin(double midPoint, IList<XYPoint> points)
        {
            double durationOfTransit = z2dt_circular(1.0 + P);

            foreach (XYPoint p in points)
            {
                if (p.X >= midPoint - 2.0 * durationOfTransit && p.X <= midPoint + 2.0 * durationOfTransit)
                {
                    int bin = this.FindBin(p.X - midPoint);
                    if (bin >= 0)
                    {
                        binnedSample.Points[bin].Y += p.Y;
                        samplesPerBin[bin] = samplesPerBin[bin] + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Turns sums into means and keeps, in grid order, only bins that received samples; the
        /// kept XYPoint objects are the same ones, changed in place. It relies on binnedSample and
        /// samplesPerBin still being aligned index for index, as CreateBins leaves them.
        /// </summary>
        public void AverageBins()
        {
            List<XYPoint> bins = new List<XYPoint>();
            int i = 0;
            foreach (XYPoint point in binnedSample.Points)
            {
                if (samplesPerBin[i] > 0)
                {
                    point.Y /= samplesPerBin[i];
                    bins.Add(point);
                }
                ++i;
            }
            binnedSample.Points = bins;
        }

        /// <summary>
        /// Folds several transits onto one offset grid, averages each bin, fills sample, series and
        /// residuals from the bins, and draws the model curve. It returns false, with series and
        /// residuals set to null, if no point was binned.
        /// </summary>
        public bool SetSampleToBin(IList<XYPoint> points, Int32 numberOfTransits)
        {
            double durationOfTransit = z2dt_circular(1.0 + P);
            // numberOfTransits / 2 is integer division: 5 gives 2 and folds transits from T0 − 2P
            // to T0 + 2P, 4 also gives 2, and 1 gives only T0.
            double startTime = this.transitMidPoint - this.period * (numberOfTransits / 2);
            double endTime = this.transitMidPoint + this.period * (numberOfTransits / 2);
            double time = startTime;

            this.CreateBins();

            this.sample = new XYSeries(Color.Black, MarkerStyle.Circle, 5, true);
            this.series = new XYSeries(Color.Black, MarkerStyle.Circle, 5, true);
            this.residuals = new XYSeries(Color.Black, MarkerStyle.Circle, 5, true);
            this.limbDarkenedCurve = new XYSeries(Color.Blue, MarkerStyle.Circle, 1, true);
            this.limbDarkenedCurve.XYSeriesType = XYSeriesType.LineWithoutPoints;

            while (time <= endTime)
            {
                this.AddTransitToBin(time, points);
                time += this.period;
            }

            this.AverageBins();
            // sample now shares the averaged bin list, whose X values are still offsets from
            // transitMidPoint.
            this.sample.Points = this.binnedSample.Points;

            double z, modeledFlux;
            foreach (XYPoint point in this.sample.Points)
            {
                z = this.t2z(point.X);
                modeledFlux = this.limbDarkenedTransitCurve(z, this.p);
                // Each sample point's X is moved to absolute time here. The series and residual
                // values added in this loop are then rewritten by RecomputeResiduals, which reads
                // the shifted X.
                point.X = point.X + this.transitMidPoint;
                this.series.Points.Add(new XYPoint(this.Hours(point.X), point.Y));
                this.residuals.Points.Add(new XYPoint(this.Hours(point.X), modeledFlux - point.Y));
            }

            // The binning scratch is released, but sample keeps its own reference to the averaged
            // point list.
            binnedSample = null;
            samplesPerBin = null;

            // Runs after the X shift, so series ends in hours from mid-transit and residuals use
            // model flux at absolute times.
            this.RecomputeResiduals();

            // The model curve covers ±2 half-durations in 300 steps, with X in hours from
            // mid-transit. A half-duration of 0.0526 gives a window of ±0.105 and a step of ≈
            // 0.0007; floating-point accumulation may add one more point.
            time = this.transitMidPoint - 2.0 * durationOfTransit;
            double deltaTime = 4.0 * durationOfTransit / 300.0;
            while (time < this.transitMidPoint + 2.0 * durationOfTransit)
            {
                z = this.t2z(time);
                modeledFlux = this.limbDarkenedTransitCurve(z, this.p);
                this.limbDarkenedCurve.Points.Add(new XYPoint(Hours(time - this.transitMidPoint), modeledFlux));
                time += deltaTime;
            }

            // An empty result sets series and residuals to null, so SeriesValid returns false and
            // WeightedSumOfResiduals returns MaxValue; sample and limbDarkenedCurve are kept.
            if (this.series.Points.Count > 0)
                return true;
            else
            {
                this.series = null;
                this.residuals = null;
                return false;
            }
        }

        /// <summary>
        /// Multiplies a/R* (1/RSource) by the star's Radius and by Constants.RadiusSol /
        /// Constants.AstronomicalUnit.
        /// </summary>
        public double GetSemiMajorAxis(StellarProposal star)
        {
            double aRStar = 1.0 / this.RSource;
            return aRStar * star.Radius * Constants.RadiusSol / Constants.AstronomicalUnit;
        }

        /// <summary>
        /// Repeats the eccentric arithmetic of t2z, so the two must change together. With ω = 90°,
        /// f = 0 and E = 0, so the result equals transitMidPoint. For non-positive eccentricity it
        /// returns transitMidPoint plus a quarter period.
        /// </summary>
        public double TimeOfPericentre()
        {
            if (this.eccentricity > 0.0)
            {
                double longitudeOfPericentreAsAlongReferencePlane = DegreesToRadians(90.0) - DegreesToRadians(this.longitudeOfPericentre);
                double eccentricAnomalyZeroTrueAnomaly =
                    2.0 * Math.Atan2(
                        Math.Sqrt((1.0 - eccentricity) / (1.0 + eccentricity)) * Math.Sin(longitudeOfPericentreAsAlongReferencePlane / 2.0),
                        Math.Cos(longitudeOfPericentreAsAlongReferencePlane / 2.0)
                    );

                // compute mean angular velocity
                double meanAngularVelocity = 2.0 * Math.PI / period;

                // compute time of pericentre passing, using zero true anomaly
                return transitMidPoint - (eccentricAnomalyZeroTrueAnomaly - eccentricity * Math.Sin(eccentricAnomalyZeroTrueAnomaly)) / meanAngularVelocity;
            }
            else
                return this.transitMidPoint + this.period / 4.0;
        }

        /// <summary>
        /// Refreshes series X and both residual coordinates after parameters change, reading
        /// absolute times from sample by index. sample, series and residuals must have equal
        /// counts, as SetSampleToFit and SetSampleToBin leave them. Observed Y in series is not
        /// changed, and each residual is model minus observed.
        /// </summary>
        public void RecomputeResiduals()
        {
            if (this.series == null || this.series.Points == null)
                return;
            else
            {
                int index = 0;
                double z, modelY;
                foreach (XYPoint point in this.series.Points)
                {
                    z = this.t2z(sample.Points[index].X);
                    modelY = this.limbDarkenedTransitCurve(z, this.p);
                    point.X = Hours(sample.Points[index].X - this.transitMidPoint);
                    this.residuals.Points[index].X = point.X;
                    this.residuals.Points[index].Y = modelY - point.Y;
                    ++index;
                }
            }
        }

        /// <summary>
        /// Replaces limbDarkenedCurve with a new object, so a reference taken earlier from
        /// LimbDarkenedCurve keeps the old curve. It uses the circular half-duration only, without
        /// the doubling that SetSampleToFit applies above eccentricity 0.1.
        /// </summary>
        public void RecomputeLimbDarkenedCurve()
        {
            double durationOfTransit = z2dt_circular(1.0 + P);
            double time = transitMidPoint - 2.0 * durationOfTransit;
            double deltaTime = 4.0 * durationOfTransit / 300.0;
            this.limbDarkenedCurve = new XYSeries(Color.Blue, MarkerStyle.Circle, 1, true);
            this.limbDarkenedCurve.XYSeriesType = XYSeriesType.LineWithoutPoints;
            while (time < transitMidPoint + 2.0 * durationOfTransit)
            {
                double z = t2z(time);
                double modeledFlux = limbDarkenedTransitCurve(z, p);
                limbDarkenedCurve.Points.Add(new XYPoint(Hours(time - this.transitMidPoint), modeledFlux));
                time += deltaTime;
            }

        }

        /// <summary>
        /// Keeps points within ±2 half-durations of transitMidPoint (bounds inclusive), storing
        /// absolute times in sample and hours from mid-transit in series and residuals. With a
        /// half-duration of 0.0526 and transitMidPoint 100, the window is about 99.895 to 100.105.
        /// </summary>
        public bool SetSampleToFit(IList<XYPoint> points)
        {
            double durationOfTransit = z2dt_circular(1.0 + P);
            // Eccentricity above 0.1 doubles the half-duration, widening the window to ±4 circular
            // half-durations.
            if (this.eccentricity > 0.1)
                durationOfTransit *= 2.0;

            this.sample = new XYSeries(Color.Black, MarkerStyle.Circle, 5, true);
            this.series = new XYSeries(Color.Black, MarkerStyle.Circle, 5, true);
            this.residuals = new XYSeries(Color.Black, MarkerStyle.Circle, 5, true);
            this.limbDarkenedCurve = new XYSeries(Color.Blue, MarkerStyle.Circle, 1, true);
            limbDarkenedCurve.XYSeriesType = XYSeriesType.LineWithoutPoints;
            double z, modeledFlux;
            foreach (XYPoint point in points)
            {
                if (point.X >= this.transitMidPoint - 2.0 * durationOfTransit && point.X <= this.transitMidPoint + 2.0 * durationOfTransit)
                {
                    z = t2z(point.X);
                    modeledFlux = limbDarkenedTransitCurve(z, p);
                    this.sample.Points.Add(new XYPoint(point.X, point.Y));
                    this.series.Points.Add(new XYPoint(this.Hours(point.X - this.transitMidPoint), point.Y));
                    this.residuals.Points.Add(new XYPoint(this.Hours(point.X - this.transitMidPoint), modeledFlux - point.Y));
                }
            }

            double time = this.transitMidPoint - 2.0 * durationOfTransit;
            double deltaTime = 4.0 * durationOfTransit / 300.0;
            while (time < this.transitMidPoint + 2.0 * durationOfTransit)
            {
                z = t2z(time);
                modeledFlux = limbDarkenedTransitCurve(z, p);
                this.limbDarkenedCurve.Points.Add(new XYPoint(Hours(time - this.transitMidPoint), modeledFlux));
                time += deltaTime;
            }

            if (this.series.Points.Count > 0)
                return true;
            else
            {
                this.series = null;
                this.residuals = null;
                return false;
            }
        }

        /// <summary>
        /// Model flux at an absolute time; ModelFunction returns this method as its EvaluateY
        /// delegate once both limb-darkening coefficients are set.
        /// </summary>
        public double LimbDarkenedFlux(double t0)
        {
            double z0 = t2z(t0);
            return limbDarkenedTransitCurve(z0, p);
        }

        /// <summary>
        /// Flux at transitMidPoint, where the circular z equals a·cos i.
        /// </summary>
        public double LimbDarkenedMidTransitFlux()
        {
            double z0 = t2z(transitMidPoint);
            return limbDarkenedTransitCurve(z0, p);
        }

        /// <summary>
        /// Uniform-disk counterpart that ModelFunction returns while u1 or u2 is NaN.
        /// </summary>
        public double UniformFlux(double t0)
        {
            double z0 = t2z(t0);
            return uniformTransitCurve(z0, p);
        }

        public double UniformMidTransitFlux()
        {
            double z0 = t2z(transitMidPoint);
            return uniformTransitCurve(z0, p);
        }
        #endregion

        #region Editing
        /// <summary>
        /// The three edit methods forward to every parameter in the fixed, global and per-transit
        /// lists, in that order.
        /// </summary>
        public void StartEdit()
        {
            foreach (PlanetParameter parameter in FixedParameters)
                parameter.StartEdit();
            foreach (PlanetParameter parameter in GlobalParameters)
                parameter.StartEdit();
            foreach (PlanetParameter parameter in PerTransitParameters)
                parameter.StartEdit();
        }

        public void CancelEdit()
        {
            foreach (PlanetParameter parameter in FixedParameters)
                parameter.CancelEdit();
            foreach (PlanetParameter parameter in GlobalParameters)
                parameter.CancelEdit();
            foreach (PlanetParameter parameter in PerTransitParameters)
                parameter.CancelEdit();
        }

        public void CommitEdit()
        {
            foreach (PlanetParameter parameter in FixedParameters)
                parameter.CommitEdit();
            foreach (PlanetParameter parameter in GlobalParameters)
                parameter.CommitEdit();
            foreach (PlanetParameter parameter in PerTransitParameters)
                parameter.CommitEdit();
        }
        #endregion

        #region Find Parameters
        /// <summary>
        /// Searches global, then fixed, then per-transit, unlike FindParameter's fixed-first order;
        /// returns the first match by name or null.
        /// </summary>
        public PlanetParameter GetParameter(String name)
        {
            foreach (PlanetParameter param in GlobalParameters)
                if (param.Name == name)
                    return param;
            foreach (PlanetParameter param in FixedParameters)
                if (param.Name == name)
                    return param;
            foreach (PlanetParameter param in PerTransitParameters)
                if (param.Name == name)
                    return param;
            return null;
        }

        /// <summary>
        /// Each single-list lookup returns null when the name is kept in one of the other lists.
        /// </summary>
        public PlanetParameter GetGlobalParameter(String name)
        {
            foreach (PlanetParameter param in GlobalParameters)
                if (param.Name == name)
                    return param;
            return null;
        }

        public PlanetParameter GetFixedParameter(String name)
        {
            foreach (PlanetParameter param in FixedParameters)
                if (param.Name == name)
                    return param;
            return null;
        }

        public PlanetParameter GetPerTransitParameter(String name)
        {
            foreach (PlanetParameter param in PerTransitParameters)
                if (param.Name == name)
                    return param;
            return null;
        }
        #endregion
        #endregion
    }
}
