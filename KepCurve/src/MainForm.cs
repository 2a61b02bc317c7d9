/*
 * Main window of the star project tool: it holds one Star, and BindStar hands its curves, planets,
 * transits and exclusions to the list box and grids. Importing a folder, opening a project and
 * starting up all go through BindStar, and Replot redraws the selected curve after each edit.
 * Replot splits the curve's points into coloured series by marked transit, predicted transit or
 * exclusion. Detrending runs on a BackgroundWorker that reads the curves stored in detrendCurves.
 * Choosing an aperture pixel plots that pixel's flux, and the plot and pixel charts pass their X
 * ruler positions to each other. Errors go to message boxes through Run, Report and the thread
 * exception handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace KepCurve
{
    /// <summary>
    /// The main window: a star's curves, their plots and processing, its planets, transits and
    /// exclusions, its stellar parameters and its aperture pixels.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Replot compares SelectedItem with these texts, so they must differ from every
        /// YAxisType's display text.
        /// </summary>
        private const string fitsCorrected = "FITS corrected flux";
        private const string fitsRaw = "FITS raw flux";
        private const string phaseFolded = "Phase folded";

        /// <summary>
        /// Never null: it starts as an empty Star and is only replaced through BindStar, which
        /// rebinds every control to the new one.
        /// </summary>
        private Star star = new Star();
        /// <summary>
        /// Set on the UI thread just before RunWorkerAsync and read by DoWork on the worker thread.
        /// It is a list built for that run, so changing the selection during a detrend does not
        /// change what is processed.
        /// </summary>
        private List<LightCurve> detrendCurves = null;

        public MainForm()
        {
            InitializeComponent();
            // The two FITS items come first, then one item per YAxisType in GetValues order, then
            // phaseFolded. Replot subtracts 2 from SelectedIndex to get the enum value, which only
            // matches when the enum's values run 0, 1, 2 and so on.
            plotTypeComboBox.Items.Add(fitsCorrected);
            plotTypeComboBox.Items.Add(fitsRaw);
            foreach (YAxisType type in Enum.GetValues(typeof(YAxisType)))
            {
                string text = TypeDescriptor.GetConverter(typeof(YAxisType)).ConvertToString(type);
                plotTypeComboBox.Items.Add(text);
                yAxisComboBox.Items.Add(text);
            }
            plotTypeComboBox.Items.Add(phaseFolded);
            plotTypeComboBox.SelectedIndex = 0;
            yAxisComboBox.SelectedIndex = (int)YAxisType.DetrendedCorrectedFlux;
            plotChart.TransitAdded += new TransitAdded(plotChart_TransitAdded);
            plotChart.XRangeChanged += new RangeChanged(plotChart_XRangeChanged);
            pixelChart.XRangeChanged += new RangeChanged(pixelChart_XRangeChanged);
            hrChart.ShowTransitMarking = false;
            // ShowStar plots negated magnitudes (-Mv, -M_J), so this chart's Y values are the
            // negatives of the real magnitudes.
            hrChart.NegateYLabels = true;
            hrChart.LabelX = "B-V, J-K";
            hrChart.LabelY = "Mv, M_J";
            pixelChart.ShowTransitMarking = false;
            pixelChart.LabelX = "Time (days)";
            pixelChart.LabelY = "Pixel flux";
            skyChart.ShowTransitMarking = false;
            skyChart.SameScale = true;
            skyChart.LabelX = "Right ascension offset (degrees)";
            skyChart.LabelY = "Declination offset (degrees)";
            apertureImage.EnableSelection = true;
            apertureImage.SelectedPixelChanged += new SelectedPixelChanged(apertureImage_SelectedPixelChanged);
            // What a window's event handlers throw, such as EditProposalForm's Load, goes to the user.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            // Application.ThreadException is static, so without this the subscription would keep
            // the form reachable and keep showing messages after it is gone.
            Disposed += (sender, e) => Application.ThreadException -= new ThreadExceptionEventHandler(Application_ThreadException);
            // Binding the empty Star gives the list box and grids a data source before any project
            // is loaded.
            BindStar(star);
        }

        internal Star Star
        {
            get { return star; }
        }

        private string ProjectDirectory
        {
            // ImportFolder sets DataDirectory to the imported folder's parent, so this resolves
            // back to that folder. OpenProject sets it two levels above the file: opening
            // C:\data\Star1\Star1.xml gives DataDirectory C:\data and, for project Star1,
            // C:\data\Star1.
            get { return Path.Combine(Properties.Settings.Default.DataDirectory, star.Project); }
        }

        private string ProjectFile
        {
            // Saving writes here, so this is the opened file only when its folder and file name
            // match the loaded project's name.
            get { return Path.Combine(ProjectDirectory, star.Project + ".xml"); }
        }

        private LightCurve SelectedCurve
        {
            get { return curvesListBox.SelectedItem as LightCurve; }
        }

        private Planet SelectedPlanet
        {
            // The current row comes from the form's BindingContext for the planets list, the same
            // position planetsGrid moves. The count check returns null before Current is read on
            // an empty list.
            get { return star.Planets.Count == 0 ? null : (Planet)BindingContext[star.Planets].Current; }
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Shows the message and lets the application keep running.
            MessageBox.Show(e.Exception.Message);
        }

        private static void ClearSeries(ChartControl chart)
        {
            // Iterates over a copy so that removing from chart.Series does not change the
            // collection being enumerated.
            foreach (XYSeries shown in new List<XYSeries>(chart.Series))
            {
                chart.RemoveSeries(shown);
            }
        }

        private static void Report(string message)
        {
            // Fixup messages may be empty or blank; nothing is shown then.
            if (!String.IsNullOrWhiteSpace(message))
            {
                MessageBox.Show(message);
            }
        }

        private void BindStar(Star newStar)
        {
            star = newStar;
            Text = String.IsNullOrEmpty(star.Project) ? "KepCurve" : "KepCurve - " + star.Project;
            plotChart.Star = star;
            plotChart.Directory = ProjectDirectory;
            // Clearing first makes the list box drop its old binding before it takes the new list
            // and display member.
            curvesListBox.DataSource = null;
            curvesListBox.DataSource = star.Curves;
            curvesListBox.DisplayMember = "FileName";
            // Selects the first curve, or none for an empty project; ShowCurve below reads this
            // selection.
            curvesListBox.SelectedIndex = star.Curves.Count > 0 ? 0 : -1;
            planetsGrid.DataSource = star.Planets;
            transitsGrid.DataSource = star.Transits;
            exclusionsGrid.DataSource = star.Exclusions;
            // Any change to the exclusions replots, so newly excluded points turn grey at once.
            star.Exclusions.ListChanged += new ListChangedEventHandler(Exclusions_ListChanged);
            ShowStar();
            ShowCurve();
        }

        /// <summary>
        /// A folder of one star's quarters becomes the project: each *llc.fits is read into
        /// RawCurves and Curves, and the folder's parent becomes the data directory.
        /// </summary>
        internal void ImportFolder(string folder)
        {
            DirectoryInfo directory = new DirectoryInfo(folder);
            // The setting is saved before any file is read, so it stays changed even if a read
            // below throws.
            Properties.Settings.Default.DataDirectory = directory.Parent.FullName;
            Properties.Settings.Default.Save();
            Star imported = new Star();
            imported.Project = directory.Name;
            FileInfo[] files = directory.GetFiles("*llc.fits");
            // An ordinal sort by name fixes the order in which curves are added, whatever order
            // GetFiles returns.
            Array.Sort(files, (a, b) => String.CompareOrdinal(a.Name, b.Name));
            foreach (FileInfo file in files)
            {
                FitsCurve fits = FitsCurve.Read(file.FullName, imported.StellarProposal);
                imported.RawCurves.Add(fits);
                // Each quarter gets a CSV path in the imported folder: project Star1, quarter 3
                // gives Star1Q3.csv.
                string path = Path.Combine(directory.FullName, String.Format("{0}Q{1}.csv", imported.Project, fits.quarter));
                imported.Curves.Add(new LightCurve(fits, path));
            }
            // Fixup runs before binding so the window shows the fixed values; its message is shown
            // once the new star is displayed.
            string message = imported.Fixup();
            BindStar(imported);
            Report(message);
        }

        internal void OpenProject(string fileName)
        {
            // Two GetDirectoryName calls: the first gives the project folder, the second its
            // parent.
            Properties.Settings.Default.DataDirectory = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            Properties.Settings.Default.Save();
            Star loaded = new Star();
            // The star is loaded before binding, so if Load throws the current star stays bound.
            loaded.Load(fileName);
            BindStar(loaded);
        }

        internal void SaveProject()
        {
            star.Save(ProjectFile);
        }

        private void newStarMenuItem_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "Folder holding one star's *llc.fits quarters";
            dialog.SelectedPath = Properties.Settings.Default.DataDirectory;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Run catches what the import throws and shows it.
                Run(() => ImportFolder(dialog.SelectedPath));
            }
        }

        private void openMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Star project|*.xml";
            dialog.InitialDirectory = Properties.Settings.Default.DataDirectory;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Run(() => OpenProject(dialog.FileName));
            }
        }

        private void saveMenuItem_Click(object sender, EventArgs e)
        {
            Run(SaveProject);
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// What the model code throws on the user's input goes to the user.
        /// </summary>
        private static void Run(Action action)
        {
            // Exceptions caught here never reach Application_ThreadException. When Run calls nest,
            // as with Replot inside another Run, the innermost one reports.
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void curvesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowCurve();
        }

        private void plotTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Run(Replot);
        }

        private void ShowCurve()
        {
            LightCurve curve = SelectedCurve;
            curveGrid.SelectedObject = curve;
            Run(Replot);
            if (curve != null && curve.Aperture != null)
            {
                ccdArrayImage.Module = curve.Aperture.CCD;
                ccdArrayImage.Sensor = curve.Aperture.CCDOutput;
            }
            ShowPixels(curve);
        }

        /// <summary>
        /// Plots the selected curve as the plot type asks, split into series by where each point
        /// lies: a planet's marked or predicted transit, an orphan transit, an exclusion, or none.
        /// </summary>
        internal void Replot()
        {
            // Clearing comes before the early returns, so a missing curve or plot type leaves an
            // empty chart rather than stale series.
            ClearSeries(plotChart);
            LightCurve curve = SelectedCurve;
            string type = (string)plotTypeComboBox.SelectedItem;
            if (curve == null || type == null)
            {
                plotChart.Refresh();
                return;
            }
            plotChart.LabelY = type;
            // A folded curve is drawn as one black series; it is not split by transit or
            // exclusion.
            if (type == phaseFolded)
            {
                plotChart.LabelX = "Phase";
                XYSeries folded = new XYSeries(curve.GetSortedPhase(star, false));
                folded.Colour = Color.Black;
                folded.Size = 2;
                folded.Fill = true;
                plotChart.AddSeries(folded);
                plotChart.GetRanges();
                plotChart.Refresh();
                return;
            }
            plotChart.LabelX = "Time (days)";
            List<XYPoint> points = new List<XYPoint>();
            if (type == fitsCorrected || type == fitsRaw)
            {
                // The second argument picks the raw flux instead of the corrected flux.
                points = new XYSeries(curve.FitsPoints, type == fitsRaw).Points as List<XYPoint>;
            }
            else
            {
                List<Point> derived;
                // phaseFolded is handled above, so only the enum items reach this point; item 2
                // maps to enum value 0. Any value not named in the cases falls to DetrendedRaw.
                switch ((YAxisType)(plotTypeComboBox.SelectedIndex - 2))
                {
                    case YAxisType.NormalisedCorrectedFlux: derived = curve.Normalised; break;
                    case YAxisType.NormalisedRawFlux: derived = curve.NormalisedRaw; break;
                    case YAxisType.DetrendedCorrectedFlux: derived = curve.Detrended; break;
                    default: derived = curve.DetrendedRaw; break;
                }
                // A derived list that has not been computed is null; points then stays empty and
                // only the labels change.
                if (derived != null)
                {
                    points = new XYSeries(derived).Points as List<XYPoint>;
                }
            }

            XYSeries rest = new XYSeries(Color.Black, MarkerStyle.Circle, 2, true);
            XYSeries excluded = new XYSeries(Color.LightGray, MarkerStyle.Circle, 2, true);
            XYSeries orphan = new XYSeries(Color.Red, MarkerStyle.Cross, 5);
            // Series reach the chart in this order: rest, excluded, orphan, then each planet's
            // series in the order its first point appears.
            List<XYSeries> parts = new List<XYSeries> { rest, excluded, orphan };
            Dictionary<Planet, XYSeries> marked = new Dictionary<Planet, XYSeries>();
            Dictionary<Planet, XYSeries> predicted = new Dictionary<Planet, XYSeries>();
            foreach (XYPoint point in points)
            {
                Planet planet;
                Transit transit;
                XYSeries target = rest;
                // Precedence is marked transit, then predicted transit, then exclusion, so a point
                // in both an exclusion and a transit is drawn as transit. A marked transit with no
                // planet goes to the red orphan crosses.
                if (star.InMarkedTransit(point.X, out planet, out transit))
                {
                    target = planet == null ? orphan : PlanetSeries(parts, marked, planet, planet.MarkerColour);
                }
                else if (star.InPredictedTransit(point.X, out planet))
                {
                    // Marked and predicted points use separate dictionaries, so one planet can
                    // have two series with different colours.
                    target = PlanetSeries(parts, predicted, planet, planet.PredictedColour);
                }
                else if (star.InExclusion(point.X))
                {
                    target = excluded;
                }
                target.Points.Add(point);
            }
            foreach (XYSeries part in parts)
            {
                // Empty series are left out so they add nothing to the chart's ranges.
                if (part.Points.Count > 0)
                {
                    part.UpdateValues(true);
                    plotChart.AddSeries(part);
                }
            }
            plotChart.GetRanges();
            plotChart.Refresh();
        }

        private static XYSeries PlanetSeries(List<XYSeries> parts, Dictionary<Planet, XYSeries> planetSeries, Planet planet, Color colour)
        {
            // A planet's series is made on first use with its marker style, size and fill. It is
            // appended to parts so that Replot adds it to the chart, and the caller picks the
            // colour.
            if (!planetSeries.ContainsKey(planet))
            {
                planetSeries[planet] = new XYSeries(colour, planet.MarkerStyle, planet.MarkerSize, planet.MarkerFill);
                parts.Add(planetSeries[planet]);
            }
            return planetSeries[planet];
        }

        private void plotChart_TransitAdded(object sender, Transit transit)
        {
            Run(Replot);
        }

        private void Exclusions_ListChanged(object sender, ListChangedEventArgs e)
        {
            Run(Replot);
        }

        private void plotChart_XRangeChanged(object sender, double min, double max)
        {
            // The two charts pass ruler positions to each other so a time range marked on one
            // shows on the other.
            pixelChart.SetXRulerPositions(min, max);
        }

        private void pixelChart_XRangeChanged(object sender, double min, double max)
        {
            plotChart.SetXRulerPositions(min, max);
        }

        private List<LightCurve> SelectedCurves
        {
            get
            {
                // A new list on each call, holding every selected item from the multi-select list
                // box.
                List<LightCurve> curves = new List<LightCurve>();
                foreach (object item in curvesListBox.SelectedItems)
                {
                    curves.Add((LightCurve)item);
                }
                return curves;
            }
        }

        private void normaliseButton_Click(object sender, EventArgs e)
        {
            Run(() =>
            {
                // An exception on one curve stops the loop and skips the replot; curves already
                // normalised stay that way.
                foreach (LightCurve curve in SelectedCurves)
                {
                    curve.Normalise(star);
                }
                Replot();
            });
        }

        /// <summary>
        /// Detrends the selected curves in the background; the worker reports each step.
        /// </summary>
        private void detrendButton_Click(object sender, EventArgs e)
        {
            // RunWorkerAsync throws when the worker is busy. The zero check also keeps DoWork's
            // 100 / Count from dividing by zero.
            if (detrendWorker.IsBusy || SelectedCurves.Count == 0)
            {
                return;
            }
            AsynchronousParameters<double> parameters = new AsynchronousParameters<double>();
            Run(() =>
            {
                // The parsing runs on the UI thread with the current culture. A bad number throws
                // here, before detrendCurves or the button change, so no detrend starts.
                parameters.Parameters.Add(new KeyValuePair<string, double>("period", Double.Parse(periodTextBox.Text)));
                parameters.Parameters.Add(new KeyValuePair<string, double>("deltaSigma", Double.Parse(deltaSigmaTextBox.Text)));
                parameters.Parameters.Add(new KeyValuePair<string, double>("deltaFlux", Double.Parse(deltaFluxTextBox.Text)));
                parameters.Parameters.Add(new KeyValuePair<string, double>("maskExtendBy", Double.Parse(maskExtendByTextBox.Text)));
                detrendCurves = SelectedCurves;
                // The button stays disabled until RunWorkerCompleted re-enables it.
                detrendButton.Enabled = false;
                detrendWorker.RunWorkerAsync(parameters);
            });
        }

        private void detrendWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            AsynchronousParameters<double> parameters = (AsynchronousParameters<double>)e.Argument;
            // Each curve gets an equal whole share of the bar. With 3 curves, allocated is 33 and
            // they start at 0, 33 and 66; with more than 100 curves the share is 0.
            int allocated = 100 / detrendCurves.Count;
            for (int i = 0; i < detrendCurves.Count; i++)
            {
                // The casts truncate period and maskExtendBy toward zero: a period typed as 2.9 is
                // passed as 2.
                detrendCurves[i].Detrend(star, (int)parameters.GetParameter("period"), parameters.GetParameter("deltaSigma"),
                    parameters.GetParameter("deltaFlux"), (int)parameters.GetParameter("maskExtendBy"), i * allocated, allocated,
                    new ReportProgressDelegate(detrendWorker.ReportProgress));
            }
        }

        private void detrendWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Keeps the value in 0 to 100, the bar's default range, since a ProgressBar throws
            // when its Value is set outside its range.
            progressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            // Only a BackgroundProgress state changes the label; any other state, or none, leaves
            // it as it is.
            BackgroundProgress progress = e.UserState as BackgroundProgress;
            if (progress != null)
            {
                progressLabel.Text = progress.ProgressLabel;
            }
        }

        private void detrendWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread, and e.Error holds whatever DoWork threw; the button is
            // re-enabled whether or not the detrend failed.
            detrendButton.Enabled = true;
            progressBar.Value = 0;
            if (e.Error != null)
            {
                progressLabel.Text = "Detrend failed";
                MessageBox.Show(e.Error.Message);
                return;
            }
            progressLabel.Text = "Detrend completed";
            Run(Replot);
            // Draws only if the selected curve is detrended, and it may not be one of the curves
            // just processed.
            ShowSkyMotion(SelectedCurve);
        }

        /// <summary>
        /// Folds the selected curve on the selected planet and plots the fold.
        /// </summary>
        private void phaseButton_Click(object sender, EventArgs e)
        {
            LightCurve curve = SelectedCurve;
            Planet planet = SelectedPlanet;
            if (curve == null || planet == null)
            {
                MessageBox.Show("Select a curve and a planet");
                return;
            }
            curve.ComputePhase(planet.Period, planet.TransitMidPoint);
            // Setting the item replots through SelectedIndexChanged only when it changes, so the
            // explicit Replot below also covers a fold that was already shown.
            plotTypeComboBox.SelectedItem = phaseFolded;
            Run(Replot);
        }

        /// <summary>
        /// Joins the selected curves, normalised, into one that covers all their quarters.
        /// </summary>
        private void mergeButton_Click(object sender, EventArgs e)
        {
            List<LightCurve> curves = SelectedCurves;
            // Fewer than two curves are refused before anything is normalised.
            if (curves.Count < 2)
            {
                MessageBox.Show("Select two or more curves to merge");
                return;
            }
            Run(() =>
            {
                foreach (LightCurve curve in curves)
                {
                    // Only curves not yet normalised are normalised, so existing normalisations
                    // are kept.
                    if (!curve.IsNormalised)
                    {
                        curve.Normalise(star);
                    }
                }
                LightCurve merged = new LightCurve(curves, star.Project);
                merged.Fixup(star);
                star.Curves.Add(merged);
            });
        }

        /// <summary>
        /// A new planet for the user to fill in on the grid; it is fixed up as each value is
        /// committed (Mono's grid raises no RowValidated).
        /// </summary>
        private void addPlanetButton_Click(object sender, EventArgs e)
        {
            star.Planets.Add(new Planet());
        }

        private void planetsGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Negative indices such as the header row, and rows outside the list, are ignored.
            if (e.RowIndex < 0 || e.RowIndex >= star.Planets.Count)
            {
                return;
            }
            string message;
            // Runs outside Run, so what Fixup throws goes to the form's thread exception handler;
            // its message is reported before the replot.
            star.Planets[e.RowIndex].Fixup(star, out message);
            Report(message);
            Run(Replot);
        }

        private void transitsGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            Run(Replot);
        }

        /// <summary>
        /// The model columns of a planet or transit are edited in the proposal editor, and the XML
        /// aliases only read old files.
        /// </summary>
        private void grid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (DataGridViewColumn column in ((DataGridView)sender).Columns)
            {
                // Columns are matched by bound property name, not header text.
                if (column.DataPropertyName.EndsWith("XML") || column.DataPropertyName == "Proposal" || column.DataPropertyName == "ModelFunction")
                {
                    column.Visible = false;
                }
            }
        }

        private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // With a handler attached the grid shows no default error dialog, so this message is
            // the user's only report.
            MessageBox.Show(e.Exception.Message);
        }

        private void editProposalButton_Click(object sender, EventArgs e)
        {
            Planet planet = SelectedPlanet;
            if (planet == null || SelectedCurve == null)
            {
                MessageBox.Show("Select a curve and a planet");
                return;
            }
            EditProposalForm form = new EditProposalForm();
            form.Star = star;
            form.PlanetProposal = planet.Proposal;
            form.LightCurve = SelectedCurve;
            // Valid because yAxisComboBox lists only the enum texts, in enum order.
            form.YAxisType = (YAxisType)yAxisComboBox.SelectedIndex;
            form.Directory = ProjectDirectory;
            Run(() =>
            {
                // The dialog is modal. ResetBindings then makes planetsGrid reread every planet,
                // since the editor may have changed them through the proposal, and Replot redraws
                // the transits.
                form.ShowDialog(this);
                star.Planets.ResetBindings();
                Replot();
            });
        }

        /// <summary>
        /// The Star tab: the stellar parameters, the sky group, the module of the selected curve
        /// and the HR diagram of the star's model.
        /// </summary>
        private void ShowStar()
        {
            starGrid.SelectedObject = star.StellarProposal;
            skyGroupImage.Skygroup = star.StellarProposal.SkyGroup;
            ClearSeries(hrChart);
            classLabel.Text = "";
            // With no curves the HR diagram stays empty, and the stellar grid and sky group are
            // still shown.
            if (star.Curves.Count == 0)
            {
                hrChart.Refresh();
                return;
            }
            try
            {
                StellarModel model = StellarModelFactory.GenerateModel(star.StellarProposal, true);
                hrChart.AddSeries(model.HertzsprungRussellSeries());
                hrChart.AddSeries(model.LowMassHertzsprungRussellSeries());
                XYSeries point = new XYSeries(Color.Green, MarkerStyle.Circle, 9, true);
                // Magnitudes are negated so brighter stars sit higher: Mv 4.8 is plotted at Y =
                // -4.8. Each point pairs a colour index with its magnitude.
                point.Points.Add(new XYPoint(model.BVIndex, -model.Mv));
                point.Points.Add(new XYPoint(model.JKIndex, -model.Mj));
                point.UpdateValues(true);
                hrChart.AddSeries(point);
                // A null MinClass means the model fell outside the main-sequence table.
                classLabel.Text = model.MinClass == null ? "Off the main-sequence table" : String.Format("Between {0} and {1}", model.MinClass, model.MaxClass);
            }
            catch (Exception ex)
            {
                // A failing model is reported in the label, not a message box. The chart is still
                // ranged and redrawn with any series added before the throw.
                classLabel.Text = "No stellar model: " + ex.Message;
            }
            hrChart.GetRanges();
            hrChart.Refresh();
        }

        /// <summary>
        /// Limb darkening follows the edited parameters, so U1 and U2 are derived again.
        /// </summary>
        private void fixupButton_Click(object sender, EventArgs e)
        {
            star.StellarProposal.U1 = Double.NaN;
            star.StellarProposal.U2 = Double.NaN;
            fixupTextBox.Text = "";
            // A TextBox needs Environment.NewLine, so the bare \n in the Fixup text is replaced to
            // show line breaks.
            Run(() => fixupTextBox.Text = star.Fixup().Replace("\n", Environment.NewLine));
            // Called outside Run, so the Star tab is redrawn even when Fixup threw.
            ShowStar();
        }

        private void ShowPixels(LightCurve curve)
        {
            // Without aperture pixels the aperture image, ccd view and sky chart keep what they
            // showed before.
            if (curve == null || curve.Aperture == null || curve.Aperture.Pixels == null || curve.Aperture.Pixels.Count == 0)
            {
                return;
            }
            apertureImage.Pixels = curve.Aperture.Pixels;
            // The median centroid minus the aperture's origin gives a position inside the
            // aperture: a median X of 512.4 with CCDColumn 510 gives 2.4.
            apertureImage.XPixel = LightCurve.Median(LightCurve.GetXCentroids(curve.FitsPoints)) - curve.Aperture.CCDColumn;
            apertureImage.YPixel = LightCurve.Median(LightCurve.GetYCentroids(curve.FitsPoints)) - curve.Aperture.CCDRow;
            ShowSkyMotion(curve);
        }

        /// <summary>
        /// The centroid's path on the sky over the detrended curve.
        /// </summary>
        private void ShowSkyMotion(LightCurve curve)
        {
            // Clearing first means a curve that is not detrended leaves an empty sky chart.
            ClearSeries(skyChart);
            if (curve != null && curve.IsDetrended)
            {
                Run(() =>
                {
                    List<double> ra = curve.GetRightAscensions(star);
                    List<double> dec = curve.GetDeclinations(star);
                    XYSeries motion = new XYSeries(Color.Blue, MarkerStyle.Circle, 2, true);
                    // Stops at the shorter list, so unequal RA and Dec counts never index past
                    // either list.
                    for (int i = 0; i < ra.Count && i < dec.Count; i++)
                    {
                        motion.Points.Add(new XYPoint(ra[i], dec[i]));
                    }
                    motion.UpdateValues(true);
                    skyChart.AddSeries(motion);
                    skyChart.GetRanges();
                });
            }
            skyChart.Refresh();
        }

        /// <summary>
        /// Plots one pixel's flux over time from the project's target-pixel file, read once.
        /// </summary>
        private void apertureImage_SelectedPixelChanged(object sender, int x, int y)
        {
            ShowPixel(x, y);
        }

        internal void ShowPixel(int x, int y)
        {
            LightCurve curve = SelectedCurve;
            if (curve == null)
            {
                return;
            }
            Run(() =>
            {
                // The file is read once per curve and kept on it, so later pixel clicks reuse it.
                if (curve.TargetPixels == null)
                {
                    curve.ReadTargetPixelsFile();
                }
                // Still null after reading means the curve has no target pixel file. The return
                // below leaves only the lambda, and the old pixel plot stays shown.
                if (curve.TargetPixels == null)
                {
                    MessageBox.Show("No target pixel file for this curve");
                    return;
                }
                ClearSeries(pixelChart);
                // Pixel coordinates are passed as the aperture image reports them.
                XYSeries pixel = new XYSeries(curve.GetTargetPixels(x, y));
                pixel.Colour = Color.Black;
                pixel.Size = 2;
                pixel.Fill = true;
                pixelChart.AddSeries(pixel);
                pixelChart.GetRanges();
                pixelChart.Refresh();
            });
        }
    }
}
