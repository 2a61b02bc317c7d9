/*
 * Holds one star's project: its stellar parameters, light curves, planets, marked transits and
 * exclusion windows. It saves them as a UTF-16 XML file plus one CSV per light curve, and loads
 * them the same way. Load deserializes into a temporary Star, copies its fields across, relinks
 * and reads each curve, upgrades older file versions, then runs fix-ups on the proposal, planets
 * and transits and shows any messages they return. The transit queries scan the marked Transits
 * list first and, in most of them, fall back to each Planet's own prediction, so a marked transit
 * takes precedence over a predicted one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Xml;

namespace KepCurve
{
	[XmlRootAttribute("Star")]
	public class Star : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		private String project = "";
		/// <summary>
		/// A file without a version attribute keeps this "1.0", so it goes through the old-file
		/// upgrade in Load.
		/// </summary>
		private String fileVersion = "1.0";
		private StellarProposal proposal = new StellarProposal();
		/// <summary>
		/// RawCurves is XmlIgnore, so these are never saved, and Load replaces this list with the
		/// deserialized instance's list, which is empty.
		/// </summary>
		private SortableBindingList<FitsCurve> rawCurves = new SortableBindingList<FitsCurve>();
		private SortableBindingList<LightCurve> curves = new SortableBindingList<LightCurve>();
		private SortableBindingList<Planet> planets = new SortableBindingList<Planet>();
		private SortableBindingList<Transit> transits = new SortableBindingList<Transit>();
		private SortableBindingList<Exclusion> exclusions = new SortableBindingList<Exclusion>();

		public Star()
		{ }
		/// <summary>
		/// The XML proxy properties below return null from their getters, so XmlSerializer writes
		/// none of them on save; they only feed values from a file into the proposal on load. Text
		/// is parsed with the current culture's number format, and blank text is skipped, leaving
		/// the proposal's value unchanged. This Temperatue element and the Temperature element
		/// below write the same field.
		/// </summary>
		[XmlElement("Temperatue")]
		public string TemperatueXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.Temperature = Double.Parse(value); NotifyPropertyChanged("Temperature"); NotifyPropertyChanged("TemperatureXML"); } } }
		[XmlElement("SkyGroup")]
		public string SkyGroupXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.SkyGroup = Int32.Parse(value); NotifyPropertyChanged("StartTimeXML"); } } }
		[XmlElement("Magnitude")]
		public string MagnitudeXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.KeplerMagnitude = Double.Parse(value); NotifyPropertyChanged("MagnitudeXML"); } } }
		[XmlElement("GRColour")]
		public string GRColourXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.GRColour = Double.Parse(value); NotifyPropertyChanged("GRColour"); } } }
		[XmlElement("JKColour")]
		public string JKColourXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.JKColour = Double.Parse(value); NotifyPropertyChanged("JKColour"); } } }
		[XmlElement("GKColour")]
		public string GKColourXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.GKColour = Double.Parse(value); NotifyPropertyChanged("GKColour"); } } }
		[XmlAttribute("id")]
		public string IdentifierXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.Identifier = value; NotifyPropertyChanged("IdentifierXML"); } } }
		[XmlElement("RightAscension")]
		public string RightAscensionXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.RightAscension = Double.Parse(value); NotifyPropertyChanged("RightAscensionXML"); } } }
		[XmlElement("Declination")]
		public string DeclinationXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.Declination = Double.Parse(value); NotifyPropertyChanged("DeclinationXML"); } } }
		[XmlElement("Temperature")]
		public string TemperatureXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.Temperature = Double.Parse(value); NotifyPropertyChanged("TemperatureXML"); } } }
		[XmlElement("LogG")]
		public string LogGXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.LogG = Double.Parse(value); NotifyPropertyChanged("LogGXML"); } } }
		[XmlElement("Metallicity")]
		public string MetallicityXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.Metallicity = Double.Parse(value); NotifyPropertyChanged("MetallicityXML"); } } }
		[XmlElement("Radius")]
		public string RadiusXML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.Radius = Double.Parse(value); NotifyPropertyChanged("Radius"); NotifyPropertyChanged("MassXML"); } } }
		[XmlElement("U1")]
		public string U1XML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.U1 = Double.Parse(value); NotifyPropertyChanged("U1XML"); } } }
		[XmlElement("U2")]
		public string U2XML { get { return null; } set { if (!String.IsNullOrWhiteSpace(value)) { proposal.U2 = Double.Parse(value); NotifyPropertyChanged("U2XML"); } } }
		[XmlAttribute("proj")]
		public String Project { get { return project; } set { if (project != value) { project = value; NotifyPropertyChanged("Project"); } } }
		/// <summary>
		/// The getter always returns Constants.FileVersion, so a save stamps the current format,
		/// while the setter records what the file said into fileVersion, which Load copies and then
		/// checks through FileVersion.
		/// </summary>
		[XmlAttribute("version")]
		public String Version { get { return Constants.FileVersion; } set { if (fileVersion != value) { fileVersion = value; NotifyPropertyChanged("Version"); } } }
		[XmlIgnore]
		public String FileVersion { get { return fileVersion; } }
		/// <summary>
		/// If a StellarProposal element comes after the flat elements above, this setter swaps in a
		/// new object and the values they wrote into the old one are lost.
		/// </summary>
		[XmlElement("StellarProposal")]
		public StellarProposal StellarProposal { get { return proposal; } set { if (proposal != value) { proposal = value; NotifyPropertyChanged("StellarProposal"); } } }
		[XmlIgnore]
		public SortableBindingList<FitsCurve> RawCurves { get { return rawCurves; } }
		/// <summary>
		/// Each item is written as a repeated Curve element directly under Star, with no wrapping
		/// list element; Planet, Transit and Exclusion work the same way.
		/// </summary>
		[XmlElement("Curve")]
		public SortableBindingList<LightCurve> Curves { get { return curves; } set { curves = value; } }
		[XmlElement("Planet")]
		public SortableBindingList<Planet> Planets { get { return planets; } set { planets = value; } }
		[XmlElement("Transit")]
		public SortableBindingList<Transit> Transits { get { return transits; } set { transits = value; } }
		[XmlElement("Exclusion")]
		public SortableBindingList<Exclusion> Exclusions { get { return exclusions; } set { exclusions = value; } }

		protected void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Returns the first raw curve for the quarter, or null when none matches.
		/// </summary>
		public FitsCurve GetFitsCurveForQuarter(int quarter)
		{
			foreach(FitsCurve f in rawCurves)
			{
				if(f.quarter == quarter)
				{
					return f;
				}
			}
			return null;
		}

		/// <summary>
		/// Only curves built from exactly one quarter match: a curve covering quarters 2 and 3 is
		/// not returned for 2, and the result is null unless a curve for quarter 2 alone exists.
		/// </summary>
		public LightCurve GetCurveForQuarter(int quarter)
		{
			foreach (LightCurve f in curves)
			{
				if ((f.Quarters.Count == 1) && f.Quarters.Contains(quarter))
				{
					return f;
				}
			}
			return null;
		}

		public Planet GetPlanetByID(String identifier)
		{
			foreach (Planet p in Planets)
			{
				if(p.Identifier == identifier)
				{
					return p;
				}
			}
			return null;
		}

		/// <summary>
		/// True if any marked transit covers the time or any planet predicts one there; exclusion
		/// windows are not consulted.
		/// </summary>
		public bool InAnyTransit(double time)
		{
			foreach (Transit transit in Transits)
			{
				if (transit.InTransit(time))
				{
					return true;
				}
			}
			foreach (Planet planet in Planets)
			{
				if (planet.InTransit(time))
				{
					return true;
				}
			}
			return false;
		}

		public bool InAnyMarkedTransit(double time)
		{
			foreach (Transit transit in Transits)
			{
				if (transit.InTransit(time))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only the first marked transit covering the time decides; it counts as orphan when its
		/// PlanetID matches no planet in Planets.
		/// </summary>
		public bool InOrphanTransit(double time)
		{
			foreach (Transit transit in Transits)
			{
				if (transit.InTransit(time))
				{
					Planet p = GetPlanetByID(transit.PlanetID);
					if (p == null)
						return true;
					return false;			// In a known planet - not orphan
				}
			}
			return false;				// can't be orphan if we're not in one
		}

		/// <summary>
		/// A marked transit of p returns true at once; otherwise, including when the time lies in
		/// another planet's marked transit, the answer is p's own prediction.
		/// </summary>
		public bool InAnyTransit(double time, Planet p)
		{
			// check if we're in a marked planet transit
			foreach (Transit transit in Transits)
			{
				if (transit.InTransit(time))
				{
					Planet q = GetPlanetByID(transit.PlanetID);
					if (q == p)
					{
						return true;
					}
				}
			}
			// if there are no marked transits, check the predicted ones
			return p.InTransit(time);
		}

		/// <summary>
		/// The first marked transit covering the time decides, so a later overlapping transit of p
		/// in the list is never reached.
		/// </summary>
		public bool InMarkedTransit(double time, Planet p)
		{
			foreach (Transit transit in Transits)
			{
				if (transit.InTransit(time))
				{
					Planet q = GetPlanetByID(transit.PlanetID);
					if (q == p)
					{
						return true;
					}
					return false;			// In a different planet - not just ours
				}
			}
			return false;				// Can't be just planet if we're not in one
		}

		/// <summary>
		/// Only a marked transit that belongs to p rules out a predicted one; a marked transit of
		/// another planet does not.
		/// </summary>
		public bool InPredictedTransit(double time, Planet p)
		{
			foreach (Transit transit in Transits)
			{
				if (transit.InTransit(time))
				{
					Planet q = GetPlanetByID(transit.PlanetID);
					if (q == p)
					{
						return false;		// Would be a matched transit not predicted
					}
				}
			}
			return p.InTransit(time);			// could be predicted transit
		}

		/// <summary>
		/// Marked transits are checked before predictions. When the covering marked transit names
		/// an unknown planet, the result is true with planet left null. transit stays null on every
		/// path.
		/// </summary>
		public bool InTransit(double time, out Planet planet, out Transit transit)
		{
			planet = null;
			transit = null;
			foreach (Transit _transit in Transits)
			{
				if (_transit.InTransit(time))
				{
					Planet p = GetPlanetByID(_transit.PlanetID);
					if(p != null)
					{
						planet = p;					// We don't return the transit
					}
					return true;
				}
			}
			foreach (Planet _planet in Planets)
			{
				if (_planet.InTransit(time))
				{
					planet = _planet;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same as the first loop of InTransit, without the fallback to predictions.
		/// </summary>
		public bool InMarkedTransit(double time, out Planet planet, out Transit transit)
		{
			planet = null;
			transit = null;
			foreach (Transit _transit in Transits)
			{
				if (_transit.InTransit(time))
				{
					Planet p = GetPlanetByID(_transit.PlanetID);
					if (p != null)
					{
						planet = p;
					}
					return true;
				}
			}
			return false;
		}

		public bool InPredictedTransit(double time, out Planet planet)
		{
			planet = null;
			foreach (Planet _planet in Planets)
			{
				if (_planet.InTransit(time))
				{
					planet = _planet;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An exclusion window is tested with the same InTransit check as a transit.
		/// </summary>
		public bool InExclusion(double time)
		{
			foreach(Exclusion exclusion in Exclusions)
			{
				if(exclusion.InTransit(time))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Takes the largest Duration over planets and marked transits: durations 0.1, 0.25 and 0.2
		/// give 0.25. With neither present, Double.MinValue is returned rather than zero.
		/// </summary>
		public double MaxTransitDuration()
		{
			double duration = Double.MinValue;

			foreach (Planet p in planets)
			{
				if (p.Duration > duration) duration = p.Duration;
			}
			foreach (Transit t in transits)
			{
				if (t.Duration > duration) duration = t.Duration;
			}
			return duration;
		}

		// Count the number of transits of a planet in _this_ object.  For multiple planet systems we must
		// only count transits of the nominated planet

		public int NumberOfTransits(Planet planet)
		{
			int transitCount = 0;

			foreach (Transit t in Transits)
			{
				if (t.PlanetID == planet.Identifier)
				{
					transitCount++;
				}
			}

			return transitCount;
		}

		/// <summary>
		/// Like NumberOfTransits, but it counts only transits flagged Complete.
		/// </summary>
		public int NumberOfCompleteTransits(Planet planet)
		{
			int transitCount = 0;

			foreach (Transit t in Transits)
			{
				if (t.PlanetID == planet.Identifier && t.Complete)
				{
					transitCount++;
				}
			}
			return transitCount;
		}

		public void Save(string filename)
		{
			// Before the file is truncated, the existing one is copied to the same name with "$"
			// appended, overwriting any earlier backup.
			FileInfo file = new System.IO.FileInfo(filename);
			if (file.Exists)
			{
				file.CopyTo(filename + "$", true);
			}

			XmlSerializer serializer = new XmlSerializer(typeof(Star));
			// UTF-16 here must match the Encoding.Unicode reader in Load.
			using (System.IO.TextWriter writer = new System.IO.StreamWriter(@filename, false, System.Text.Encoding.Unicode))
			{
				serializer.Serialize(writer, this);
				writer.Close();
			}

			// The CSVs are written after the XML, so a failure partway leaves a new XML file
			// beside some older CSVs.
			foreach (LightCurve curve in Curves)
			{
				curve.WriteCSV();
			}
		}

		public void Load(String filename)
		{
			Type[] extraTypes = { };
			XmlSerializer serializer = new XmlSerializer(typeof(Star), extraTypes);

			// The handlers are attached before Deserialize so that they see every unknown item in
			// the file.
			serializer.UnknownElement += new XmlElementEventHandler(serializer_UnknownElement);
			serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
			serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);
			serializer.UnreferencedObject += new UnreferencedObjectEventHandler(serializer_UnreferencedObject);
			using (System.IO.FileStream fileStream = new System.IO.FileStream(@filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				using (System.IO.StreamReader reader = new System.IO.StreamReader(fileStream, System.Text.Encoding.Unicode))
				{
					// XmlSerializer builds a fresh Star, so its fields are copied into this one;
					// they are assigned directly, so no PropertyChanged events fire for them.
					Star instance = (Star)serializer.Deserialize(reader);
                   
					this.curves = instance.curves;
					this.proposal = instance.proposal;
					this.planets = instance.planets;
					this.project = instance.project;
					this.rawCurves = instance.rawCurves;
					this.transits = instance.transits;
					this.exclusions = instance.exclusions;
					this.fileVersion = instance.fileVersion;
				}
				fileStream.Close();
			}

			foreach (LightCurve curve in Curves)
			{
				// Each curve is linked back to this star before its CSV data is read.
				curve.Fixup(this);
                curve.ReadCSV();
			}
			switch (FileVersion)
			{
				//                Hack to import pre mk.V files
				case "1.5":
				// Versions 1.0 to 1.5, including files that have no version attribute, re-read the
				// aperture details from each curve and reconcile SkyGroup before the stellar
				// parameters are cleared.
				case "1.4":
				case "1.3":
				case "1.2":
				case "1.1":
				case "1.0":
					System.Windows.Forms.MessageBox.Show(string.Format("Old file version {0} detected; re-reading stellar parameters", FileVersion));

					// copy the parameters from the lightcurve file headers (if not guessed again later)
					foreach (LightCurve curve in Curves)
					{
						curve.ReadApertureDetails(this);
						// With a star SkyGroup of 5 and a curve SkyGroup of 0, the curve takes 5.
						// With a star SkyGroup of 0 and a curve SkyGroup of 12, the star takes 12.
						// When both are non-zero, neither changes.
						if ((curve.SkyGroup == 0) && (proposal.SkyGroup != 0))
						{
							curve.SkyGroup = proposal.SkyGroup;
						}
						else
							if ((proposal.SkyGroup == 0) && (curve.SkyGroup != 0))
							{
								proposal.SkyGroup = curve.SkyGroup;
							}
					}

					// Don't copy the stellar parameters (we'll do that later)
					proposal.Temperature = Double.NaN;
					proposal.Radius = Double.NaN;
					proposal.LogG = Double.NaN;
					proposal.Metallicity = Double.NaN;
					proposal.U1 = Double.NaN;
					proposal.U2 = Double.NaN;
					break;
				default:
					break;
			}


			// Messages from the proposal, then from each planet and each transit that fails its
			// fix-up, are concatenated and shown once.
			String messages = Fixup();

			foreach (Planet planet in Planets)
			{
				String message;
				if (!planet.Fixup(this, out message))
				{
					messages = messages + message;
				}
			}

			foreach (Transit transit in Transits)
			{
				String message;
				if (!transit.Fixup(this, out message))
				{
					messages = messages + message;
				}
			}

			if (messages.Length > 0)
			{
				messages = messages + "\nEdit data on the \"Star\" tab if better parameters can be deduced";
				System.Windows.Forms.MessageBox.Show(messages);
			}
		}

		/// <summary>
		/// A SkyGroup below 1 takes the first positive value among the curves: star 0 with curves
		/// 0, 7 and 9 gives 7. If no curve has one, it stays as it was.
		/// </summary>
		public String Fixup()
		{
			// SkyGroup lost from [Star->Curve], find it in curves

			if (proposal.SkyGroup < 1) {
				foreach (LightCurve lc in Curves) { 
					if (lc.SkyGroup > 0) { 
						proposal.SkyGroup = lc.SkyGroup; 
						break; 
					} 
				}
			}
			// fixup the star parameters
			return proposal.Fixup();
		}
		void serializer_UnreferencedObject(object sender, UnreferencedObjectEventArgs e)
		{
			// Thrown inside Deserialize, this stops Load before the field copy, so the star keeps
			// its previous contents.
			throw new FileLoadException("Unreferend Object:" + e.UnreferencedId + "='" + e.UnreferencedObject.ToString() + "'");
		}
		void serializer_UnknownElement(object sender, XmlElementEventArgs e)
		{
			string outerType = "N/A";

			if (e.ObjectBeingDeserialized != null)
			{
				outerType = e.ObjectBeingDeserialized.GetType().FullName;
			}
			XmlElement elem = e.Element;
			// UseRaw elements are ignored silently; other unknown elements are only logged to the
			// console, and loading continues.
			if (elem.LocalName != "UseRaw")
				Console.WriteLine("({0},{1}) Unknown Element {2}:{3}= '{4}', type: {5}", e.LineNumber, e.LinePosition, elem.NamespaceURI, elem.LocalName, elem.InnerXml, outerType);
		}

		protected void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
		{
			string outerType = "N/A";

			if (e.ObjectBeingDeserialized != null)
			{
				outerType = e.ObjectBeingDeserialized.GetType().FullName;
			}
			if (e.LocalName != "UseRaw")
				Console.WriteLine("({0},{1}) Unknown Node type {2} {3}:{4}= '{5}', type {6}", e.LineNumber, e.LinePosition, e.NodeType.ToString(), e.NamespaceURI, e.LocalName, e.Text, outerType);
		}

		protected void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
		{
			string outerType = "N/A";

			if (e.ObjectBeingDeserialized != null)
			{
				outerType = e.ObjectBeingDeserialized.GetType().FullName;
			}
			XmlAttribute attr = e.Attr;
			// Unknown attributes are always logged, with no name excluded.
			Console.WriteLine(String.Format("({0},{1}) Unknown attribute {2}:{3}= '{4}', type {5}", e.LineNumber, e.LinePosition, attr.NamespaceURI, attr.LocalName, attr.Value, outerType));
		}

	}
}
