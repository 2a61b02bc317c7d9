/*
 * xUnit tests that drive EditProposalForm as a user would. They write into the parameter grid's
 * cells and click buttons reached through private fields with Gui.Field, then check what the
 * proposal and the planet hold. The constructor builds a detrended curve from a known
 * limb-darkened model and a planet set off from that model. Every test calls Open first, and
 * Dispose disposes the form that Open created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace KepCurve.Tests
{
    public class ProposalTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a fresh planet, curve and
        /// form.
        /// </summary>
        private Planet planet = new Planet();
        private LightCurve curve = new LightCurve();
        private EditProposalForm form;

        /// <summary>
        /// A detrended curve holding transits drawn by the proposal's own limb-darkened model
        /// (Rp/R* 0.1, mid-transit 121.5), and a planet that starts off those values.
        /// </summary>
        public ProposalTests()
        {
            PlanetProposal truth = new PlanetProposal();
            truth.Period = 2.5;
            truth.RSource = 0.1;
            truth.P = 0.1;
            truth.U1 = 0.4;
            truth.U2 = 0.26;
            truth.TransitMidPoint = 121.5;
            curve.Detrended = new List<Point>();
            for (int i = 0; i < 300; i++)
            {
                // Points are a third of a long cadence apart, so the transit at 121.5 is densely
                // sampled.
                double time = 120 + i * Constants.LongCadenceDelta / 3;
                curve.Detrended.Add(new Point(time, truth.LimbDarkenedFlux(time), 0, 0));
            }
            planet.Period = 2.5;
            planet.RSource = 0.1;
            // Rp/R* of 0.085 and a mid-point of 121.52 are set off the truth of 0.1 and 121.5, so
            // the fit has something to recover.
            planet.RpRStar = 0.085;
            planet.LinearLD = 0.4;
            planet.SquareLD = 0.26;
            planet.TransitMidPoint = 121.52;
        }

        public void Dispose()
        {
            // form is set only by Open, so a test that skips Open would fail here.
            form.Dispose();
        }

        private void Open()
        {
            form = new EditProposalForm();
            form.Star = new Star();
            form.PlanetProposal = planet.Proposal;
            form.LightCurve = curve;
            form.YAxisType = YAxisType.DetrendedCorrectedFlux;
            form.Show();
            // DoEvents lets the form finish showing before the tests read its grid.
            Application.DoEvents();
        }

        private DataGridViewRow Row(string parameter)
        {
            ProposalControl control = Gui.Field<ProposalControl>(form, "proposalControl");
            // Column 0 holds the parameter name, and each name must appear on exactly one row.
            return Gui.Field<DataGridView>(control, "parameterGrid").Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == parameter);
        }

        /// <summary>
        /// Sets a parameter's bounds and spread, then lets it float, as a user fills the row.
        /// </summary>
        private void Float(string parameter, double min, double max, double variance)
        {
            DataGridViewRow row = Row(parameter);
            // Column 5 is the spread, 3 and 4 are the bounds, and 2 is the freedom. The freedom is
            // set last, once the other columns are filled.
            row.Cells[5].Value = variance;
            row.Cells[3].Value = min;
            row.Cells[4].Value = max;
            row.Cells[2].Value = TypeDescriptor.GetConverter(typeof(ParameterFreedom)).ConvertToString(ParameterFreedom.Global);
        }

        [Fact]
        public void FitLowersTheResidualsAndOkKeepsTheFit()
        {
            Open();
            Float("P", 0.05, 0.15, 5);
            Float("TransitMidPoint", 121.4, 121.6, 0.01);
            double before = planet.Proposal.WeightedSumOfResiduals;
            double reported = double.NaN;
            // ParameterChanged passes a value that the test expects to equal the residual after
            // the fit.
            Gui.Field<ProposalControl>(form, "proposalControl").ParameterChanged += (sender, value) => reported = value;

            ProposalControl control = Gui.Field<ProposalControl>(form, "proposalControl");
            Gui.Field<Button>(control, "fitButton").PerformClick();
            double after = planet.Proposal.WeightedSumOfResiduals;
            Gui.Field<Button>(form, "okButton").PerformClick();

            // The fit must cut the weighted residuals by more than four times.
            Assert.True(after < before / 4, String.Format("{0} not well below {1}", after, before));
            Assert.Equal(after, reported, 6);
            Assert.Equal(0.1, planet.RpRStar, 2);
            Assert.Equal(121.5, planet.TransitMidPoint, 2);
            // After OK, the P row shows the planet's Rp/R*.
            Assert.Equal(planet.RpRStar, Row("P").Cells[1].Value);
        }

        [Fact]
        public void BlankFreedomKeepsTheParameterAndARefusedEditShowsWhatTheProposalHolds()
        {
            Open();
            List<string> dialogs = new List<string>();
            // The timer records the text of each dialog and closes it, so the test can continue.
            // It is disposed once the edits are done.
            Timer watchdog = Gui.CloseDialogs(dialogs);
            DataGridViewRow row = Row("P");
            string fixedText = (string)row.Cells[2].Value;

            // Mono's combo-box cell commits an empty value when its list opens.
            row.Cells[2].Value = null;
            row.Cells[3].Value = 0.05;
            row.Cells[4].Value = 0.15;
            row.Cells[5].Value = 5.0;
            // A blank freedom leaves the cell holding its earlier value, and a dialog mentioning
            // the distribution appears.
            Assert.Equal(fixedText, row.Cells[2].Value);
            Assert.Contains(dialogs, text => text.Contains("distribution"));
            // "Unknown" is not a ParameterFreedom, so the cell is set back to what the proposal
            // holds.
            row.Cells[2].Value = "Unknown";
            Assert.Equal(fixedText, row.Cells[2].Value);
            Row("P").Cells[2].Value = TypeDescriptor.GetConverter(typeof(ParameterFreedom)).ConvertToString(ParameterFreedom.Global);
            double before = planet.Proposal.WeightedSumOfResiduals;
            Gui.Field<Button>(Gui.Field<ProposalControl>(form, "proposalControl"), "fitButton").PerformClick();
            watchdog.Dispose();

            Assert.True(planet.Proposal.WeightedSumOfResiduals < before);
            Assert.True(Math.Abs(planet.Proposal.P - 0.1) < Math.Abs(0.085 - 0.1));
            // The bounds typed while the freedom was refused are still there after the fit.
            Assert.Equal(0.05, Row("P").Cells[3].Value);
        }

        [Fact]
        public void CancelPutsTheValuesBack()
        {
            Open();
            Float("P", 0.05, 0.15, 5);
            Gui.Field<Button>(Gui.Field<ProposalControl>(form, "proposalControl"), "fitButton").PerformClick();
            Row("TransitMidPoint").Cells[1].Value = 121.45;

            // Cancel discards both the fit and the typed mid-point, so the planet keeps its
            // starting values.
            Gui.Field<Button>(form, "cancelButton").PerformClick();

            Assert.Equal(0.085, planet.RpRStar);
            Assert.Equal(121.52, planet.TransitMidPoint);
        }

        [Fact]
        public void ClosingTheWindowPutsTheValuesBack()
        {
            Open();
            Row("P").Cells[1].Value = 0.095;

            // Closing the window without OK behaves like Cancel.
            form.Close();

            Assert.Equal(0.085, planet.RpRStar);
        }

        [Fact]
        public void TypedValueEnablesApplyAndSurvivesOk()
        {
            Open();
            Button apply = Gui.Field<Button>(form, "applyButton");
            Assert.False(apply.Enabled);

            // A typed value goes straight into the proposal and enables Apply. OK then copies it
            // to the planet.
            Row("P").Cells[1].Value = 0.095;

            Assert.True(apply.Enabled);
            Assert.Equal(0.095, planet.Proposal.P);
            Gui.Field<Button>(form, "okButton").PerformClick();
            Assert.Equal(0.095, planet.RpRStar);
        }
    }
}
