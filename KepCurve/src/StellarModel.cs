/*
 * Describes a star from two sources: a table row of model parameters, and a proposal holding
 * observed SDSS and 2MASS magnitudes plus an extinction value. Table-backed properties read the
 * row in model, which subclasses must assign, and lookups by class string scan modelParameters,
 * which subclasses fill. Intrinsic magnitudes subtract Av times a per-band ratio from the observed
 * value. Static helpers give estimates from mass and temperature: radius, surface gravity,
 * luminosity, absolute magnitude and blackbody colour.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace KepCurve
{
	public abstract class StellarModel : INotifyPropertyChanged
	{
		public abstract double Radius { get; }
		
		public abstract double Metallicity { get; }
		
		public abstract double ChiSquared { get; }
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Null until a subclass assigns it, so every table-backed property below needs it set
		/// first.
		/// </summary>
		protected BVentry model;
		
		//model from general parameters
		
			public virtual double Temperature {
				get{return model.Teff;}
			}
			
			public virtual double Mass {
				get{return model.Msun;}
			}
			
			public virtual double LogG {
				// Comes from the row's mass through the radius estimate, not from a stored gravity
				// value.
				get{return EstimateLogG(model.Msun);}
			}
			
			//model from classification index within general parameters
			
			public virtual double BVIndex {
				get {return model.BV;}
			}
			
			/// <summary>
			/// Defaults to true; only the two-argument constructor changes it.
			/// </summary>
			protected bool from2MASSphotometry = true;
			
			/// <summary>
			/// Only the parameterised constructors set this; until then every observed and
			/// intrinsic magnitude property would dereference null.
			/// </summary>
			protected StellarProposal proposal = null;
			
			//observed photometry
			
			public virtual double Gobserved {
				get {return proposal.SdssGmagnitude;}
			}
			
			public virtual double Gintrinsic {
				get {return gIntrinsic(proposal.SdssGmagnitude, proposal.AvExtinction);}
			}
			
			public virtual double Robserved {
				get {return proposal.SdssRmagnitude;}
			}
			
			public virtual double Rintrinsic {
				get {return rIntrinsic(proposal.SdssRmagnitude, proposal.AvExtinction);}
			}
			
			public virtual double Iobserved {
				get {return proposal.SdssImagnitude;}
			}
			
			public virtual double Iintrinsic {
				get {return iIntrinsic(proposal.SdssImagnitude, proposal.AvExtinction);}
			}
			
			public virtual double Zobserved {
				get {return proposal.SdssZmagnitude;}
			}
			
			public virtual double Zintrinsic {
				get {return zIntrinsic(proposal.SdssZmagnitude, proposal.AvExtinction);}
			}
			
			public virtual double Jobserved {
				get {return proposal.Jmagnitude2MASS;}
			}
			
			public virtual double Jintrinsic {
				get {return jIntrinsic(proposal.Jmagnitude2MASS, proposal.AvExtinction);}
			}
			
			public virtual double Hobserved {
				get {return proposal.Hmagnitude2MASS;}
			}
			
			public virtual double Hintrinsic {
				get {return hIntrinsic(proposal.Hmagnitude2MASS, proposal.AvExtinction);}
			}
			
			public virtual double Kobserved {
				get {return proposal.Kmagnitude2MASS;}
			}
			
			public virtual double Kintrinsic {
				get {return kIntrinsic(proposal.Kmagnitude2MASS, proposal.AvExtinction);}
			}
			
			//model classification from built in classification key
			
			public virtual double JKIndex {
				// J-K is the sum of the two stored colours because (J-H)+(H-K) = J-K.
				get {return model.JH + model.HK;}
			}
			
			public virtual double JHIndex {
				get {return model.JH;}
			}
			
			public virtual double HKIndex {
				get {return model.HK;}
			}
			
			//model from absolute magnitudes
			
			public virtual double Mv {
				get {return model.Mv;}
			}
			
			public virtual double Mj {
				get {return model.M_J;}
			}
			
			public virtual double Mk {
				get {return model.M_K;}
			}
			
			//model from classification ambiguity
			
			protected double fraction = double.NaN;
			
			protected int minIndex = -1;
			
			protected StellarClass minClass = null;
			
			protected int maxIndex = -1;
			
			protected StellarClass maxClass = null;
			
			public virtual StellarClass MinClass {
				get {return minClass;}
			}
			
			public virtual StellarClass MaxClass {
				get {return maxClass;}
			}
			
		//constructors
			
		public StellarModel()
		{
		}
		
		public StellarModel(StellarProposal proposal)
		{
			this.proposal = proposal;
		}
		
		public StellarModel(StellarProposal proposal, bool from2MASSphotometry)
		{
			this.proposal = proposal;
			this.from2MASSphotometry = from2MASSphotometry;
		}
		
		//property changed
			
		protected void NotifyPropertyChanged(String propertyName)
		{
			// With no subscribers the event is null, so the call does nothing.
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		//intrinsic values
		
			protected double gIntrinsic(double gObserved, double Av)
			{
				// Each band scales the V-band extinction Av by its own ratio and subtracts it,
				// giving a brighter, smaller intrinsic magnitude for positive Av.
				return gObserved - Av * Constants.AvToAg;
			}
			
			protected double rIntrinsic(double rObserved, double Av)
			{
				return rObserved - Av * Constants.AvToAr;
			}
			
			protected double iIntrinsic(double iObserved, double Av)
			{
				return iObserved - Av * Constants.AvToAi;
			}
			
			protected double zIntrinsic(double zObserved, double Av)
			{
				return zObserved - Av * Constants.AvToAz;
			}
			
			protected double jIntrinsic(double jObserved, double Av)
			{
				return jObserved - Av * Constants.AvToAj;
			}
			
			protected double hIntrinsic(double hObserved, double Av)
			{
				return hObserved - Av * Constants.AvToAh;
			}
			
			protected double kIntrinsic(double kObserved, double Av)
			{
				return kObserved - Av * Constants.AvToAk;
			}
		
		//estimation methods
			
			private static double EstimateLogG(double mass)
			{
				//Sun logg = 4.437;
				double radius = EstimateRadius(mass);
				// Uses g proportional to M/R² in solar units, shifted by the solar log g. For mass
				// 1, radius is 1 and both log terms are 0, so the result is LogGSol.
				return Math.Log10(mass) - 2.0 * Math.Log10(radius) + Constants.LogGSol;
			}
			
			/// <summary>
			/// Modeled: StarDate
			/// </summary>
			/// <param name="mass"> in Msun</param>
			/// <returns>Radius/Rsun</returns>
			private static double EstimateRadius(double mass)
			{
				// Piecewise inversion of mass-radius power laws. Mass 20 gives 20^(1/2.11), about
				// 4.14; mass 4 gives 4^(1/1.26), about 3.00; mass 0.5 gives 0.5^0.9, about 0.54.
				if(mass >= 20.0) //mass/Msun = (radius/Rsun)^2.11;
					return Math.Pow(mass, 1.0/2.11);
				else if (mass >= 2.0) //mass/Msun = (radius/Rsun)^1.26; 
					return Math.Pow(mass, 1.0/1.26);
				else return Math.Pow(mass, .9); //mass = (radius/Rsun)^(1/.9)
			}
			
			/// <summary>
			/// Modeled from StarDate B-V Indices
			/// </summary>
			/// <param name="temperature">Temperature</param>
			/// <returns>B-V Estimation</returns>
			private static double EstimateBVIndex(double temperature)
			{
				double logTemperature = Math.Log10(temperature);
				// Linear in log T up to the threshold and quadratic above it. For 5800 K, log T is
				// about 3.763, so B-V = -3.684*3.763 + 14.551, about 0.69.
				if(logTemperature <= 3.961)
					return - 3.684 * logTemperature + 14.551;
				else return 3.44 * Math.Pow(logTemperature, 2) - 3.402 * logTemperature + 8.037;
			}
		
		//blackbody radiation
		
			private static double BlackbodyRadiation(double lambda, double t)
			{
				const double h = Constants.PlanckConstant;
				const double k = Constants.BoltzmannConstant;
				const double c = Constants.SpeedOfLight;
			
				// Planck energy density per unit wavelength, 8πhc/λ⁵ divided by (e^(hc/λkT) - 1).
				// Lambda must be in the same length unit as the constants, so Intensity converts
				// from angstroms first.
				double c1 =  h * c / (k * t * lambda);
				double c2 =  8 * Math.PI * h * c / Math.Pow(lambda, 5);
			
				return c2 * (1.0 / (Math.Exp(c1)-1.0));
			}
			
			public static double BlackbodyBVIndex(double temperature)
			{
				const double vWavelength = Constants.VisualWavelength;
				const double bWavelength = 4420.0;
				
				double vIntensity = Intensity(vWavelength, temperature);
				double bIntensity = Intensity(bWavelength, temperature);
				
				// Units cancel in the ratio. A hotter star has relatively more B intensity, so the
				// ratio and the index fall, going negative for blue stars.
				return 2.5 * Math.Log10(vIntensity / bIntensity);
			}
		
		//luminosity
			
			private static double LuminosityFromRadiusAndTemperature(double radius, double temperature)
			{
				// R²T⁴ with no Stefan-Boltzmann constant, so the result is only proportional to
				// luminosity.
				return radius * radius * Math.Pow(temperature, 4);
			}
			
			
			/// <summary>
			/// Mass-luminosity relation
			/// </summary>
			/// <param name="mass"> in Msun</param>
			/// <returns> luminosity in Lsun</returns>
			private static double LuminosityFromMass(double mass)
			{
				// Four mass-luminosity power laws split at 0.43, 2 and 20 solar masses. Mass 1
				// gives 1; mass 10 gives 1.5*10^3.5, about 4743; above 20 the result is linear in
				// mass.
				if(mass < .43)
					return .23*Math.Pow(mass, 2.3);
				else if(mass < 2.0)
					return 1.0*Math.Pow(mass, 4);
				else if(mass < 20.0)
					return 1.5*Math.Pow(mass, 3.5);
				else return 1.0*mass;
			}
			
		//absolute magnitude
			
			private static double AbsoluteMagnitudeFromLuminosity(double luminosity)
			{
				// Each factor of 100 in luminosity lowers the magnitude by 5, so L = 100 gives the
				// solar value minus 5.
				return Constants.AbsoluteMagnitudeSol - 2.5*Math.Log10(luminosity);
			}
		
		/// <summary>
		/// Linear scan that returns the first row whose classification equals clss exactly,
		/// case-sensitive. Duplicate classes resolve to the earliest row; no match or an empty list
		/// gives NaN. The Get*FromClass methods below follow the same pattern, each returning a
		/// different column.
		/// </summary>
		public virtual double GetBVindexFromClass(string clss)
		{
			foreach(BVentry bve in modelParameters)
			{
				if(bve.Classification == clss) return bve.BV;
			}
			return double.NaN;
		}
		
		/// <summary>
		/// Returns J-K as the sum of the row's J-H and H-K.
		/// </summary>
		public virtual double GetJKindexFromClass(string clss)
		{
			foreach(BVentry bve in modelParameters)
			{
				if(bve.Classification == clss) return bve.JH + bve.HK;
			}
			return double.NaN;
		}
		
		public virtual double GetMvFromClass(string clss)
		{
			foreach(BVentry bve in modelParameters)
			{
				if(bve.Classification == clss) return bve.Mv;
			}
			return double.NaN;
		}
		
		public virtual double GetMjFromClass(string clss)
		{
			foreach(BVentry bve in modelParameters)
			{
				if(bve.Classification == clss) return bve.M_J;
			}
			return double.NaN;
		}
		
		public virtual double GetMkFromClass(string clss)
		{
			foreach(BVentry bve in modelParameters)
			{
				if(bve.Classification == clss) return bve.M_K;
			}
			return double.NaN;
		}
		
		public virtual double GetMassFromClass(string clss)
		{
			foreach(BVentry bve in modelParameters)
			{
				if(bve.Classification == clss) return bve.Msun;
			}
			return double.NaN;
		}
		
		public virtual double GetTemperatureFromClass(string clss)
		{
			foreach(BVentry bve in modelParameters)
			{
				if(bve.Classification == clss) return bve.Teff;
			}
			return double.NaN;
		}
		
		public static double Intensity(double angstroms, double temperature)
		{
			// Converts angstroms to metres (1 Å = 1e-10 m) before evaluating the Planck function.
			return BlackbodyRadiation(angstroms*1e-10, temperature);
		}
		
		public abstract XYSeries HertzsprungRussellSeries();
		
		public abstract XYSeries LowMassHertzsprungRussellSeries();
		
		/// <summary>
		/// Starts empty, so every class lookup returns NaN until a subclass adds rows.
		/// </summary>
		protected List<BVentry> modelParameters = new List<BVentry>();
		
		public static List<ExampleStar> ExampleStars()
		{
			// Builds a new list on each call, so callers can change it without affecting later
			// results.
			List<ExampleStar> exampleStars = new List<ExampleStar>{
				new ExampleStar("Sirius A", "Alpha Canis Major", 1.42, new SpectralClass(@"A1Vm"))
			};
			return exampleStars;
		}
	}
}
