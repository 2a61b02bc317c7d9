/*
 * Runs the main window end to end on a copy of the test star. xUnit builds a new instance for each
 * test, so every test gets a new MainForm, a new copy of the star's folder, and a watchdog that
 * closes stray modal dialogs and records their text. Helpers select, press, type and wait as a
 * user would, reaching private controls by field name, and most tests end by asserting that no
 * dialog appeared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace KepCurve.Tests
{
    /// <summary>
    /// The main window's jobs, driven through its own handlers on a copy of the test star.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        private MainForm form = new MainForm();
        private string folder = Gui.CopyOfStar();
        private List<string> dialogs = new List<string>();
        private Timer watchdog;

        public MainFormTests()
        {
            // The watchdog starts before the form is shown and the folder imported, so a message
            // box raised during import is closed and recorded instead of blocking the constructor.
            watchdog = Gui.CloseDialogs(dialogs);
            form.Show();
            form.ImportFolder(folder);
            Application.DoEvents();
        }

        public void Dispose()
        {
            watchdog.Dispose();
            form.Dispose();
        }

        private T Get<T>(string name)
        {
            return Gui.Field<T>(form, name);
        }

        private void Press(string button)
        {
            Get<ToolStripButton>(button).PerformClick();
        }

        private LightCurve Select(params int[] curves)
        {
            ListBox list = Get<ListBox>("curvesListBox");
            list.ClearSelected();
            foreach (int i in curves)
            {
                list.SetSelected(i, true);
            }
            return (LightCurve)list.SelectedItem;
        }

        /// <summary>
        /// Types each value into the new planet's row as a user does, then leaves the grid.
        /// </summary>
        private Planet AddPlanet()
        {
            Get<TabControl>("tabControl").SelectedTab = Get<TabPage>("planetsTab");
            Gui.Field<Button>(form, "addPlanetButton").PerformClick();
            // The values are typed in this fixed order into row 0. Single then fails the test
            // unless the star ends up with exactly one planet.
            foreach (string[] typed in new[] { new[] { "RpRStar", "0.1" }, new[] { "Identifier", "b" }, new[] { "TransitMidPoint", "121.5" }, new[] { "Period", "2.5" } })
            {
                Type("planetsGrid", typed[0], typed[1]);
            }
            return form.Star.Planets.Single();
        }

        private void Type(string grid, string property, string text)
        {
            DataGridView view = Get<DataGridView>(grid);
            // The cell is found by the property its column binds to, not by position. Single
            // throws if no column, or more than one, binds to that property.
            view.CurrentCell = view.Rows[0].Cells.Cast<DataGridViewCell>().Single(c => c.OwningColumn.DataPropertyName == property);
            // BeginEdit(true) selects the cell's whole text, the new text replaces it and EndEdit
            // commits it. Focus then moves to the list box to leave the grid, and DoEvents lets
            // the resulting handlers run before the helper returns.
            view.BeginEdit(true);
            view.EditingControl.Text = text;
            view.EndEdit();
            Get<ListBox>("curvesListBox").Select();
            Application.DoEvents();
        }

        private LightCurve Detrend(int curve)
        {
            LightCurve selected = Select(curve);
            Press("normaliseButton");
            Press("detrendButton");
            // Pump waits up to 60 seconds for the status label to read "Detrend completed" and
            // fails the test otherwise.
            Gui.Pump(() => Get<ToolStripStatusLabel>("progressLabel").Text == "Detrend completed");
            return selected;
        }

        [Fact]
        public void ImportReadsEveryQuarterIntoTheProject()
        {
            Star star = form.Star;
            Assert.Equal("kplr001234567", star.Project);
            Assert.Equal(Path.GetDirectoryName(folder), Properties.Settings.Default.DataDirectory);
            Assert.Equal(2, star.RawCurves.Count);
            Assert.Equal(new[] { 1, 2 }, star.Curves.Select(c => c.Quarters.Single()));
            Assert.Equal(Path.Combine(folder, "kplr001234567Q2.csv"), star.Curves[1].FilePath);
            Assert.Equal(5778, star.StellarProposal.Temperature);
            Assert.False(double.IsNaN(star.StellarProposal.U1));
            // 298 is one quarter's usable rows: the file's 300 less the two with no time or no raw
            // flux.
            Assert.Equal(298, Get<ChartControl>("plotChart").Series.Sum(s => s.Points.Count));
            Assert.Empty(dialogs);
        }

        [Fact]
        public void SavedProjectOpensAgain()
        {
            Select(0);
            Press("normaliseButton");
            form.SaveProject();

            MainForm reopened = new MainForm();
            // The project file is written into the star folder under the project name, and a
            // separate MainForm reads it back.
            reopened.OpenProject(Path.Combine(folder, "kplr001234567.xml"));

            Assert.Equal("kplr001234567", reopened.Star.Project);
            Assert.Equal(2, reopened.Star.Curves.Count);
            Assert.Equal(form.Star.Curves[0].Normalised.Count, reopened.Star.Curves[0].Normalised.Count);
            Assert.Equal(form.Star.Curves[1].FitsPoints.Count, reopened.Star.Curves[1].FitsPoints.Count);
            reopened.Dispose();
            Assert.Empty(dialogs);
        }

        [Fact]
        public void NormaliseAndDetrendTheSelectedCurve()
        {
            LightCurve curve = Detrend(1);

            Assert.True(curve.IsNormalised);
            // Sorting the normalised flux and taking element Count/2 gives the median (the upper
            // middle one for an even count), which is expected to be 1.0 within 6 decimals.
            Assert.Equal(1.0, curve.Normalised.Select(p => p.Flux).OrderBy(f => f).ElementAt(curve.Normalised.Count / 2), 6);
            Assert.True(curve.IsDetrended);
            Assert.Equal(curve.Normalised.Count, curve.Detrended.Count);
            Assert.Equal(0, Get<ToolStripProgressBar>("progressBar").Value);
            Assert.Empty(dialogs);
        }

        [Fact]
        public void PhaseFoldsOnTheSelectedPlanet()
        {
            LightCurve curve = Detrend(0);
            AddPlanet();

            Press("phaseButton");

            Assert.Equal("Phase folded", Get<ToolStripComboBox>("plotTypeComboBox").SelectedItem);
            XYSeries folded = Assert.Single(Get<ChartControl>("plotChart").Series);
            Assert.Equal(curve.Detrended.Count, folded.Points.Count);
            Assert.InRange(folded.GetMinX(), 0, 1);
            // Planet b has midpoint 121.5 and period 2.5, so 124.0 is one full period later, at a
            // transit centre. The test expects that point at phase 0.5, which puts transits in the
            // middle of the fold. The 0.011 window is just over half of the 0.0204 cadence.
            Assert.Equal(0.5, curve.Detrended.First(p => Math.Abs(p.Time - 124.0) < 0.011).Phase, 2);
            Assert.Empty(dialogs);
        }

        [Fact]
        public void MergeJoinsTheSelectedQuarters()
        {
            Select(0, 1);
            Gui.Field<Button>(form, "mergeButton").PerformClick();

            // The merged curve is added after the two quarters, at index 2. Its 596 points are the
            // 298 from each quarter.
            LightCurve merged = form.Star.Curves[2];
            Assert.Equal(new List<int> { 1, 2 }, merged.Quarters);
            Assert.Equal(Path.Combine(folder, "kplr001234567Q1Q2.csv"), merged.FilePath);
            Assert.Equal(596, merged.Normalised.Count);
            Assert.True(merged.IsComposite);
            Assert.Empty(dialogs);
        }

        [Fact]
        public void TransitMarkedOnThePlotShowsInTheListAndThePlot()
        {
            Select(0);
            Press("normaliseButton");
            Get<ToolStripComboBox>("plotTypeComboBox").SelectedIndex = 2 + (int)YAxisType.NormalisedCorrectedFlux;
            ChartControl chart = Get<ChartControl>("plotChart");
            ToolStrip tools = Gui.Field<ToolStrip>(chart, "toolStrip");
            tools.Items["showXrulersButton"].PerformClick();
            tools.Items["showYrulersButton"].PerformClick();
            // Vertical rulers go to 121.45 (Rulers[0]) and 121.55, and horizontal ones to 0.99
            // (Rulers[2]) and 1.0. This puts the transit midpoint at 121.5.
            foreach (Ruler ruler in chart.Rulers)
            {
                ruler.Value = ruler.Horizontal ? (ruler == chart.Rulers[2] ? 0.99 : 1.0) : (ruler == chart.Rulers[0] ? 121.45 : 121.55);
            }

            tools.Items["markTransitButton"].PerformClick();

            Transit transit = Assert.Single(form.Star.Transits);
            Assert.Equal(121.5, transit.TransitMidPoint, 9);
            Assert.Equal(1, Get<DataGridView>("transitsGrid").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            // A transit with no planet is expected to appear as a red series whose points all fall
            // inside it. Once planet b is assigned, that series must vanish and the same points
            // must show in a series drawn at the planet's marker size.
            XYSeries orphan = chart.Series.Single(s => s.Colour == System.Drawing.Color.Red);
            Assert.All(orphan.Points, p => Assert.True(transit.InTransit(p.X)));

            Planet planet = AddPlanet();
            Get<TabControl>("tabControl").SelectedTab = Get<TabPage>("transitsTab");
            Type("transitsGrid", "PlanetID", "b");
            Assert.Equal("b", transit.PlanetID);
            Assert.DoesNotContain(chart.Series, s => s.Colour == System.Drawing.Color.Red);
            XYSeries marked = chart.Series.Single(s => s.Points.Any(p => transit.InTransit(p.X)));
            Assert.Equal(planet.MarkerSize, marked.Size);
            Assert.Equal(orphan.Points.Count, marked.Points.Count);
            Assert.Empty(dialogs);
        }

        [Fact]
        public void AddedPlanetIsFixedUpAndItsProposalEdited()
        {
            Detrend(0);
            Planet planet = AddPlanet();
            Assert.Equal(121.5, planet.TransitMidPoint);
            Assert.Equal(form.Star.StellarProposal.Radius, planet.StellarRadius);
            Assert.False(double.IsNaN(planet.Duration));
            Assert.Contains(Get<ChartControl>("plotChart").Series, s => s.Colour == planet.PredictedColour && s.Points.Count > 0);
            Assert.Equal(form.Star.StellarProposal.U1, planet.LinearLD);
            Assert.Equal(form.Star.StellarProposal.GetRSourceFromPeriod(2.5), planet.RSource);
            EditProposalForm editor = null;
            // The watchdog spares EditProposalForm, so this timer answers it instead. Once the
            // editor is visible, the timer stops itself, sets the P row to 0.11 and presses OK.
            // Timers keep ticking in the message loop a modal dialog runs, so this happens while
            // the editor is open.
            Timer answer = new Timer();
            answer.Interval = 100;
            answer.Tick += (sender, e) =>
            {
                editor = Application.OpenForms.OfType<EditProposalForm>().FirstOrDefault();
                if (editor != null && editor.Visible)
                {
                    answer.Stop();
                    ProposalControl control = Gui.Field<ProposalControl>(editor, "proposalControl");
                    DataGridView grid = Gui.Field<DataGridView>(control, "parameterGrid");
                    grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "P").Cells[1].Value = 0.11;
                    Gui.Field<Button>(editor, "okButton").PerformClick();
                }
            };
            answer.Start();

            Gui.Field<Button>(form, "editProposalButton").PerformClick();
            answer.Dispose();

            Assert.NotNull(editor);
            Assert.Same(planet.Proposal, editor.PlanetProposal);
            Assert.Equal(0.11, planet.RpRStar);
            Assert.Empty(dialogs);
        }

        [Fact]
        public void ProposalEditorSaysWhenTheCurveHasNoSuchData()
        {
            Select(0);
            AddPlanet();
            // The user reads the message, then cancels the empty editor.
            Timer cancel = new Timer();
            cancel.Interval = 100;
            // The editor is cancelled only after the watchdog has recorded a dialog, so the
            // missing-data message must appear before the editor closes. Curve 0 is neither
            // normalised nor detrended in this test.
            cancel.Tick += (sender, e) =>
            {
                EditProposalForm editor = Application.OpenForms.OfType<EditProposalForm>().FirstOrDefault();
                if (editor != null && dialogs.Count > 0)
                {
                    Gui.Field<Button>(editor, "cancelButton").PerformClick();
                }
            };
            cancel.Start();

            Gui.Field<Button>(form, "editProposalButton").PerformClick();
            cancel.Dispose();

            Assert.Contains(dialogs, text => text.Contains("No data for selected data type"));
        }

        [Fact]
        public void StarTabShowsSkyGroupModuleAndHrDiagram()
        {
            Select(0);
            Assert.Equal("Star", Get<TabPage>("starTab").Text);
            Assert.Equal(42, Gui.Field<int>(Get<skyGroupImage>("skyGroupImage"), "skyGroup"));
            Assert.Equal(13, Gui.Field<int>(Get<ccdArrayImage>("ccdArrayImage"), "module"));
            Assert.Equal(2, Gui.Field<int>(Get<ccdArrayImage>("ccdArrayImage"), "sensor"));
            StellarModel model = StellarModelFactory.GenerateModel(form.Star.StellarProposal, true);
            List<XYSeries> hr = Get<ChartControl>("hrChart").Series.ToList();
            Assert.Equal(3, hr.Count);
            Assert.Equal(model.BVIndex, hr[2].Points[0].X);
            Assert.Equal(-model.Mj, hr[2].Points[1].Y);
            Assert.StartsWith("Between G", Get<Label>("classLabel").Text);

            double u1 = form.Star.StellarProposal.U1;
            Get<TabControl>("tabControl").SelectedTab = Get<TabPage>("starTab");
            form.Star.StellarProposal.Temperature = 4500;
            Gui.Field<Button>(form, "fixupButton").PerformClick();

            Assert.NotEqual(u1, form.Star.StellarProposal.U1);
            Assert.Equal((0.6483 + 0.6036) / 2, form.Star.StellarProposal.U1, 10);
            Assert.Empty(dialogs);
        }

        [Fact]
        public void PixelsViewPlotsAPixelAndTheSkyMotion()
        {
            LightCurve curve = Detrend(0);

            // The private handler is called directly with the aperture image and column 2, row 1,
            // as a click on that pixel would. 3024 is frame 4's value for data row 3, column 2, as
            // in FitsTests.
            Gui.Call(form, "apertureImage_SelectedPixelChanged", Get<apertureImage>("apertureImage"), 2, 1);

            XYSeries pixel = Assert.Single(Get<ChartControl>("pixelChart").Series);
            Assert.Equal(20, pixel.Points.Count);
            Assert.Equal(3024, pixel.Points[4].Y);
            Assert.Equal(curve.Detrended.Count, Assert.Single(Get<ChartControl>("skyChart").Series).Points.Count);
            Assert.Equal(3.25, Gui.Field<double>(Get<apertureImage>("apertureImage"), "xPixel"), 2);

            // Calling the plot chart's X-range handler with 121 to 122 is expected to move the
            // pixel chart's minimum X ruler to 121.
            Gui.Call(form, "plotChart_XRangeChanged", null, 121.0, 122.0);
            Assert.Equal(121.0, Get<ChartControl>("pixelChart").MinXRuler.Value);
            Assert.Empty(dialogs);
        }
    }
}
