/*
 * Edits a PlanetProposal in a dialog, fitting it against one flux series of a LightCurve. The
 * caller sets PlanetProposal and LightCurve, and optionally YAxisType and Directory, before the
 * form loads. On Load the proposal opens an edit, gets the series points as its fit sample and is
 * passed to the ProposalControl. OK commits, Apply commits and opens a new edit, and Cancel or any
 * close other than OK calls CancelEdit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace KepCurve
{
    public partial class EditProposalForm : Form
    {
        Star star = null;
        PlanetProposal proposal = null;
        LightCurve curve = null;
        /// <summary>
        /// Used when the caller never sets YAxisType.
        /// </summary>
        YAxisType yType = YAxisType.DetrendedCorrectedFlux;
        XYSeries series = null;
        public EditProposalForm()
        {
            InitializeComponent();
            Load += new EventHandler(EditProposalForm_Load);
            FormClosing += new FormClosingEventHandler(EditProposalForm_FormClosing);
            // Any parameter change in the control turns Apply on until the next Apply.
            proposalControl.ParameterChanged += new ParameterChanged(proposalControl_ParameterChanged);
        }

        void proposalControl_ParameterChanged(object sender, double value)
        {
            this.applyButton.Enabled = true;
        }

        void EditProposalForm_Load(object sender, EventArgs e)
        {
            // If either property is still null, nothing is set up and the control keeps a null
            // PlanetProposal.
            if (proposal != null && curve != null)
            {
                // The edit is opened before the control receives the proposal, so changes made
                // through the control fall inside the edit that OK, Apply or Cancel then closes.
                proposal.StartEdit();
                SetupSeries();
                proposal.SetSampleToFit(series.Points);
                proposalControl.PlanetProposal = proposal;
            }
        }

        private void SetupSeries()
        {
            proposalControl.LabelX = "Time from mid-transit (hours)";
            // The Y label comes from the enum's TypeConverter, so it shows whatever text that
            // converter gives for the value.
            proposalControl.LabelY = TypeDescriptor.GetConverter(typeof(YAxisType)).ConvertToString(yType);
            // Each case builds the series only when the matching curve array is non-null; a null
            // array or an unlisted enum value leaves series null and reaches the exception below.
            switch (yType)
            {
                case YAxisType.NormalisedCorrectedFlux:
                    if (curve.Normalised != null)
                    {
                        series = new XYSeries(curve.Normalised);
                    }
                    break;
                case YAxisType.NormalisedRawFlux:
                    if (curve.NormalisedRaw != null)
                    {
                        series = new XYSeries(curve.NormalisedRaw);
                    }
                    break;
                case YAxisType.DetrendedCorrectedFlux:
                    if (curve.Detrended != null)
                    {
                        series = new XYSeries(curve.Detrended);
                    }
                    break;
                case YAxisType.DetrendedRawFlux:
                    if (curve.DetrendedRaw != null)
                    {
                        series = new XYSeries(curve.DetrendedRaw);
                    }
                    break;
            }
            if (series == null)
            {
                throw new Exception("No data for selected data type");
            }
        }

        public Star Star
        {
            get { return star; }
            set { star = value; }
        }

        public PlanetProposal PlanetProposal
        {
            get { return proposal; }
            set { proposal = value; }
        }

        public LightCurve LightCurve
        {
            get { return curve; }
            set { curve = value; }
        }

        public YAxisType YAxisType
        {
            get { return yType; }
            set { yType = value; }
        }

        public string Directory
        {
            get { return proposalControl.Directory; }
            set { proposalControl.Directory = value; }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (proposal != null)
            {
                proposal.CommitEdit();
            }
        }

        private void applyButton_Click(object sender, EventArgs e)
        {
            if (proposal != null)
            {
                proposal.CommitEdit();
                // Apply stays off until the control reports another change, and StartEdit opens a
                // new edit so later changes can still be committed or cancelled.
                applyButton.Enabled = false;
                proposal.StartEdit();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            if (proposal != null)
            {
                proposal.CancelEdit();
            }
        }

        /// <summary>
        /// Closing the window any way but OK, such as with its close box, reverts like Cancel.
        /// </summary>
        void EditProposalForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // OK carries DialogResult.OK and so skips the revert; the close box and other closes
            // leave a different result and revert.
            if (DialogResult != DialogResult.OK)
            {
                cancelButton_Click(sender, e);
            }
        }
    }
}
