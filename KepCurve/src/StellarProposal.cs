/*
 * Keeps the parameters of one target star and derives transit geometry from them.
 * ReadStellarParameters copies FITS header keywords into the Kepler* catalog values and their
 * Supplied flags. Fixup then fills the working Temperature, Radius, LogG and Metallicity from
 * those catalog values, or from a generated stellar model where they are missing, and finally gets
 * quadratic limb-darkening coefficients U1 and U2. The mass, semimajor-axis, duration and period
 * helpers all read the working Radius and LogG, and the two solvers vary Radius on a copy until a
 * target duration or a/R* is reached. Each setter raises PropertyChanged when the new value
 * compares unequal to the stored one.
 */
using System;

namespace KepCurve
{  
    #region StellarProposal object
    /// <summary>
    /// Serialized as a StellarProposal element; members marked XmlIgnore are computed on each read
    /// and never written.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("StellarProposal")]
    public class StellarProposal : System.ComponentModel.INotifyPropertyChanged
    {
        #region private member variables
        private string identifier = "";
        /// <summary>
        /// Zero means no sky group; Fixup replaces it with 1.
        /// </summary>
        private int skyGroup = 0;
        /// <summary>
        /// NaN marks a value not yet known; Fixup tests for NaN, and for temperature, radius and
        /// log g also for zero, to decide what to fill.
        /// </summary>
        private double rightAscension = double.NaN;
        private double declination = double.NaN;

        // Data from proposal
        private double parallax = double.NaN;
        private string classification = "";
        /// <summary>
        /// Catalog values as read by ReadStellarParameters. Each has its own Supplied flag because
        /// a keyword can be present yet carry no usable value, and Fixup falls back to a catalog
        /// value only when its flag is set.
        /// </summary>
        private double keplerTemperature = double.NaN;
        private bool keplerTemperatureSupplied = false;
        private double keplerRadius = double.NaN;
        private bool keplerRadiusSupplied = false;
        private double keplerLogG = double.NaN;
        private bool keplerLogGSupplied = false;
        private double keplerMetallicity = double.NaN;
        private bool keplerMetallicitySupplied = false;
        // Used	
        private double temperature = double.NaN;
        /// <summary>
        /// Together with temperature, these are the working values that the mass and geometry
        /// helpers read.
        /// </summary>
        private double radius = double.NaN;
        private double logG = double.NaN;
        private double metallicity = double.NaN;
        private double grcolour = double.NaN;
        private double jkcolour = double.NaN;
        private double gkcolour = double.NaN;
        private double bminusVExtinction = double.NaN;
        private double avExtinction = double.NaN;

        private double sdssGmagnitude = double.NaN;
        private double sdssRmagnitude = double.NaN;
        private double sdssImagnitude = double.NaN;
        private double sdssZmagnitude = double.NaN;
        private double jmagnitude2MASS = double.NaN;
        private double hmagnitude2MASS = double.NaN;
        private double kmagnitude2MASS = double.NaN;
        private int identifier2MASS = 0;
        private double d51magnitude = double.NaN;
        private double keplerMagnitude = double.NaN;
        private double u1 = double.NaN;          // limb darkening
        private double u2 = double.NaN;          // limb darkening
        /// <summary>
        /// Assigned only in Fixup and not carried over by the copy constructor, so it is null on a
        /// fresh instance or a copy until Fixup runs there.
        /// </summary>
        private StellarModel stellarModel = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Parameterless constructor needed by XmlSerializer; all fields keep their unset defaults.
        /// </summary>
        public StellarProposal() { }

        /// <summary>
        /// Copies every stored value except stellarModel and the PropertyChanged handlers, so the
        /// solvers can change the copy's Radius without altering this instance or notifying its
        /// listeners.
        /// </summary>
        public StellarProposal(StellarProposal proposal)
        {
            identifier = proposal.identifier;
            skyGroup = proposal.skyGroup;
            rightAscension = proposal.rightAscension;
            declination = proposal.declination;
            parallax = proposal.parallax;
            classification = proposal.classification;
            keplerTemperature = proposal.keplerTemperature;
            keplerTemperatureSupplied = proposal.keplerTemperatureSupplied;
            keplerRadius = proposal.keplerRadius;
            keplerRadiusSupplied = proposal.keplerRadiusSupplied;
            keplerLogG = proposal.keplerLogG;
            keplerLogGSupplied = proposal.keplerLogGSupplied;
            keplerMetallicity = proposal.keplerMetallicity;
            keplerMetallicitySupplied = proposal.keplerMetallicitySupplied;
            temperature = proposal.temperature;
            radius = proposal.radius;
            logG = proposal.logG;
            metallicity = proposal.metallicity;
            grcolour = proposal.grcolour;
            jkcolour = proposal.jkcolour;
            gkcolour = proposal.gkcolour;
            bminusVExtinction = proposal.bminusVExtinction;
            avExtinction = proposal.avExtinction;
            sdssGmagnitude = proposal.sdssGmagnitude;
            sdssRmagnitude = proposal.sdssRmagnitude;
            sdssImagnitude = proposal.sdssImagnitude;
            sdssZmagnitude = proposal.sdssZmagnitude;
            jmagnitude2MASS = proposal.jmagnitude2MASS;
            hmagnitude2MASS = proposal.hmagnitude2MASS;
            kmagnitude2MASS = proposal.kmagnitude2MASS;
            identifier2MASS = proposal.identifier2MASS;
            d51magnitude = proposal.d51magnitude;
            keplerMagnitude = proposal.keplerMagnitude;
            u1 = proposal.u1;
            u2 = proposal.u2;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Fills gaps in the working parameters and returns the concatenated notes from each step,
        /// one line per note; the result is empty when nothing needed filling and the
        /// limb-darkening step added nothing.
        /// </summary>
        public string Fixup()
        {
            string msg = "";
            // Set when temperature, radius or log g had to come from the stellar model; later it
            // forces metallicity to the preset.
            bool temporary = false;
            
            // Done before the model is generated and before UpdateLimbDarkening, which passes
            // SkyGroup to the limb-darkening factory.
            if (SkyGroup == 0)
            {
                msg = msg + "No valid Sky Group found; assuming 1\n";
                SkyGroup = 1;
            }

            // The model is generated on every call, even when no value ends up taken from it, and
            // it is kept for BminusVIndex.
            stellarModel = StellarModelFactory.GenerateModel(this, true);

            // Zero counts as missing, like NaN. The catalog value is used only if its flag is set
            // and it is neither NaN nor zero. For example, Temperature NaN with
            // KeplerTemperatureSupplied false takes the model temperature and sets temporary.
            if (double.IsNaN(Temperature) || Temperature == 0)
            {
                if (KeplerTemperatureSupplied && !double.IsNaN(KeplerTemperature) && KeplerTemperature != 0)
                {
                    Temperature = KeplerTemperature;
                }
                else
                {
                    msg = msg + string.Format("No valid temperature supplied; assuming Teff = {0}\n", stellarModel.Temperature);
                    Temperature = stellarModel.Temperature;
                    temporary = true;
                }
            }
            // Same three-way choice as temperature: keep the working value, else take the valid
            // flagged catalog value, else take the model value and set temporary.
            if (double.IsNaN(Radius) || Radius == 0)
            {
                if (KeplerRadiusSupplied && !double.IsNaN(KeplerRadius) && KeplerRadius != 0)
                {
                    Radius = KeplerRadius;
                }
                else
                {
                    msg = msg + string.Format("No valid radius supplied; assuming {0}\n", stellarModel.Radius);
                    Radius = stellarModel.Radius;
                    temporary = true;
                }
            }
            if (double.IsNaN(LogG) || LogG == 0)
            {
                if (KeplerLogGSupplied && !double.IsNaN(KeplerLogG) && KeplerLogG != 0)
                {
                    LogG = KeplerLogG;
                }
                else
                {
                    msg = msg + string.Format("No valid Log(G) supplied; assuming {0}\n", stellarModel.LogG);
                    LogG = stellarModel.LogG;
                    temporary = true;
                }
            }
            
            // if any of radius, log(G) or temperature came from the stellar model rather than being supplied,
            //   the metallicity reverts to the preset value.
            if (double.IsNaN(Metallicity) || temporary)
            {
                // Unlike the other three, zero metallicity is accepted. A flagged catalog
                // metallicity is ignored whenever temporary is set, so with a model-supplied
                // radius even an existing Metallicity of 0.1 is replaced by -0.2.
                if (KeplerMetallicitySupplied && !double.IsNaN(KeplerMetallicity) && !temporary)
                {
                    Metallicity = KeplerMetallicity;
                }
                else
                {
                    msg = msg + string.Format("No valid metallicity supplied; assuming {0}\n", -0.2);
                    Metallicity = -0.2;
                }
            }

            // Runs last because UpdateLimbDarkening needs Temperature, LogG and Metallicity
            // already filled; existing coefficients are kept unless either of them is NaN.
            if (double.IsNaN(U1) || double.IsNaN(U2))
            {
                msg = msg + UpdateLimbDarkening();
            }

            return msg;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Each setter compares before storing so listeners hear only changed values; because NaN
        /// never equals itself, assigning NaN over NaN still raises the event.
        /// </summary>
        [System.Xml.Serialization.XmlElement("KeplerTemperature")]
        public double KeplerTemperature
        {
            get { return keplerTemperature; }
            set { if (keplerTemperature != value) { keplerTemperature = value; NotifyPropertyChanged("KeplerTemperature"); } }
        }
        [System.Xml.Serialization.XmlElement("KeplerTemperatureSupplied")]
        public bool KeplerTemperatureSupplied
        {
            get { return keplerTemperatureSupplied; }
            set { if (keplerTemperatureSupplied != value) { keplerTemperatureSupplied = value; NotifyPropertyChanged("KeplerTemperatureSupplied"); } }
        }
        [System.Xml.Serialization.XmlElement("KeplerRadius")]
        public double KeplerRadius
        {
            get { return keplerRadius; }
            set { if (keplerRadius != value) { keplerRadius = value; NotifyPropertyChanged("KeplerRadius"); } }
        }
        [System.Xml.Serialization.XmlElement("KeplerRadiusSupplied")]
        public bool KeplerRadiusSupplied
        {
            get { return keplerRadiusSupplied; }
            set { if (keplerRadiusSupplied != value) { keplerRadiusSupplied = value; NotifyPropertyChanged("KeplerRadiusSupplied"); } }
        }
        [System.Xml.Serialization.XmlElement("KeplerLogG")]
        public double KeplerLogG
        {
            get { return keplerLogG; }
            set { if (keplerLogG != value) { keplerLogG = value; NotifyPropertyChanged("KeplerLogG"); } }
        }
        [System.Xml.Serialization.XmlElement("KeplerLogGSupplied")]
        public bool KeplerLogGSupplied
        {
            get { return keplerLogGSupplied; }
            set { if (keplerLogGSupplied != value) { keplerLogGSupplied = value; NotifyPropertyChanged("KeplerLogGSupplied"); } }
        }
        [System.Xml.Serialization.XmlElement("KeplerMetallicity")]
        public double KeplerMetallicity
        {
            get { return keplerMetallicity; }
            set { if (keplerMetallicity != value) { keplerMetallicity = value; NotifyPropertyChanged("KeplerMetallicity"); } }
        }
        [System.Xml.Serialization.XmlElement("KeplerMetallicitySupplied")]
        public bool KeplerMetallicitySupplied
        {
            get { return keplerMetallicitySupplied; }
            set { if (keplerMetallicitySupplied != value) { keplerMetallicitySupplied = value; NotifyPropertyChanged("KeplerMetallicitySupplied"); } }
        }

        /// <summary>
        /// Working values, separate from the Kepler* catalog values above; these are what the
        /// calculations read.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Temperature")]
        public double Temperature
        {
            get { return temperature; }
            set { if (temperature != value) { temperature = value; NotifyPropertyChanged("Temperature"); } }
        }
        [System.Xml.Serialization.XmlElement("Radius")]
        public double Radius
        {
            get { return radius; }
            set { if (radius != value) { radius = value; NotifyPropertyChanged("Radius"); } }
        }
        [System.Xml.Serialization.XmlElement("LogG")]
        public double LogG
        {
            get { return logG; }
            set { if (logG != value) { logG = value; NotifyPropertyChanged("LogG"); } }
        }
        [System.Xml.Serialization.XmlElement("Metallicity")]
        public double Metallicity
        {
            get { return metallicity; }
            set { if (metallicity != value) { metallicity = value; NotifyPropertyChanged("Metallicity"); } }
        }
        /// <summary>
        /// Written as the id attribute of the root element rather than as a child element.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("id")]
        public string Identifier
        {
            get { return identifier; }
            set
            {
                if (identifier != value)
                {
                    identifier = value; NotifyPropertyChanged("Identifier");
                }
            }
        }
        [System.Xml.Serialization.XmlElement("SkyGroup")]
        public int SkyGroup
        {
            get { return skyGroup; }
            set { if (skyGroup != value) { skyGroup = value; NotifyPropertyChanged("SkyGroup"); } }
        }
        [System.Xml.Serialization.XmlElement("RightAscension")]
        public double RightAscension
        {
            get { return rightAscension; }
            set { if (rightAscension != value) { rightAscension = value; NotifyPropertyChanged("RightAscension"); } }
        }
        [System.Xml.Serialization.XmlElement("Declination")]
        public double Declination
        {
            get { return declination; }
            set { if (declination != value) { declination = value; NotifyPropertyChanged("Declination"); } }
        }
        [System.Xml.Serialization.XmlElement("Parallax")]
        public double Parallax
        {
            get { return parallax; }
            set { if (parallax != value) { parallax = value; NotifyPropertyChanged("Parallax"); } }
        }
        [System.Xml.Serialization.XmlElement("Classification")]
        public string Classification
        {
            // Str turns empty or whitespace-only text into null, so such a classification reads
            // back as null.
            get { return Str(classification); }
            set { if (classification != value) { classification = value; NotifyPropertyChanged("Classification"); } }
        }
        [System.Xml.Serialization.XmlElement("SdssGMagnitude")]
        public double SdssGmagnitude
        {
            get { return sdssGmagnitude; }
            set { if (sdssGmagnitude != value) { sdssGmagnitude = value; NotifyPropertyChanged("SdssGmagnitude"); } }
        }
        [System.Xml.Serialization.XmlElement("SdssRMagnitude")]
        public double SdssRmagnitude
        {
            get { return sdssRmagnitude; }
            set { if (sdssRmagnitude != value) { sdssRmagnitude = value; NotifyPropertyChanged("SdssRmagnitude"); } }
        }
        [System.Xml.Serialization.XmlElement("SdssIMagnitude")]
        public double SdssImagnitude
        {
            get { return sdssImagnitude; }
            set { if (sdssImagnitude != value) { sdssImagnitude = value; NotifyPropertyChanged("SdssImagnitude"); } }
        }
        [System.Xml.Serialization.XmlElement("SdssZMagnitude")]
        public double SdssZmagnitude
        {
            get { return sdssZmagnitude; }
            set { if (sdssZmagnitude != value) { sdssZmagnitude = value; NotifyPropertyChanged("SdssZmagnitude"); } }
        }
        [System.Xml.Serialization.XmlElement("D51magnitude")]
        public double D51magnitude
        {
            get { return d51magnitude; }
            set { if (d51magnitude != value) { d51magnitude = value; NotifyPropertyChanged("D51magnitude"); } }
        }
        [System.Xml.Serialization.XmlElement("Jmagnitude2MASS")]
        public double Jmagnitude2MASS
        {
            get { return jmagnitude2MASS; }
            set { if (jmagnitude2MASS != value) { jmagnitude2MASS = value; NotifyPropertyChanged("Jmagnitude2MASS"); } }
        }
        [System.Xml.Serialization.XmlElement("Hmagnitude2MASS")]
        public double Hmagnitude2MASS
        {
            get { return hmagnitude2MASS; }
            set { if (hmagnitude2MASS != value) { hmagnitude2MASS = value; NotifyPropertyChanged("Hmagnitude2MASS"); } }
        }
        [System.Xml.Serialization.XmlElement("Kmagnitude2MASS")]
        public double Kmagnitude2MASS
        {
            get { return kmagnitude2MASS; }
            set { if (kmagnitude2MASS != value) { kmagnitude2MASS = value; NotifyPropertyChanged("Kmagnitude2MASS"); } }
        }
        [System.Xml.Serialization.XmlElement("Identifier2MASS")]
        public int Identifier2MASS
        {
            get { return identifier2MASS; }
            set { if (identifier2MASS != value) { identifier2MASS = value; NotifyPropertyChanged("Identifier2MASS"); } }
        }
        [System.Xml.Serialization.XmlElement("KeplerMagnitude")]
        public double KeplerMagnitude
        {
            get { return keplerMagnitude; }
            set { if (keplerMagnitude != value) { keplerMagnitude = value; NotifyPropertyChanged("KeplerMagnitude"); } }
        }
        [System.Xml.Serialization.XmlElement("GRColour")]
        public double GRColour
        {
            get { return grcolour; }
            set { if (grcolour != value) { grcolour = value; NotifyPropertyChanged("GRColour"); } }
        }
        [System.Xml.Serialization.XmlElement("JKColour")]
        public double JKColour
        {
            get { return jkcolour; }
            set { if (jkcolour != value) { jkcolour = value; NotifyPropertyChanged("JKColour"); } }
        }
        [System.Xml.Serialization.XmlElement("GKColour")]
        public double GKColour
        {
            get { return gkcolour; }
            set { if (gkcolour != value) { gkcolour = value; NotifyPropertyChanged("GKColour"); } }
        }
        [System.Xml.Serialization.XmlElement("EbMinusVExtinction")]
        public double BminusVExtinction
        {
            get { return bminusVExtinction; }
            set { if (bminusVExtinction != value) { bminusVExtinction = value; NotifyPropertyChanged("BminusVExtinction"); } }
        }
        [System.Xml.Serialization.XmlElement("AvExtinction")]
        public double AvExtinction
        {
            get { return avExtinction; }
            set { if (avExtinction != value) { avExtinction = value; NotifyPropertyChanged("AvExtinction"); } }
        }
        
        [System.Xml.Serialization.XmlElement("U1")]
        public double U1
        {
            get { return u1; }
            set { if (u1 != value) { u1 = value; NotifyPropertyChanged("U1"); } }
        }
        [System.Xml.Serialization.XmlElement("U2")]
        public double U2
        {
            get { return u2; }
            set { if (u2 != value) { u2 = value; NotifyPropertyChanged("U2"); } }
        }
        [System.Xml.Serialization.XmlIgnore]
        public double Mass
        {
            get
            {
                // Recomputed from Radius and LogG through GetMass on every read.
                return GetMass();
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public double KeplerMass
        {
            get
            {
                // Uses the radius-only formula on KeplerRadius and ignores LogG.
                return GetKeplerMass();
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public double BminusVIndex
        {
            // Needs Fixup to have run on this instance first, since stellarModel is assigned only
            // there and is null before that.
            get { return stellarModel.BVIndex; }
        }
        #endregion

        #region INotifyPropertyChanged implementation
        /// <summary>
        /// Raises PropertyChanged with the given name when at least one handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Private methods
        /// <summary>
        /// Maps null, empty and whitespace-only strings to null and returns any other text as it
        /// is.
        /// </summary>
        protected string Str(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) { return null; }
            else return value;
        }

        /// <summary>
        /// True only when the catalog flags for log g, radius and temperature are all set;
        /// metallicity is not checked.
        /// </summary>
        private bool MASTValuesValid()
        {
            return KeplerLogGSupplied && KeplerRadiusSupplied && KeplerTemperatureSupplied;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Radius-only estimate: 0.4472 times the natural log of Radius, plus 1. Radius 1 gives 1,
        /// and Radius e gives 1.4472.
        /// </summary>
        public double GetMass2()
        {
            return 0.4472 * Math.Log(Radius) + 1;
        }
        public double GetMass()
        {
            // Surface gravity scales as mass over radius squared, so mass is 10^(LogG + 2·log10
            // Radius − LogGSol). With LogG equal to Constants.LogGSol and Radius 2, this gives
            // 10^0.602, about 4.
            return Math.Pow(10, LogG + 2 * Math.Log10(Radius) - Constants.LogGSol);
        }
        /// <summary>
        /// Same formula as GetMass2, applied to the catalog KeplerRadius.
        /// </summary>
        public double GetKeplerMass()
        {
            return 0.4472 * Math.Log(KeplerRadius) + 1;
        }
        /// <summary>
        /// Radius raised to the power 1.25; Radius 2 gives about 2.38.
        /// </summary>
        public double GetCoxMass()
        {
            return Math.Pow(Radius, 1.25);
        }
        /// <summary>
        /// Kepler's third law, a = (P²·M)^(1/3), with the period first converted to multiples of
        /// Constants.SiderealYear. A period of one sidereal year with Mass 1 gives 1, which
        /// GetRSourceFromPeriod then scales by Constants.AstronomicalUnit.
        /// </summary>
        public double GetSemimajorAxisFromPeriod(double period)
        {
            double years = period / Constants.SiderealYear;
            return Math.Pow(years * years * Mass, 1.0 / 3.0);
        }

        public double GetRSourceFromPeriod(double period)
        {
            double a = GetSemimajorAxisFromPeriod(period);
            double aRStar = (a * Constants.AstronomicalUnit) / (Radius * Constants.RadiusSol);
            return 1 / aRStar;
        }
        /// <summary>
        /// Computes 13·Radius·sqrt(a/Mass), so Radius 1, Mass 1 and a 1 give 13. Both a and Mass
        /// also depend on Radius through GetMass, so changing Radius moves all three terms.
        /// </summary>
        public double GetDurationFromPeriod(double period)
        {
            double a = GetSemimajorAxisFromPeriod(period);
            return 13.0 * Radius * Math.Pow(a / Mass, 0.5);
        }
        /// <summary>
        /// Inverts the duration formula. The duration in days becomes hours, then a =
        /// Mass·(hours/(13·Radius))², and the period is sqrt(a³/Mass) years times 365. Duration
        /// 13/24 days with Radius 1 and Mass 1 gives 13 hours, a = 1, and a period of 365.
        /// </summary>
        public double GetPeriodFromDuration(double duration)
        {
            double hours = duration * 24;
            double a = Mass * Math.Pow(hours / (13.0 * Radius), 2);
            return Math.Pow(a * a * a / Mass, 0.5) * 365.0;
        }

        /// <summary>
        /// Finds the Radius at which GetDurationFromPeriod(period) equals duration, using the
        /// secant method on a copy so this instance is untouched. LogG stays fixed, so Mass changes
        /// with each trial radius.
        /// </summary>
        public StellarProposal GetProposalFromPeriodAndDuration(double duration, double period)
        {
            StellarProposal copy = new StellarProposal(this);

            double root = 0;
            // The secant starts from the current radius and four times it.
            double x1 = copy.Radius;
            double x2 = 4.0 * copy.Radius;
            do
            {
                // t2 is the residual at x1 and t1 the residual at x2; the new estimate is where
                // the line through those two points crosses zero.
                copy.Radius = x1;
                double t2 = copy.GetDurationFromPeriod(period) - duration;
                copy.Radius = x2;
                double t1 = copy.GetDurationFromPeriod(period) - duration;
                root = x2 - t1 * (x2 - x1) / (t1 - t2);
                // The pair shifts: x1 takes the old x2 and x2 takes the new estimate. The loop
                // test then runs with copy.Radius still at the old x2, not at the new root, and
                // stops once that residual is within 0.0001.
                x1 = x2;
                x2 = root;
            } while (Math.Abs(copy.GetDurationFromPeriod(period) - duration) > 0.0001);

            // copy.Radius is the last trial radius that passed the 0.0001 test, not the final root
            // value.
            return copy;
        }
        /// <summary>
        /// Same secant search, but the target is a/R*, obtained as the reciprocal of
        /// GetRSourceFromPeriod.
        /// </summary>
        public StellarProposal GetProposalFromPeriodAndARStar(double aRStar, double period)
        {
            StellarProposal copy = new StellarProposal(this);
            // minRStar is a/R* at the current radius. With LogG fixed, Mass grows as Radius² and a
            // as Mass^(1/3), so a/R* falls as Radius rises. A smaller target therefore starts the
            // second guess at 4·Radius, and a larger one at 0.2·Radius.
            double minRStar = 1 / GetRSourceFromPeriod(period);
            double root = 0;
            double x1 = copy.Radius;
            double x2 = aRStar < minRStar ? 4.0 * copy.Radius : 0.2 * copy.Radius;
            do
            {
                copy.Radius = x1;
                double t2 = 1 / copy.GetRSourceFromPeriod(period) - aRStar;
                copy.Radius = x2;
                double t1 = 1 / copy.GetRSourceFromPeriod(period) - aRStar;
                root = x2 - t1 * (x2 - x1) / (t1 - t2);
                x1 = x2;
                x2 = root;
            } while (Math.Abs(1 / copy.GetRSourceFromPeriod(period) - aRStar) > 0.0001);

            return copy;
        }

        /// <summary>
        /// Copies FITS header keywords into proposal. A keyword that is absent leaves its property
        /// untouched, so values set earlier from another source survive.
        /// </summary>
        public static void ReadStellarParameters(StellarProposal proposal, nom.tam.fits.ImageHDU img)
        {
            // Make sure all the Kepler values we have a value for have their corresponding supplied flag set to true

            if (img.Header.ContainsKey("RA_OBJ"))
                proposal.RightAscension = img.Header.GetDoubleValue("RA_OBJ");
            if (img.Header.ContainsKey("DEC_OBJ"))
                proposal.Declination = img.Header.GetDoubleValue("DEC_OBJ");
            // TEFF is read as an integer, and zero counts as not supplied.
            if (img.Header.ContainsKey("TEFF"))
            {
                proposal.KeplerTemperature = img.Header.GetIntValue("TEFF");
                if (proposal.KeplerTemperature == 0)
                    proposal.KeplerTemperatureSupplied = false;

                else
                    proposal.KeplerTemperatureSupplied = true;
            }
            // For RADIUS, LOGG and FEH the flag is set unless the value is NaN. A zero value still
            // counts as supplied, though Fixup later passes over a zero radius or log g.
            if (img.Header.ContainsKey("RADIUS"))
            {
                proposal.KeplerRadius = img.Header.GetDoubleValue("RADIUS");
                proposal.KeplerRadiusSupplied = !double.IsNaN(proposal.KeplerRadius);
            }
            if (img.Header.ContainsKey("LOGG"))
            {
                // LOGG and FEH, like the colour keywords below, are read as float and widened to
                // double.
                proposal.KeplerLogG = img.Header.GetFloatValue("LOGG");
                proposal.keplerLogGSupplied = !double.IsNaN(proposal.KeplerLogG);
            }
            if (img.Header.ContainsKey("FEH"))
            {
                proposal.KeplerMetallicity = img.Header.GetFloatValue("FEH");
                proposal.KeplerMetallicitySupplied = !double.IsNaN(proposal.KeplerMetallicity);
            }
            if (img.Header.ContainsKey("GRCOLOR"))
                proposal.GRColour = img.Header.GetFloatValue("GRCOLOR");
            if (img.Header.ContainsKey("JKCOLOR"))
                proposal.JKColour = img.Header.GetFloatValue("JKCOLOR");
            if (img.Header.ContainsKey("GKCOLOR"))
                proposal.GKColour = img.Header.GetFloatValue("GKCOLOR");
            if (img.Header.ContainsKey("GMAG"))
                proposal.SdssGmagnitude = img.Header.GetDoubleValue("GMAG");
            if (img.Header.ContainsKey("RMAG"))
                proposal.SdssRmagnitude = img.Header.GetDoubleValue("RMAG");
            if (img.Header.ContainsKey("IMAG"))
                proposal.SdssImagnitude = img.Header.GetDoubleValue("IMAG");
            if (img.Header.ContainsKey("ZMAG"))
                proposal.SdssZmagnitude = img.Header.GetDoubleValue("ZMAG");
            if (img.Header.ContainsKey("D51MAG"))
                proposal.D51magnitude = img.Header.GetDoubleValue("D51MAG");
            if (img.Header.ContainsKey("JMAG"))
                proposal.Jmagnitude2MASS = img.Header.GetDoubleValue("JMAG");
            if (img.Header.ContainsKey("HMAG"))
                proposal.Hmagnitude2MASS = img.Header.GetDoubleValue("HMAG");
            if (img.Header.ContainsKey("KMAG"))
                proposal.Kmagnitude2MASS = img.Header.GetDoubleValue("KMAG");
            if (img.Header.ContainsKey("EBMINUSV"))
                proposal.BminusVExtinction = img.Header.GetDoubleValue("EBMINUSV");
            if (img.Header.ContainsKey("AV"))
                proposal.AvExtinction = img.Header.GetDoubleValue("AV");
            if (img.Header.ContainsKey("TMINDEX"))
                proposal.Identifier2MASS = img.Header.GetIntValue("TMINDEX");
            if (img.Header.ContainsKey("PARALLAX"))
                proposal.Parallax = img.Header.GetDoubleValue("PARALLAX");
            if (img.Header.ContainsKey("KEPMAG"))
                proposal.KeplerMagnitude = img.Header.GetDoubleValue("KEPMAG");
        }

        /// <summary>
        /// Asks the limb-darkening factory for quadratic coefficients that match the working
        /// Temperature, LogG and Metallicity, stores the first two as U1 and U2, and returns any
        /// notes.
        /// </summary>
        public string UpdateLimbDarkening()
        {
            string msg = "";


            // msg is passed by ref, so any text the factory puts in it is returned along with this
            // method's own notes.
            TransitAnalysis.LimbDarkeningFactory factory = new TransitAnalysis.LimbDarkeningFactory(SkyGroup, ref msg);
            TransitAnalysis.LimbDarkeningFunction function = null;
            // Only a zero temperature is rejected here. A NaN Temperature passes, since NaN != 0
            // is true, whereas a NaN log g or metallicity blocks the call.
            if ((Temperature != 0) && (!double.IsNaN(LogG)) && (!double.IsNaN(Metallicity)))
            {
                function = factory.GetQuadraticFunction(Temperature, LogG, Metallicity);
            }
            else
            {
                msg = msg + string.Format("Unable to create Limb Darkening function.  Temp = {0}, LogG = {1}, Metallicity = {2}\n", Temperature, LogG, Metallicity);
            }
            

            // At least two coefficients are needed to fill both U1 and U2; otherwise both keep
            // their previous values.
            if ((function != null) && (function.Coefficients.Length > 1))
            {
                U1 = function.Coefficients[0];
                U2 = function.Coefficients[1];
            }
            else
            {
                // A function with exactly one coefficient matches neither branch below, so it adds
                // no message.
                if (function == null)
                {
                    msg = msg + string.Format("Failed when creating Limb Darkening function\n");
                }
                else if (function.Coefficients.Length < 1)
                {
                    msg = msg + string.Format("Unable to obtain Limb Darkening coefficients\n");
                }
            }

            return msg;
        }


        #endregion
        
    }

    #endregion
}
