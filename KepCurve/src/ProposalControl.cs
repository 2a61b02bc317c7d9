using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace KepCurve
{
    /// <summary>
    /// Shows a planet proposal's data around mid-transit with its model and residuals, lets the
    /// user edit its parameters, and fits the Global ones by random search.
    /// </summary>
    public partial class ProposalControl : UserControl
    {
        private PlanetProposal proposal = null;
        /// <summary>
        /// The parameter shown in each grid row, row for row.
        /// </summary>
        private List<PlanetParameter> rowParameters = new List<PlanetParameter>();
        private bool filling = false;

        public event ParameterChanged ParameterChanged;

        public ProposalControl()
        {
            InitializeComponent();
            chart.ShowTransitMarking = false;
            foreach (ParameterFreedom freedom in Enum.GetValues(typeof(ParameterFreedom)))
            {
                freedomColumn.Items.Add(TypeDescriptor.GetConverter(typeof(ParameterFreedom)).ConvertToString(freedom));
            }
        }

        public PlanetProposal PlanetProposal
        {
            get { return proposal; }
            set
            {
                proposal = value;
                FillGrid();
                Redraw();
            }
        }

        public string LabelX
        {
            get { return chart.LabelX; }
            set { chart.LabelX = value; }
        }

        public string LabelY
        {
            get { return chart.LabelY; }
            set { chart.LabelY = value; }
        }

        public string Directory
        {
            get { return chart.Directory; }
            set { chart.Directory = value; }
        }

        private void FillGrid()
        {
            filling = true;
            parameterGrid.Rows.Clear();
            rowParameters.Clear();
            if (proposal != null)
            {
                AddRows(proposal.FixedParameters);
                AddRows(proposal.GlobalParameters);
                AddRows(proposal.PerTransitParameters);
            }
            filling = false;
        }

        private void AddRows(List<PlanetParameter> parameters)
        {
            foreach (PlanetParameter parameter in parameters)
            {
                parameterGrid.Rows.Add(RowValues(parameter));
                rowParameters.Add(parameter);
            }
        }

        /// <summary>
        /// A parameter's row as the proposal holds it.
        /// </summary>
        private object[] RowValues(PlanetParameter parameter)
        {
            return new object[] { parameter.Name, parameter.Value, freedomColumn.Items[(int)FreedomOf(parameter)], parameter.MinimumValue, parameter.MaximumValue, parameter.Variance };
        }

        /// <summary>
        /// The freedom of the list that holds the parameter.
        /// </summary>
        private ParameterFreedom FreedomOf(PlanetParameter parameter)
        {
            return proposal.GlobalParameters.Contains(parameter) ? ParameterFreedom.Global
                : proposal.PerTransitParameters.Contains(parameter) ? ParameterFreedom.PerTransit : ParameterFreedom.None;
        }

        private void Redraw()
        {
            foreach (XYSeries shown in new List<XYSeries>(chart.Series))
            {
                chart.RemoveSeries(shown);
            }
            if (proposal != null && proposal.XYSeries != null)
            {
                chart.AddSeries(proposal.XYSeries);
                chart.AddSeries(proposal.LimbDarkenedCurve);
                // The residuals sit just below the data so both fill the chart.
                XYSeries residuals = new XYSeries(proposal.Residuals, proposal.XYSeries.GetMinY() - proposal.Residuals.GetMaxY());
                residuals.Colour = Color.Red;
                chart.AddSeries(residuals);
                chart.GetRanges();
            }
            chart.Refresh();
        }

        private void parameterGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (filling || proposal == null || e.RowIndex < 0 || e.RowIndex >= rowParameters.Count)
            {
                return;
            }
            PlanetParameter parameter = rowParameters[e.RowIndex];
            DataGridViewCellCollection cells = parameterGrid.Rows[e.RowIndex].Cells;
            if (e.ColumnIndex == valueColumn.Index)
            {
                double value = Convert.ToDouble(cells[valueColumn.Index].Value);
                parameter.SetValue(value);
                // CommitEdit writes the best value, so a typed value must become the best one.
                parameter.SetBest();
                proposal.RecomputeResiduals();
                proposal.RecomputeLimbDarkenedCurve();
                Redraw();
                if (ParameterChanged != null)
                {
                    ParameterChanged(this, value);
                }
            }
            else if (e.ColumnIndex != nameColumn.Index)
            {
                // A blank or unknown freedom, such as Mono's combo-box cell commits when its list
                // opens, keeps the present one.
                int index = freedomColumn.Items.IndexOf(cells[freedomColumn.Index].Value);
                ParameterFreedom freedom = index < 0 ? FreedomOf(parameter) : (ParameterFreedom)index;
                try
                {
                    proposal.ConfigureParameter(parameter.Name, freedom, Convert.ToDouble(cells[minimumColumn.Index].Value),
                        Convert.ToDouble(cells[maximumColumn.Index].Value), Convert.ToDouble(cells[varianceColumn.Index].Value));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                // Refused or not, the row shows what the proposal holds.
                filling = true;
                parameterGrid.Rows[e.RowIndex].SetValues(RowValues(parameter));
                filling = false;
            }
        }

        /// <summary>
        /// A freedom picked from the list counts at once rather than when the cell is left.
        /// </summary>
        private void parameterGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (parameterGrid.CurrentCell is DataGridViewComboBoxCell)
            {
                parameterGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Random search over the Global parameters: each round tries a guess for each in turn and
        /// keeps it only where the weighted sum of residuals falls.
        /// </summary>
        private void fitButton_Click(object sender, EventArgs e)
        {
            if (proposal == null || proposal.XYSeries == null)
            {
                return;
            }
            proposal.RecomputeResiduals();
            double best = proposal.WeightedSumOfResiduals;
            for (int round = 0; round < (int)roundsUpDown.Value; round++)
            {
                foreach (PlanetParameter parameter in proposal.GlobalParameters)
                {
                    parameter.MakeGuess();
                    proposal.RecomputeResiduals();
                    double sum = proposal.WeightedSumOfResiduals;
                    if (sum < best)
                    {
                        parameter.AcceptGuess();
                        parameter.SetBest();
                        best = sum;
                    }
                    else
                    {
                        parameter.RestoreValue();
                    }
                }
            }
            proposal.RecomputeResiduals();
            proposal.RecomputeLimbDarkenedCurve();
            FillGrid();
            Redraw();
            if (ParameterChanged != null)
            {
                ParameterChanged(this, best);
            }
        }
    }
}
