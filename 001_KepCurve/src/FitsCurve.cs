using System;

namespace KepCurve
{
    /// <summary>
    /// One quarter's measurements for a star. Every array starts null and only the aperture is
    /// created up front, so readers must check for null.
    /// </summary>
    public class FitsCurve
    {
        public String fileName = null;
        public int quarter = 0;
        public int season = 0;
        public int skygroup = 0;
        public double tstart = 0.0;
        public double tstop = 0.0;
        public double[] time = null;
        public float[] rawFlux = null;
        public float[] rawErr = null;
        public float[] corrFlux = null;
        public float[] corrErr = null;
        public double[] pixelCentreX = null;
        public double[] pixelCentreY = null;
        public float[] posCorrX = null;
        public float[] posCorrY = null;
        public Aperture<int> aperture = new Aperture<int>();
        public double[] tpfTime = null;
        public System.Array[] tpfFlux = null;
    }
}
