/*
 * Represents a Morgan–Keenan class as a spectral part plus a luminosity part, and answers colour
 * indices, absolute magnitudes, mass and temperature by passing its own string form to a
 * StellarModel. Parsing reads the spectral part with SpectralClass.TryParse and the remainder with
 * LuminosityClass.TryParse. An sd or esd prefix instead fixes the luminosity class at VI.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace KepCurve
{
	public class StellarClass : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		SpectralClass spectralClass = new SpectralClass();
		LuminosityClass luminosityClass = new LuminosityClass();
		/// <summary>
		/// This stays null after the parameterless constructor, and every model-backed property
		/// then throws a NullReferenceException.
		/// </summary>
		StellarModel stellarModel = null;

		public StellarClass()
		{}

		/// <summary>
		/// The model is stored before parsing; any string that TryParse rejects throws.
		/// </summary>
		public StellarClass(String mkClass, StellarModel model)
		{
			StellarClass parsed = null;

			stellarModel = model;
			if (TryParse(mkClass, model, out parsed))
			{
				spectralClass = parsed.spectralClass;
				luminosityClass = parsed.luminosityClass;
			}
			else
			{
				throw new Exception("Illegal spectral class");
			}
		}

		public StellarClass(SpectralClass spectralClass, LuminosityClass luminosityClass, StellarModel model)
		{
			this.spectralClass = spectralClass;
			this.luminosityClass = luminosityClass;
			this.stellarModel = model;
		}

		protected void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public Double BVIndex { get { return stellarModel.GetBVindexFromClass(ToString()); } }
		public Double JKIndex { get { return stellarModel.GetJKindexFromClass(ToString()); } }
		public Double AbsoluteMagnitude { get { return stellarModel.GetMvFromClass(ToString()); } }
		public Double AbsoluteJMagnitude { get { return stellarModel.GetMjFromClass(ToString()); } }
		public Double AbsoluteKMagnitude { get { return stellarModel.GetMkFromClass(ToString()); } }
		public Double Mass { get { return stellarModel.GetMassFromClass(ToString()); } }
		/// <summary>
		/// Radius is not looked up; it is NaN for every class.
		/// </summary>
		public Double Radius { get { return Double.NaN; } }
		public Double Temperature { get { return stellarModel.GetTemperatureFromClass(ToString()); } }

		public static bool TryParse(string value, StellarModel model, out StellarClass mkClass)
		{
			SpectralClass spectralClass = null;
			LuminosityClass luminosityClass = null;
			String extra = null;
			mkClass = null;

			// The prefix is tested on the raw string, so a null value throws here.
			if (value.StartsWith("sd") || value.StartsWith("esd"))
			{
				luminosityClass = new LuminosityClass("VI");
			}

			if (SpectralClass.TryParse(value, out spectralClass, out extra))
			{
				if (luminosityClass != null)
				{
					// With the prefix present, any remaining text after the spectral part is
					// ignored, and the luminosity class stays VI.
					if (String.IsNullOrWhiteSpace(extra))
					{
						// The prefix alone gives the subdwarf class.
						luminosityClass = new LuminosityClass("VI");
					}
					// else it's a luminosity class that we've already made
				}
				else
				{
					// Without the prefix, a luminosity class must parse from the remainder, or the
					// whole parse fails and mkClass stays null.
					if (!LuminosityClass.TryParse(extra, out luminosityClass, out extra))
					{
						return false;
					}
				}
				mkClass = new StellarClass(spectralClass, luminosityClass, model);
				return true;
			}
			return false;
		}

		/// <summary>
		/// This string is the key passed to every StellarModel lookup above.
		/// </summary>
		public override string ToString()
		{
			String prefix = luminosityClass.Class.Prefix();
			if (!String.IsNullOrWhiteSpace(prefix))
			{
				return String.Format("{0}{1}", spectralClass, luminosityClass);
			}
			return String.Format("{0}{1}", spectralClass, luminosityClass);
		}
	}
}
