/*
 * Loads a grid of limb-darkening coefficient rows from two text files in the application's startup
 * folder and answers lookups by temperature, surface gravity and metallicity. The constructor
 * reads the model list, one grid point per line, then the coefficient file for the sky group's
 * pair, and the i-th coefficient row belongs to the i-th grid point. GetCoefficients snaps each
 * input to a grid point and the point one step up, looks up both rows and returns their
 * element-wise mean, or null if either is absent. Missing files are reported through the errors
 * string rather than thrown.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using System.IO; 
using System.Globalization;
using System.Windows.Forms;

namespace TransitAnalysis
{
    public class LimbDarkeningModel
    {
        #region Declaration Section

        /// <summary>
        /// Grid key, compared against the tenfold integer values that the GetNearest methods
        /// return.
        /// </summary>
        private struct ModelEntry
        {
            public int temperature;
            public int logG;
            public int metallicity;
        }

        /// <summary>
        /// entries and coefficients are parallel lists: index i of one matches index i of the
        /// other, so both files must list grid points in the same order.
        /// </summary>
        private List<ModelEntry> entries = new List<ModelEntry>();
        private List<double[]> coefficients = new List<double[]>();

        #endregion

        /// <summary>
        /// errors collects messages from both reads, where a null result means success; the second
        /// file is read even if the first is missing.
        /// </summary>
        public LimbDarkeningModel(int skyGroup, out string errors)
        {
            string filePath = null;
            errors = "";

            string result = ReadModelFile("models.list");

            if (!String.IsNullOrWhiteSpace(result))
            {
                errors += result;
            }

            // Two sky groups share one file: an even group pairs with the one below and an odd one
            // with the one above, so 7 and 8 both read kepler.ch_07_08.ld.
            if ((skyGroup & 1) == 0)
            {
                filePath = String.Format("kepler.ch_{0:00}_{1:00}.ld", skyGroup - 1, skyGroup);
            }
            else
            {
                filePath = String.Format("kepler.ch_{0:00}_{1:00}.ld", skyGroup, skyGroup + 1);
            }

            result = ReadCoefficientsFile(filePath);

            if (!String.IsNullOrWhiteSpace(result))
            {
                errors += result;
            }
        }

        /// <summary>
        /// Splits on single spaces and drops empty pieces, so runs of spaces act as one separator.
        /// </summary>
        private List<string> GetFragments(string line)
        {
            List<string> fragments = new List<string>();

            foreach (string fragment in line.Split(' '))
            {
                if (!String.IsNullOrWhiteSpace(fragment))
                {
                    fragments.Add(fragment);
                }
            }

            return fragments;
        }

        private string ReadModelFile(string fileName)
        {
            string workingPath = Application.StartupPath;

            string filePath = Path.Combine(workingPath, fileName);

            FileInfo fi = new FileInfo(filePath);

            if (fi.Exists)
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    string s = String.Empty;
                    while ((s = sr.ReadLine()) != null)
                    {
                        // Skips comments and empty lines; any other line must begin with three
                        // integers, or int.Parse throws.
                        if (!s.StartsWith("#") && s.Length > 0)
                        {
                            List<string> fragments = GetFragments(s);

                            ModelEntry me;
                            me.temperature = int.Parse(fragments[0]);
                            me.logG = int.Parse(fragments[1]);
                            me.metallicity = int.Parse(fragments[2]);

                            entries.Add(me);
                        }
                    }
                }

                return null;
            }
            else
            {
                return String.Format("ReadModelFile: file {0} does not exist in directory {1}\n", fileName, workingPath);
            }
        }

        private string ReadCoefficientsFile(string fileName)
        {
            string workingPath = Application.StartupPath;

            string filePath = Path.Combine(workingPath, fileName);

            FileInfo fi = new FileInfo(filePath);

            if (fi.Exists)
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    string s = String.Empty;
                    int lineNumber = 0;

                    while ((s = sr.ReadLine()) != null)
                    {
                        if (!s.StartsWith("#") && s.Length > 0)
                        {
                            List<string> fragments = GetFragments(s);

                            // Lines without exactly 11 values keep their row index with no
                            // coefficients, so later rows stay with their entries.
                            if (fragments.Count == 11)
                            {
                                double[] values = new double[11];
                                int i = 0;

                                foreach (string fragment in fragments)
                                {
                                    // The invariant culture makes a decimal point parse the same
                                    // under any system locale.
                                    values[i] = Double.Parse(fragment, CultureInfo.InvariantCulture);
                                    i++;
                                }

                                coefficients.Add(values);
                            }
                            else
                            {
                                coefficients.Add(null);
                            }

                            lineNumber++;
                        }
                    }
                }

                return null;
            }
            else
            {
                return String.Format("ReadCoefficientsFile: file {0} does not exist in directory {1}\n", fileName, workingPath);
            }
        }

        /// <summary>
        /// Linear search for the first entry matching all three keys; its index selects the
        /// coefficient row, which may be null for a skipped line.
        /// </summary>
        private double[] GetExactCoefficients(int temperature, double logG, double metallicity)
        {
            int i = 0;
            foreach (ModelEntry me in entries)
            {
                if ((me.temperature == temperature) && (me.logG == logG) && (me.metallicity == metallicity))
                {
                    // With the coefficients file missing, or its row skipped, there is no row to
                    // give.
                    return i < coefficients.Count ? coefficients[i] : null;
                }
                i++;
            }

            return null;
        }

        /// <summary>
        /// Rounds down to the 250 K grid, clamped to 3500 through 50000. Example: 5877.6 truncates
        /// to 5877, and 5877 - 127 = 5750.
        /// </summary>
        private int GetNearestTemperature(double temperature)
        {
            if (temperature <= 3500)
            {
                return 3500;
            }
            else if (temperature >= 50000)
            {
                return 50000;
            }
            else
            {
                int t = (int)temperature;

                int r = t % 250;
                return t - r;
            }
        }

        /// <summary>
        /// Returns metallicity times ten on the grid from -25 to 5. Negative values round down to
        /// the grid point below: -0.87 gives -9, then -10. Positive values map to 0, 2 or 5.
        /// </summary>
        private int GetNearestMetallicity(double metallicity)
        {
            if (metallicity <= -2.50)
            {
                return -25;
            }
            else if (metallicity >= 0.5)
            {
                return 5;
            }
            else if (metallicity < 0)
            {
                int m = (int)Math.Floor(metallicity * 10);

                // C# % keeps the dividend's sign, so adding 5 before the second % keeps the
                // remainder in 0 to 4 for negative m.
                int r = (m % 5 + 5) % 5;
                return m - r;
            }
            else if (metallicity < 0.2)
            {
                return 0;
            }
            else if (metallicity < 0.5)
            {
                return 2;
            }
            else
            {
                return 5;
            }
        }

        /// <summary>
        /// Returns logG times ten rounded down to a multiple of 5, clamped to 0 through 50.
        /// Example: 4.38 gives 43, then 40.
        /// </summary>
        private int GetNearestLogG(double logG)
        {
            if (logG <= 0.0)
            {
                return 0;
            }
            else if (logG >= 5.0)
            {
                return 50;
            }
            else
            {
                int g = (int)(logG * 10);

                int r = g % 5;
                return g - r;
            }
        }

        public double[] GetCoefficients(double temperature, double logG, double metallicity)
        {
            int temperatureA = GetNearestTemperature(temperature);
            // Each upper neighbour is one grid step up, clamped to the top of its axis.
            int temperatureB = Math.Min(temperatureA + 250, 50000);

            int logGA = GetNearestLogG(logG);
            int logGB = Math.Min(logGA + 5, 50);

            int metallicityA = GetNearestMetallicity(metallicity);
            int metallicityB = Math.Min(metallicityA + 5, 5);

            // Positive metallicity only takes the grid values 0, 2 and 5, so the step up from 0 is
            // 2.
            if (metallicityA == 0)
            {
                metallicityB = 2;
            }

            // Both corners must exist; the result is their plain mean, so it does not depend on
            // where the input lies inside the cell.
            double[] c1 = GetExactCoefficients(temperatureA, logGA, metallicityA);
            double[] c2 = GetExactCoefficients(temperatureB, logGB, metallicityB);

            if ((c1 != null) && (c2 != null))
            {
                double[] cFinal = new double[11];
                for (int i = 0; i < 11; i++)
                {
                    // Rows of any length other than 11 were stored as null and fail the check
                    // above, so both rows have 11 values here.
                    cFinal[i] = (c2[i] + c1[i]) / 2.0;
                }

                return cFinal;
            }

            return null;
        }
    }
}
