/*
 * Reads one FITS light-curve file into a holder of public fields. It walks each HDU once and picks
 * a branch by the header's EXTNAME. The PRIMARY header fills the quarter, season and sky group,
 * and the aperture's metadata; it also writes the star's parameters and identifier into the
 * caller's proposal. The LIGHTCURVE binary table fills the per-cadence arrays, and the APERTURE
 * image fills the pixel mask and the sky-coordinate values. A field whose HDU is absent keeps its
 * default of null or zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using nom.tam.fits;

namespace KepCurve
{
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
        /// <summary>
        /// Created up front so that both the PRIMARY and APERTURE branches can set its properties
        /// directly, whichever HDU comes first.
        /// </summary>
        public Aperture<int> aperture = new Aperture<int>();
        public double[] tpfTime = null;
        public System.Array[] tpfFlux = null;

        /// <summary>
        /// Reads one quarter's long-cadence light-curve file: the primary header's quarter, season,
        /// sky group and CCD module, the LIGHTCURVE table and the APERTURE image. The star's
        /// parameters in the primary header go into proposal.
        /// </summary>
        public static FitsCurve Read(string fileName, StellarProposal proposal)
        {
            FitsCurve curve = new FitsCurve();
            curve.fileName = fileName;
            Fits fits = new Fits(new FileInfo(fileName));
            // Branches write separate fields, so HDU order does not matter for them; an HDU whose
            // EXTNAME matches none of the three names is ignored.
            foreach (BasicHDU hdu in fits.Read())
            {
                Header header = hdu.Header;
                string extName = header.GetStringValue("EXTNAME");
                // The `as` cast gives null for any HDU that is not a binary table, and the
                // LIGHTCURVE branch requires non-null, so an image HDU named LIGHTCURVE is skipped
                // instead of failing.
                BinaryTableHDU table = hdu as BinaryTableHDU;
                if (extName == "PRIMARY")
                {
                    curve.quarter = header.GetIntValue("QUARTER");
                    curve.season = header.GetIntValue("SEASON");
                    curve.skygroup = header.GetIntValue("SKYGROUP");
                    curve.aperture.Quarter = curve.quarter;
                    curve.aperture.Season = curve.season;
                    curve.aperture.CCD = header.GetIntValue("MODULE");
                    curve.aperture.CCDOutput = header.GetIntValue("OUTPUT");
                    // The explicit cast throws InvalidCastException if the primary HDU is not an
                    // ImageHDU.
                    StellarProposal.ReadStellarParameters(proposal, (ImageHDU)hdu);
                    string identifier = header.GetStringValue("OBJECT");
                    // A blank or whitespace OBJECT value falls back to KEPLERID. For example,
                    // OBJECT "  " gives the KEPLERID string as the identifier.
                    proposal.Identifier = String.IsNullOrWhiteSpace(identifier) ? header.GetStringValue("KEPLERID") : identifier;
                    // Copied after proposal.Identifier is resolved, so the aperture carries the
                    // same fallback value.
                    curve.aperture.Identifier = proposal.Identifier;
                }
                else if (extName == "LIGHTCURVE" && table != null)
                {
                    curve.tstart = header.GetDoubleValue("TSTART");
                    curve.tstop = header.GetDoubleValue("TSTOP");
                    // Each cast fixes the column's element type: double for TIME and the
                    // centroids, float for the fluxes and position corrections. A column stored
                    // differently throws InvalidCastException. All arrays are indexed by the same
                    // table row.
                    curve.time = (double[])table.GetColumn("TIME");
                    curve.rawFlux = (float[])table.GetColumn("SAP_FLUX");
                    curve.rawErr = (float[])table.GetColumn("SAP_FLUX_ERR");
                    curve.corrFlux = (float[])table.GetColumn("PDCSAP_FLUX");
                    curve.corrErr = (float[])table.GetColumn("PDCSAP_FLUX_ERR");
                    curve.pixelCentreX = (double[])table.GetColumn("MOM_CENTR1");
                    curve.pixelCentreY = (double[])table.GetColumn("MOM_CENTR2");
                    curve.posCorrX = (float[])table.GetColumn("POS_CORR1");
                    curve.posCorrY = (float[])table.GetColumn("POS_CORR2");
                }
                else if (extName == "APERTURE")
                {
                    // The image data is taken as an array of rows, one inner array per pixel row.
                    curve.aperture.PixelArray = (Array[])((ImageHDU)hdu).Data;
                    curve.aperture.CCDColumn = header.GetIntValue("CRVAL1P");
                    curve.aperture.CCDRow = header.GetIntValue("CRVAL2P");
                    curve.aperture.RightAscension = header.GetDoubleValue("CRVAL1");
                    curve.aperture.Declination = header.GetDoubleValue("CRVAL2");
                    curve.aperture.RightAscensionDelta = header.GetDoubleValue("CDELT1");
                    curve.aperture.DeclinationDelta = header.GetDoubleValue("CDELT2");
                    // The 2x2 matrix is stored row by row: PC1_1 and PC1_2 first, then PC2_1 and
                    // PC2_2.
                    curve.aperture.Transform = new List<List<double>> {
                        new List<double> { header.GetDoubleValue("PC1_1"), header.GetDoubleValue("PC1_2") },
                        new List<double> { header.GetDoubleValue("PC2_1"), header.GetDoubleValue("PC2_2") } };
                }
            }
            fits.Close();
            return curve;
        }
    }
}
