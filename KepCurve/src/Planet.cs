/*
 * Holds one planet of a star as a data-bound, XML-serialised record. Most orbital values live in a
 * PlanetProposal, and wrapper setters raise PropertyChanged for themselves and for the values
 * derived from them. The string properties ending in XML are import hooks that parse catalogue
 * values, convert them and push them into the proposal: depth becomes Rp/R*, semi-major axis
 * becomes RSource, and start plus duration becomes the mid-point. After loading, Fixup copies the
 * host star's values in and fills missing fit parameters. Transit helpers select the star's
 * transits whose PlanetID equals Identifier.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace KepCurve
{
    public class Planet : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the event delegate into a local first, so the null check and the call use the
        /// same reference even if a handler unsubscribes in between.
        /// </summary>
        private void NotifyPropertyChanged(string property)
        {
            // Thread safe
            PropertyChangedEventHandler handler = PropertyChanged;
     		if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(property));
            }
        }

        public Planet()
        {
        }

        /// <summary>
        /// Prepares a planet after loading. It copies the star's radius, temperature and mass
        /// through the notifying setters, then fills RSource, limb darkening and Rp/R* when they
        /// are missing. Returns false with a message only when Rp/R* had to fall back to 0.05;
        /// every other path returns true with an empty message.
        /// </summary>
        public bool Fixup(Star star, out string message)
        {
            StellarRadius = star.StellarProposal.Radius;
            StellarTemperature = star.StellarProposal.Temperature;
            StellarMass = star.StellarProposal.Mass;

            // A zero or NaN RSource is derived from the current Period by the star's proposal, so
            // Period needs to be loaded before Fixup runs.
            if (double.IsNaN(RSource) || RSource == 0)
                RSource = star.StellarProposal.GetRSourceFromPeriod(Period);
            // If either coefficient is NaN, both are replaced, so the pair always comes from one
            // source.
            if (double.IsNaN(LinearLD) || double.IsNaN(SquareLD))
            {
                LinearLD = star.StellarProposal.U1;
                SquareLD = star.StellarProposal.U2;
            }
            if (double.IsNaN(RpRStar) || RpRStar == 0)
            {
                // If the RpRStar is invalid, 0.05 is probably a good first guess, together
                // with using the average depth from all of the transits so far

                int validTransits = 0;
                // Sums the Rp/R* values of complete transits with this planet's id and a nonzero,
                // non-NaN value, then averages them. For example, 0.10 and 0.12 give 0.11.
                double averageDepth = 0;

                foreach (Transit transit in star.Transits)
                {
                    // This transit must be for this planet
                    if (transit.PlanetID == Identifier)
                    {
                        // The transit must be valid
                        if (!double.IsNaN(transit.RpRStar) && transit.RpRStar != 0 && transit.Complete)
                        {
                            averageDepth += transit.RpRStar;
                            validTransits++;
                        }
                    }
                }

                if (validTransits > 0)
                    RpRStar = averageDepth / validTransits;
                else
                {
                    // With no usable transit, the message names the star and the planet. The
                    // caller sees false even though Rp/R* has still been set.
                    message = String.Format("{0} {1}: Invalid Rp/R*; 0.05 assumed\n", star.StellarProposal.Identifier, Identifier);
                    RpRStar = 0.05;
                    return false;
                }
            }
            message = "";
            return true;
        }

        /// <summary>
        /// NaN marks a value not yet read from XML; the XML setters test for NaN before combining
        /// start time and duration.
        /// </summary>
        private double startTime = Double.NaN;
        private double duration = Double.NaN;
        private double durationCircular = Double.NaN;

        private double stellarRadius = Double.NaN;
        private double stellarMass = Double.NaN;
        private double stellarTemperature = Double.NaN;

        private double radius = Double.NaN;
        private double temperature = Double.NaN;
        private double semiMajorAxis = Double.NaN;

        private List<Transit> transits = new List<Transit>();

        /// <summary>
        /// Each ...XML property returns null from its getter, so XmlSerializer writes no element
        /// for it; these properties only convert a catalogue string during deserialisation. Blank
        /// or whitespace strings are ignored.
        /// </summary>
        [XmlElement("StartTime")]
        public string StartTimeXML
        {
            get { return null; }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    // Double.Parse throws FormatException on text it cannot parse, which aborts
                    // deserialisation.
                    startTime = Double.Parse(value);

                    // Update reciprocal property so the GUI gets notified
                    if (!Double.IsNaN(duration))
                    {
                        // Start and duration may arrive in either order; whichever comes second
                        // sets the mid-point to start plus half the duration. For example, 100.0
                        // and 0.2 give 100.1. Writing to proposal directly skips the extra
                        // notifications raised by the TransitMidPoint setter.
                        proposal.TransitMidPoint = (startTime + (duration / 2.0));
                        NotifyPropertyChanged("TransitMidPoint");
                    }

                    NotifyPropertyChanged("StartTimeXML");
                }
            }
        }

        [XmlElement("Duration")]
        public string DurationXML
        {
            get { return null; }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    duration = Double.Parse(value);

                    // Update reciprocal property so the GUI gets notified
                    if (!Double.IsNaN(startTime))
                    {
                        // Same mid-point rule as in StartTimeXML, applied when duration is the
                        // second of the pair to arrive.
                        proposal.TransitMidPoint = (startTime + (duration / 2.0));
                        NotifyPropertyChanged("TransitMidPoint");
                    }

                    NotifyPropertyChanged("DurationXML");
                }
            }
        }

        [XmlElement("Depth")]
        public string DepthXML
        {
            get { return null; }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    // Depth is the squared radius ratio, so Rp/R* is its square root; for example,
                    // 0.01 gives 0.1. The literal INF becomes NaN.
                    if (value == "INF")
                        Proposal.P = Double.NaN;
                    else Proposal.P = Math.Sqrt(Double.Parse(value));
                    NotifyPropertyChanged("DepthXML");
                    NotifyPropertyChanged("RpRStar");
                }
            }
        }

        [XmlElement("SemiMajorAxis")]
        public string SemiMajorAxisXML
        {
            get { return null; }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    // INF is stored as NaN, which would make any derived RSource NaN as well.
                    if (value == "INF")
                        semiMajorAxis = Double.NaN;
                    else semiMajorAxis = Double.Parse(value);
                    NotifyPropertyChanged("SemiMajorAxisXML");
                    // Update RSource and notify
                    if (!Double.IsNaN(stellarRadius))
                    {
                        // Convert semi-major axis from AU to a/R*; 1 AU = 149597871 km; 1 R = 696342 km
                        double aRStar = (semiMajorAxis * Constants.AstronomicalUnit) / ((stellarRadius * Constants.RadiusSol));
                        // For example, an a/R* of 10 gives an RSource of 0.1.
                        proposal.RSource = 1.0 / aRStar;
                        NotifyPropertyChanged("RSource");
                    }
                }
            }
        }
        [XmlElement("Temperature")]
        public string TemperatureXML
        {
            get { return null; }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    temperature = Double.Parse(value);
                    NotifyPropertyChanged("TemperatureXML");
                }
            }
        }

        [XmlElement("Radius")]
        public string RadiusXML
        {
            get { return null; }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    // INF is stored as NaN, as for depth and semi-major axis.
                    if (value == "INF")
                        radius = Double.NaN;
                    else radius = Double.Parse(value);
                    NotifyPropertyChanged("RadiusXML");
                }
            }
        }

        [XmlElement("DurationCircular")]
        public string DurationCircularXML
        {
            get { return null; }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    durationCircular = Double.Parse(value);
                    NotifyPropertyChanged("DurationCircularXML");
                }
            }
        }

        private string identifier = null;
        /// <summary>
        /// Serialised as the id attribute. Transits are matched to this planet by comparing their
        /// PlanetID with this value.
        /// </summary>
        [XmlAttribute("id")]
        public string Identifier
        {
            get { return identifier; }
            set
            {
                if (identifier != value)
                {
                    identifier = value;
                    NotifyPropertyChanged("Identifier");
                }
            }
        }

        /// <summary>
        /// Stored in the proposal. The notifications tell bound views to re-read the start, end and
        /// epoch-error values that depend on it.
        /// </summary>
        [XmlElement("TransitMidPoint")]
        public double TransitMidPoint
        {
            get { return proposal.TransitMidPoint; }
            set
            {
                // Setters compare before writing, so assigning the current value raises nothing.
                // Because NaN never equals itself, assigning NaN always notifies.
                if (proposal.TransitMidPoint != value)
                {
                    proposal.TransitMidPoint = value;
                    NotifyPropertyChanged("TransitMidPoint");
                    NotifyPropertyChanged("StartTime");
                    NotifyPropertyChanged("EndTime");
                    NotifyPropertyChanged("EpochError");
                    NotifyPropertyChanged("EpochErrorMinutes");
                }
            }
        }


        [XmlElement("Period")]
        public double Period
        {
            get { return proposal.Period; }
            set
            {
                if (proposal.Period != value)
                {
                    proposal.Period = value;
                    NotifyPropertyChanged("Period");
                    NotifyPropertyChanged("StartTime");
                    NotifyPropertyChanged("EndTime");
                    NotifyPropertyChanged("Duration");
                    NotifyPropertyChanged("DurationError");
                    NotifyPropertyChanged("DurationErrorMinutes");
                }
            }
        }


        [XmlElement("Inclination")]
        public double Inclination
        {
            get { return proposal.Inclination; }
            set
            {
                if (proposal.Inclination != value)
                {
                    proposal.Inclination = value;
                    NotifyPropertyChanged("Inclination");
                    NotifyPropertyChanged("StartTime");
                    NotifyPropertyChanged("EndTime");
                    NotifyPropertyChanged("Duration");
                    NotifyPropertyChanged("DurationError");
                    NotifyPropertyChanged("DurationErrorMinutes");
                }
            }
        }

        /// <summary>
        /// Copied from the star by Fixup and not serialised. A change invalidates SemiMajorAxis and
        /// DurationCircular, which both read it.
        /// </summary>
        [XmlIgnore]
        public double StellarRadius
        {
            get { return stellarRadius; }
            set
            {
                if (stellarRadius != value)
                {
                    stellarRadius = value;
                    NotifyPropertyChanged("StellarRadius");
                    NotifyPropertyChanged("SemiMajorAxis");
                    NotifyPropertyChanged("DurationCircular");
                    NotifyPropertyChanged("DurationError");
                    NotifyPropertyChanged("DurationErrorMinutes");
                }
            }
        }

        /// <summary>
        /// Read by DurationCircular, hence its notifications.
        /// </summary>
        [XmlIgnore]
        public double StellarMass
        {
            get { return stellarMass; }
            set
            {
                if (stellarMass != value)
                {
                    stellarMass = value;
                    NotifyPropertyChanged("StellarMass");
                    NotifyPropertyChanged("DurationCircular");
                    NotifyPropertyChanged("DurationError");
                    NotifyPropertyChanged("DurationErrorMinutes");
                }
            }
        }

        [XmlIgnore]
        public double StellarTemperature
        {
            get { return stellarTemperature; }
            set
            {
                if (stellarTemperature != value)
                {
                    stellarTemperature = value;
                    NotifyPropertyChanged("StellarTemperature");
                }
            }
        }

        [XmlIgnore]
        public double SemiMajorAxis
        {
            // Derived from RSource rather than stored: a/R* = 1/RSource, then scaled by R* in
            // solar radii and the solar-radius and AU constants to give AU. A zero RSource gives
            // infinity.
            get
            {
                // First find a/R* from rsource
                double aRStar = 1.0 / RSource;
                // Now convert into AU
                return (aRStar * stellarRadius * Constants.RadiusSol) / Constants.AstronomicalUnit;
            }
        }



        [XmlElement("RSource")]
        public double RSource
        {
            // RSource is the quantity the proposal stores. ARStar and SemiMajorAxis are both
            // computed from it, so they are notified as well.
            get { return Proposal.RSource; }
            set
            {
                if (Proposal.RSource != value)
                {
                    Proposal.RSource = value;

                    NotifyPropertyChanged("RSource");
                    NotifyPropertyChanged("ARStar");
                    NotifyPropertyChanged("SemiMajorAxis");

                    // Since the RSource has changed, all of these values have been impacted as well
                    NotifyPropertyChanged("StartTime");
                    NotifyPropertyChanged("EndTime");
                    NotifyPropertyChanged("Duration");
                    NotifyPropertyChanged("DurationError");
                    NotifyPropertyChanged("DurationErrorMinutes");
                }
            }
        }


        [XmlIgnore]
        public double ARStar
        {
            get
            {
                // Reciprocal of RSource; for example, an RSource of 0.1 gives 10.
                return (1.0 / Proposal.RSource);
            }
            set
            {
                // Stores the reciprocal, so ARStar and RSource are two views of one stored value.
                // Setting ARStar to 0 stores positive infinity.
                double rsource = 1.0 / value;
                if (proposal.RSource != rsource)
                {
                    proposal.RSource = rsource;

                    NotifyPropertyChanged("ARStar");
                    NotifyPropertyChanged("RSource");
                    NotifyPropertyChanged("SemiMajorAxis");

                    // Since the RSource has changed, all of these values have been impacted as well
                    NotifyPropertyChanged("StartTime");
                    NotifyPropertyChanged("EndTime");
                    NotifyPropertyChanged("Duration");
                    NotifyPropertyChanged("DurationError");
                    NotifyPropertyChanged("DurationErrorMinutes");
                }
            }
        }

        [XmlElement("RpRStar")]
        public double RpRStar
        {
            // Rp/R* is kept in the proposal as P, the same field that DepthXML writes.
            get { return proposal.P; }
            set
            {
                if (proposal.P != value)
                {
                    proposal.P = value;
                    NotifyPropertyChanged("RpRStar");

                    // Since the Rp/R* has changed, all of these values have been impacted as well
                    NotifyPropertyChanged("StartTime");
                    NotifyPropertyChanged("EndTime");
                    NotifyPropertyChanged("Duration");
                    NotifyPropertyChanged("DurationError");
                    NotifyPropertyChanged("DurationErrorMinutes");
                }
            }
        }

        [XmlElement("LinearLD")]
        public double LinearLD
        {
            get { return proposal.U1; }
            set
            {
                if (proposal.U1 != value)
                {
                    // The limb-darkening coefficients U1 and U2 live in the proposal. Fixup fills
                    // both from the star when either is NaN.
                    proposal.U1 = value;
                    NotifyPropertyChanged("LinearLD");
                }
            }
        }

        [XmlElement("SquareLD")]
        public double SquareLD
        {
            get { return proposal.U2; }
            set
            {
                if (proposal.U2 != value)
                {
                    proposal.U2 = value;
                    NotifyPropertyChanged("SquareLD");
                }                
            }
        }

        [XmlElement("Eccentricity")]
        public double Eccentricity
        {
            get { return proposal.Eccentricity; }
            set
            {
                if (proposal.Eccentricity != value)
                {
                    proposal.Eccentricity = value;
                    NotifyPropertyChanged("Eccentricity");
                }
            }
        }

        [XmlElement("LongitudeOfPericentre")]
        public double LongitudeOfPericentre
        {
            get { return proposal.LongitudeOfPericentre; }
            set
            {
                if (proposal.LongitudeOfPericentre != value)
                {
                    proposal.LongitudeOfPericentre = value;
                    NotifyPropertyChanged("LongitudeOfPericentre");
                }
            }
        }

        /// <summary>
        /// Backing model for most properties. It is created at construction so the XML setters can
        /// write into it during deserialisation.
        /// </summary>
        private PlanetProposal proposal = new PlanetProposal();

        [XmlIgnore]
        public PlanetProposal Proposal
        {
            get { return proposal; }
            // Replacing the whole proposal changes every wrapped value at once, but only Proposal
            // itself is notified.
            set
            {
                if (proposal != value)
                {
                    proposal = value;
                    NotifyPropertyChanged("Proposal");
                }
            }
        }

        [XmlIgnore]
        public double Duration
        {
            get
            {
                return proposal.Duration;
            }
        }

        [XmlIgnore]
        public double DurationCircular
        {
            get
            {
                double semiMajorAxis = SemiMajorAxis;
                // Circular-orbit duration in hours is 13 × R* × sqrt(a / M*), with a in AU from
                // SemiMajorAxis. For example, R* = 1, M* = 1 and a = 1 give 13 hours, returned as
                // about 0.5417 days.
                double duration = (13.0 * StellarRadius * Math.Pow(semiMajorAxis / StellarMass, 0.5));
                // Convert hours to days and return
                return (duration / 24.0);
            }
        }

        [XmlIgnore]
        public double Temperature
        {
            get
            {
                // The fourth root uses the stored stellar radius and a in AU from SemiMajorAxis
                // with these fixed factors. The result is then multiplied by the stellar
                // temperature and divided by 15.
                double A = 0.33;
                double rprime = 1.0;
                double epsilon = 0.9;
                // t = [(1-A)*R^2/(4*r'.^2*eps.*a^2)].^0.25.*T;
                return Math.Pow((1.0 - A) * stellarRadius * stellarRadius / (4.0 * rprime * epsilon * SemiMajorAxis * SemiMajorAxis), 0.25) * stellarTemperature / 15.0;
            }
        }

        [XmlIgnore]
        public double Radius
        {
            get
            {
                // Planet radius in Jupiter radii: R* in solar radii times Rp/R*, converted with
                // the solar-radius and Jupiter-radius constants.
                return (stellarRadius * RpRStar * Constants.RadiusSol / Constants.RadiusJupiter);
            }
        }

        [XmlIgnore]
        public EvaluateY ModelFunction
        {
            // Exposes the proposal's curve evaluator, so replacing Proposal changes which
            // evaluator is returned.
            get { return Proposal.ModelFunction; }
        }

        /// <summary>
        /// The marker settings only affect plot appearance; they are serialised with the planet and
        /// are independent of the orbital values.
        /// </summary>
        private MarkerStyle markerStyle = MarkerStyle.Circle;
        [XmlElement("MarkerStyle")]
        public MarkerStyle MarkerStyle
        {
            get { return markerStyle; }
            set
            {
                if (markerStyle != value)
                {
                    markerStyle = value;
                    NotifyPropertyChanged("MarkerStyle");
                }
            }
        }

        private int markerSize = 7;
        [XmlElement("MarkerSize")]
        public int MarkerSize
        {
            get { return markerSize; }
            set
            {
                if (markerSize != value)
                {
                    markerSize = value;
                    NotifyPropertyChanged("MarkerSize");
                }
            }
        }

        private bool markerFill = false;
        [XmlElement("MarkerFill")]
        public bool MarkerFill
        {
            get { return markerFill; }
            set
            {
                if (markerFill != value)
                {
                    markerFill = value;
                    NotifyPropertyChanged("MarkerFill");
                }
            }
        }

        private Color markerColour = Color.Black;
        /// <summary>
        /// Color is serialised through the XmlColour type named in the attribute.
        /// </summary>
        [XmlElement("MarkerColour", Type = typeof(XmlColour))]
        public Color MarkerColour
        {
            get { return markerColour; }
            set
            {
                if (markerColour != value)
                {
                    markerColour = value;
                    NotifyPropertyChanged("MarkerColour");
                }
            }
        }

        private Color predictedColour = Color.Black;
        [XmlElement("PredictedColour", Type = typeof(XmlColour))]
        public Color PredictedColour
        {
            get { return predictedColour; }
            set
            {
                if (predictedColour != value)
                {
                    predictedColour = value;
                    NotifyPropertyChanged("PredictedColour");
                }
            }
        }




        /// <summary>
        /// Walks forward from TransitMidPoint one Period at a time and checks whether time falls
        /// within half a Duration of each predicted centre. Only centres at or after
        /// TransitMidPoint are tried. For example, with mid-point 100, period 3, duration 0.2 and
        /// time 106.05, centres 100 and 103 miss and 106 covers 105.9 to 106.1, so the result is
        /// true. The loop advances only when Period is positive.
        /// </summary>
        public bool InTransit(double time)
        {
            double tGuess = TransitMidPoint;
            // Stopping below time + Period means the centres tried reach just past time, so a
            // window around time is still checked.
            while (tGuess < time + Period)
            {
                // Does time lie within the transit centred on tGuess?
                if (time >= (tGuess - Duration / 2.0) && time <= (tGuess + Duration / 2.0))
                    return true;
                tGuess += Period;
            }
            return false;
        }

        /// <summary>
        /// This function returns all the transits for this planet only. i.e. Those transits with an identifier
        /// matching this planet's identifier
        /// </summary>
        /// <param name="star"></param>
        /// <returns></returns>
        public List<Transit> GetTransits(Star star)
        {
            // A new list is built on each call; the star's own list is not changed.
            List<Transit> transits = new List<Transit>();

            foreach (Transit transit in star.Transits)
            {
                // The second test keeps out transits with no id when Identifier is also null, so a
                // planet without an id gets an empty list.
                if (transit.PlanetID == Identifier)
                    if (transit.PlanetID != null)
                        transits.Add(transit);
            }
            // Sorted with Transit's own comparison, so the order follows whatever Transit compares
            // on.
            transits.Sort();
            return transits;
        }

        /// <summary>
        /// This function returns the most recent transit for this planet only. i.e. Those transits with an identifier
        /// matching this planet's identifier
        /// </summary>
        /// <param name="star"></param>
        /// <returns></returns>
        public Transit GetLastTransits(Star star)
        {
            List<Transit> transits = new List<Transit>();

            foreach (Transit transit in star.Transits)
            {
                if (transit.PlanetID == Identifier)
                    if (transit.PlanetID != null)
                        transits.Add(transit);
            }
            transits.Sort();
            // Returns the last transit in Transit's sort order, or null when this planet has no
            // matching transit.
            if (transits.Count > 0)
                return transits[transits.Count - 1];
            else return null;
        }



        /// <summary>
        /// True if any of this planet's transits reports the epoch as inside itself. Transits of
        /// the star that belong to other planets are not consulted.
        /// </summary>
        public bool TransitExists(Star star, double epoch)
        {
            List<Transit> transits = GetTransits(star);
            foreach (Transit transit in transits)
            {
                if (transit.InTransit(epoch))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Kepler's third law scaled from this planet's own period and ARStar; basePeriod is not
        /// used. With r = aRStar / ARStar this is P2 = sqrt(r^3 P^2) in years, converted back to
        /// days.
        /// </summary>
        public double GetPeriodFromARStar(double aRStar, double basePeriod)
        {
            // For example, an aRStar twice ARStar gives ar1 = 2 and a period of sqrt(8), about
            // 2.83 times Period. The sidereal-year conversion cancels out.
            double ar1 = (aRStar / ARStar);
            // Convert base period from days to years
            double period = (Period / Constants.SiderealYear);
            double p2 = Math.Sqrt((ar1 * ar1 * ar1) * (period * period));
            // Return period in days
            return p2 * Constants.SiderealYear;
        }

        /// <summary>
        /// Scales aRStar by (P/basePeriod)^(2/3), with both periods in sidereal years.
        /// </summary>
        public double GetARStarFromPeriod(double aRStar, double basePeriod)
        {
            // Convert base period from days to years
            double period = (Period / Constants.SiderealYear);
            // The sidereal-year conversions cancel in the ratio. For example, a Period eight times
            // basePeriod gives 64^(1/3) = 4, so aRStar is multiplied by 4.
            double basePer = (basePeriod / Constants.SiderealYear);
            // eg 0.25 * (0.2668 / 0.9167) ^ (3/2) = 0.37094630514326453
            return aRStar * (Math.Pow((period * period) / (basePer * basePer), 1.0 / 3.0));
        }
    }


}
