namespace KepCurve
{
    partial class ProposalControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.chart = new ChartControl();
            this.parameterGrid = new System.Windows.Forms.DataGridView();
            this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.freedomColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.minimumColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.maximumColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.varianceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fitPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.fitButton = new System.Windows.Forms.Button();
            this.roundsLabel = new System.Windows.Forms.Label();
            this.roundsUpDown = new System.Windows.Forms.NumericUpDown();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.parameterGrid)).BeginInit();
            this.fitPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.roundsUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.chart, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.parameterGrid, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.fitPanel, 0, 2);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // chart
            // 
            this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart.Name = "chart";
            this.chart.TabIndex = 0;
            // 
            // parameterGrid
            // 
            this.parameterGrid.AllowUserToAddRows = false;
            this.parameterGrid.AllowUserToDeleteRows = false;
            this.parameterGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.parameterGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameColumn,
            this.valueColumn,
            this.freedomColumn,
            this.minimumColumn,
            this.maximumColumn,
            this.varianceColumn});
            this.parameterGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterGrid.Name = "parameterGrid";
            this.parameterGrid.RowHeadersVisible = false;
            this.parameterGrid.TabIndex = 1;
            this.parameterGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.parameterGrid_CellValueChanged);
            this.parameterGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.parameterGrid_CurrentCellDirtyStateChanged);
            // 
            // nameColumn
            // 
            this.nameColumn.HeaderText = "Parameter";
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.ReadOnly = true;
            // 
            // valueColumn
            // 
            this.valueColumn.HeaderText = "Value";
            this.valueColumn.Name = "valueColumn";
            this.valueColumn.ValueType = typeof(double);
            // 
            // freedomColumn
            // 
            this.freedomColumn.FillWeight = 200F;
            this.freedomColumn.HeaderText = "Freedom";
            this.freedomColumn.Name = "freedomColumn";
            // 
            // minimumColumn
            // 
            this.minimumColumn.HeaderText = "Minimum";
            this.minimumColumn.Name = "minimumColumn";
            this.minimumColumn.ValueType = typeof(double);
            // 
            // maximumColumn
            // 
            this.maximumColumn.HeaderText = "Maximum";
            this.maximumColumn.Name = "maximumColumn";
            this.maximumColumn.ValueType = typeof(double);
            // 
            // varianceColumn
            // 
            this.varianceColumn.HeaderText = "Variance (%)";
            this.varianceColumn.Name = "varianceColumn";
            this.varianceColumn.ValueType = typeof(double);
            // 
            // fitPanel
            // 
            this.fitPanel.Controls.Add(this.fitButton);
            this.fitPanel.Controls.Add(this.roundsLabel);
            this.fitPanel.Controls.Add(this.roundsUpDown);
            this.fitPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fitPanel.Name = "fitPanel";
            this.fitPanel.TabIndex = 2;
            // 
            // fitButton
            // 
            this.fitButton.Name = "fitButton";
            this.fitButton.Size = new System.Drawing.Size(75, 23);
            this.fitButton.TabIndex = 0;
            this.fitButton.Text = "Fit";
            this.fitButton.UseVisualStyleBackColor = true;
            this.fitButton.Click += new System.EventHandler(this.fitButton_Click);
            // 
            // roundsLabel
            // 
            this.roundsLabel.AutoSize = true;
            this.roundsLabel.Name = "roundsLabel";
            this.roundsLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.roundsLabel.Text = "Rounds";
            // 
            // roundsUpDown
            // 
            this.roundsUpDown.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.roundsUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.roundsUpDown.Name = "roundsUpDown";
            this.roundsUpDown.Size = new System.Drawing.Size(70, 20);
            this.roundsUpDown.TabIndex = 1;
            this.roundsUpDown.Value = new decimal(new int[] { 200, 0, 0, 0 });
            // 
            // ProposalControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ProposalControl";
            this.Size = new System.Drawing.Size(780, 519);
            this.tableLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.parameterGrid)).EndInit();
            this.fitPanel.ResumeLayout(false);
            this.fitPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.roundsUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private ChartControl chart;
        private System.Windows.Forms.DataGridView parameterGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn freedomColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn minimumColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn maximumColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn varianceColumn;
        private System.Windows.Forms.FlowLayoutPanel fitPanel;
        private System.Windows.Forms.Button fitButton;
        private System.Windows.Forms.Label roundsLabel;
        private System.Windows.Forms.NumericUpDown roundsUpDown;
    }
}
