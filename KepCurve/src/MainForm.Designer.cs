namespace KepCurve
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.newStarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.normaliseButton = new System.Windows.Forms.ToolStripButton();
            this.detrendButton = new System.Windows.Forms.ToolStripButton();
            this.phaseButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.plotTypeComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.periodLabel = new System.Windows.Forms.ToolStripLabel();
            this.periodTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.deltaSigmaLabel = new System.Windows.Forms.ToolStripLabel();
            this.deltaSigmaTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.deltaFluxLabel = new System.Windows.Forms.ToolStripLabel();
            this.deltaFluxTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.maskExtendByLabel = new System.Windows.Forms.ToolStripLabel();
            this.maskExtendByTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.progressLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.curvesPanel = new System.Windows.Forms.TableLayoutPanel();
            this.curvesListBox = new System.Windows.Forms.ListBox();
            this.mergeButton = new System.Windows.Forms.Button();
            this.curveGrid = new System.Windows.Forms.PropertyGrid();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.plotTab = new System.Windows.Forms.TabPage();
            this.plotChart = new ChartControl();
            this.planetsTab = new System.Windows.Forms.TabPage();
            this.planetsGrid = new System.Windows.Forms.DataGridView();
            this.planetsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.addPlanetButton = new System.Windows.Forms.Button();
            this.editProposalButton = new System.Windows.Forms.Button();
            this.yAxisComboBox = new System.Windows.Forms.ComboBox();
            this.transitsTab = new System.Windows.Forms.TabPage();
            this.transitsGrid = new System.Windows.Forms.DataGridView();
            this.exclusionsTab = new System.Windows.Forms.TabPage();
            this.exclusionsGrid = new System.Windows.Forms.DataGridView();
            this.starTab = new System.Windows.Forms.TabPage();
            this.starPanel = new System.Windows.Forms.TableLayoutPanel();
            this.starGrid = new System.Windows.Forms.PropertyGrid();
            this.fixupPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.fixupButton = new System.Windows.Forms.Button();
            this.skyGroupImage = new skyGroupImage();
            this.ccdArrayImage = new ccdArrayImage();
            this.classLabel = new System.Windows.Forms.Label();
            this.fixupTextBox = new System.Windows.Forms.TextBox();
            this.hrChart = new ChartControl();
            this.pixelsTab = new System.Windows.Forms.TabPage();
            this.pixelsPanel = new System.Windows.Forms.TableLayoutPanel();
            this.apertureImage = new apertureImage();
            this.pixelChart = new ChartControl();
            this.skyChart = new ChartControl();
            this.detrendWorker = new System.ComponentModel.BackgroundWorker();
            this.menuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.curvesPanel.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.plotTab.SuspendLayout();
            this.planetsTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.planetsGrid)).BeginInit();
            this.planetsPanel.SuspendLayout();
            this.transitsTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.transitsGrid)).BeginInit();
            this.exclusionsTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.exclusionsGrid)).BeginInit();
            this.starTab.SuspendLayout();
            this.starPanel.SuspendLayout();
            this.fixupPanel.SuspendLayout();
            this.pixelsTab.SuspendLayout();
            this.pixelsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu});
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.TabIndex = 0;
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newStarMenuItem,
            this.openMenuItem,
            this.saveMenuItem,
            this.exitMenuItem});
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Text = "&File";
            // 
            // newStarMenuItem
            // 
            this.newStarMenuItem.Name = "newStarMenuItem";
            this.newStarMenuItem.Text = "&New star from FITS...";
            this.newStarMenuItem.Click += new System.EventHandler(this.newStarMenuItem_Click);
            // 
            // openMenuItem
            // 
            this.openMenuItem.Name = "openMenuItem";
            this.openMenuItem.Text = "&Open...";
            this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
            // 
            // saveMenuItem
            // 
            this.saveMenuItem.Name = "saveMenuItem";
            this.saveMenuItem.Text = "&Save";
            this.saveMenuItem.Click += new System.EventHandler(this.saveMenuItem_Click);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.normaliseButton,
            this.detrendButton,
            this.phaseButton,
            this.toolStripSeparator1,
            this.plotTypeComboBox,
            this.toolStripSeparator2,
            this.periodLabel,
            this.periodTextBox,
            this.deltaSigmaLabel,
            this.deltaSigmaTextBox,
            this.deltaFluxLabel,
            this.deltaFluxTextBox,
            this.maskExtendByLabel,
            this.maskExtendByTextBox});
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.TabIndex = 1;
            // 
            // normaliseButton
            // 
            this.normaliseButton.Image = global::KepCurve.Properties.Resources.normalise;
            this.normaliseButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.normaliseButton.Name = "normaliseButton";
            this.normaliseButton.Text = "Normalise";
            this.normaliseButton.Click += new System.EventHandler(this.normaliseButton_Click);
            // 
            // detrendButton
            // 
            this.detrendButton.Image = global::KepCurve.Properties.Resources.detrend;
            this.detrendButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.detrendButton.Name = "detrendButton";
            this.detrendButton.Text = "Detrend";
            this.detrendButton.Click += new System.EventHandler(this.detrendButton_Click);
            // 
            // phaseButton
            // 
            this.phaseButton.Image = global::KepCurve.Properties.Resources.phase;
            this.phaseButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.phaseButton.Name = "phaseButton";
            this.phaseButton.Text = "Phase";
            this.phaseButton.ToolTipText = "Fold the selected curve on the selected planet";
            this.phaseButton.Click += new System.EventHandler(this.phaseButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // plotTypeComboBox
            // 
            this.plotTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.plotTypeComboBox.Name = "plotTypeComboBox";
            this.plotTypeComboBox.Size = new System.Drawing.Size(170, 25);
            this.plotTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.plotTypeComboBox_SelectedIndexChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // periodLabel
            // 
            this.periodLabel.Name = "periodLabel";
            this.periodLabel.Text = "Window (points)";
            // 
            // periodTextBox
            // 
            this.periodTextBox.Name = "periodTextBox";
            this.periodTextBox.Size = new System.Drawing.Size(40, 25);
            this.periodTextBox.Text = "31";
            // 
            // deltaSigmaLabel
            // 
            this.deltaSigmaLabel.Name = "deltaSigmaLabel";
            this.deltaSigmaLabel.Text = "Slope sigmas";
            // 
            // deltaSigmaTextBox
            // 
            this.deltaSigmaTextBox.Name = "deltaSigmaTextBox";
            this.deltaSigmaTextBox.Size = new System.Drawing.Size(40, 25);
            this.deltaSigmaTextBox.Text = "3";
            // 
            // deltaFluxLabel
            // 
            this.deltaFluxLabel.Name = "deltaFluxLabel";
            this.deltaFluxLabel.Text = "Flux sigmas";
            // 
            // deltaFluxTextBox
            // 
            this.deltaFluxTextBox.Name = "deltaFluxTextBox";
            this.deltaFluxTextBox.Size = new System.Drawing.Size(40, 25);
            this.deltaFluxTextBox.Text = "3";
            // 
            // maskExtendByLabel
            // 
            this.maskExtendByLabel.Name = "maskExtendByLabel";
            this.maskExtendByLabel.Text = "Mask extend";
            // 
            // maskExtendByTextBox
            // 
            this.maskExtendByTextBox.Name = "maskExtendByTextBox";
            this.maskExtendByTextBox.Size = new System.Drawing.Size(30, 25);
            this.maskExtendByTextBox.Text = "3";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.progressBar,
            this.progressLabel});
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.TabIndex = 3;
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(200, 16);
            // 
            // progressLabel
            // 
            this.progressLabel.Name = "progressLabel";
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.curvesPanel);
            this.splitContainer.Panel2.Controls.Add(this.tabControl);
            this.splitContainer.Size = new System.Drawing.Size(1100, 650);
            this.splitContainer.SplitterDistance = 260;
            this.splitContainer.TabIndex = 2;
            // 
            // curvesPanel
            // 
            this.curvesPanel.ColumnCount = 1;
            this.curvesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.curvesPanel.Controls.Add(this.curvesListBox, 0, 0);
            this.curvesPanel.Controls.Add(this.mergeButton, 0, 1);
            this.curvesPanel.Controls.Add(this.curveGrid, 0, 2);
            this.curvesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.curvesPanel.Name = "curvesPanel";
            this.curvesPanel.RowCount = 3;
            this.curvesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.curvesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.curvesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            // 
            // curvesListBox
            // 
            this.curvesListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.curvesListBox.Name = "curvesListBox";
            this.curvesListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.curvesListBox.TabIndex = 0;
            this.curvesListBox.SelectedIndexChanged += new System.EventHandler(this.curvesListBox_SelectedIndexChanged);
            // 
            // mergeButton
            // 
            this.mergeButton.Name = "mergeButton";
            this.mergeButton.Size = new System.Drawing.Size(120, 25);
            this.mergeButton.TabIndex = 1;
            this.mergeButton.Text = "Merge selected";
            this.mergeButton.UseVisualStyleBackColor = true;
            this.mergeButton.Click += new System.EventHandler(this.mergeButton_Click);
            // 
            // curveGrid
            // 
            this.curveGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.curveGrid.Name = "curveGrid";
            this.curveGrid.TabIndex = 2;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.plotTab);
            this.tabControl.Controls.Add(this.planetsTab);
            this.tabControl.Controls.Add(this.transitsTab);
            this.tabControl.Controls.Add(this.exclusionsTab);
            this.tabControl.Controls.Add(this.starTab);
            this.tabControl.Controls.Add(this.pixelsTab);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.TabIndex = 0;
            // 
            // plotTab
            // 
            this.plotTab.Controls.Add(this.plotChart);
            this.plotTab.Name = "plotTab";
            this.plotTab.Text = "Plot";
            // 
            // plotChart
            // 
            this.plotChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plotChart.Name = "plotChart";
            this.plotChart.TabIndex = 0;
            // 
            // planetsTab
            // 
            this.planetsTab.Controls.Add(this.planetsGrid);
            this.planetsTab.Controls.Add(this.planetsPanel);
            this.planetsTab.Name = "planetsTab";
            this.planetsTab.Text = "Planets";
            // 
            // planetsGrid
            // 
            this.planetsGrid.AllowUserToAddRows = false;
            this.planetsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.planetsGrid.Name = "planetsGrid";
            this.planetsGrid.TabIndex = 0;
            this.planetsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.planetsGrid_CellValueChanged);
            this.planetsGrid.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.grid_DataBindingComplete);
            this.planetsGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.grid_DataError);
            // 
            // planetsPanel
            // 
            this.planetsPanel.Controls.Add(this.addPlanetButton);
            this.planetsPanel.Controls.Add(this.editProposalButton);
            this.planetsPanel.Controls.Add(this.yAxisComboBox);
            this.planetsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.planetsPanel.Name = "planetsPanel";
            this.planetsPanel.Size = new System.Drawing.Size(800, 32);
            // 
            // addPlanetButton
            // 
            this.addPlanetButton.Name = "addPlanetButton";
            this.addPlanetButton.Size = new System.Drawing.Size(90, 25);
            this.addPlanetButton.Text = "Add planet";
            this.addPlanetButton.UseVisualStyleBackColor = true;
            this.addPlanetButton.Click += new System.EventHandler(this.addPlanetButton_Click);
            // 
            // editProposalButton
            // 
            this.editProposalButton.Name = "editProposalButton";
            this.editProposalButton.Size = new System.Drawing.Size(110, 25);
            this.editProposalButton.Text = "Edit proposal";
            this.editProposalButton.UseVisualStyleBackColor = true;
            this.editProposalButton.Click += new System.EventHandler(this.editProposalButton_Click);
            // 
            // yAxisComboBox
            // 
            this.yAxisComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.yAxisComboBox.Name = "yAxisComboBox";
            this.yAxisComboBox.Size = new System.Drawing.Size(180, 21);
            // 
            // transitsTab
            // 
            this.transitsTab.Controls.Add(this.transitsGrid);
            this.transitsTab.Name = "transitsTab";
            this.transitsTab.Text = "Transits";
            // 
            // transitsGrid
            // 
            this.transitsGrid.AllowUserToAddRows = false;
            this.transitsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transitsGrid.Name = "transitsGrid";
            this.transitsGrid.TabIndex = 0;
            this.transitsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.transitsGrid_CellValueChanged);
            this.transitsGrid.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.grid_DataBindingComplete);
            this.transitsGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.grid_DataError);
            // 
            // exclusionsTab
            // 
            this.exclusionsTab.Controls.Add(this.exclusionsGrid);
            this.exclusionsTab.Name = "exclusionsTab";
            this.exclusionsTab.Text = "Exclusions";
            // 
            // exclusionsGrid
            // 
            this.exclusionsGrid.AllowUserToAddRows = false;
            this.exclusionsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.exclusionsGrid.Name = "exclusionsGrid";
            this.exclusionsGrid.TabIndex = 0;
            this.exclusionsGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.grid_DataError);
            // 
            // starTab
            // 
            this.starTab.Controls.Add(this.starPanel);
            this.starTab.Name = "starTab";
            this.starTab.Text = "Star";
            // 
            // starPanel
            // 
            this.starPanel.ColumnCount = 3;
            this.starPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 300F));
            this.starPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            this.starPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.starPanel.Controls.Add(this.starGrid, 0, 0);
            this.starPanel.Controls.Add(this.fixupPanel, 1, 0);
            this.starPanel.Controls.Add(this.hrChart, 2, 0);
            this.starPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.starPanel.Name = "starPanel";
            this.starPanel.RowCount = 1;
            this.starPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // starGrid
            // 
            this.starGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.starGrid.Name = "starGrid";
            this.starGrid.TabIndex = 0;
            // 
            // fixupPanel
            // 
            this.fixupPanel.Controls.Add(this.fixupButton);
            this.fixupPanel.Controls.Add(this.fixupTextBox);
            this.fixupPanel.Controls.Add(this.skyGroupImage);
            this.fixupPanel.Controls.Add(this.ccdArrayImage);
            this.fixupPanel.Controls.Add(this.classLabel);
            this.fixupPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fixupPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.fixupPanel.Name = "fixupPanel";
            // 
            // fixupButton
            // 
            this.fixupButton.Name = "fixupButton";
            this.fixupButton.Size = new System.Drawing.Size(175, 25);
            this.fixupButton.Text = "Fixup stellar parameters";
            this.fixupButton.UseVisualStyleBackColor = true;
            this.fixupButton.Click += new System.EventHandler(this.fixupButton_Click);
            // 
            // fixupTextBox
            // 
            this.fixupTextBox.Multiline = true;
            this.fixupTextBox.Name = "fixupTextBox";
            this.fixupTextBox.ReadOnly = true;
            this.fixupTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.fixupTextBox.Size = new System.Drawing.Size(175, 80);
            // 
            // skyGroupImage
            // 
            this.skyGroupImage.Name = "skyGroupImage";
            this.skyGroupImage.Size = new System.Drawing.Size(175, 175);
            // 
            // ccdArrayImage
            // 
            this.ccdArrayImage.Name = "ccdArrayImage";
            this.ccdArrayImage.Size = new System.Drawing.Size(175, 175);
            // 
            // classLabel
            // 
            this.classLabel.AutoSize = true;
            this.classLabel.MaximumSize = new System.Drawing.Size(175, 0);
            this.classLabel.Name = "classLabel";
            // 
            // hrChart
            // 
            this.hrChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hrChart.Name = "hrChart";
            this.hrChart.TabIndex = 2;
            // 
            // pixelsTab
            // 
            this.pixelsTab.Controls.Add(this.pixelsPanel);
            this.pixelsTab.Name = "pixelsTab";
            this.pixelsTab.Text = "Pixels";
            // 
            // pixelsPanel
            // 
            this.pixelsPanel.ColumnCount = 2;
            this.pixelsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 280F));
            this.pixelsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pixelsPanel.Controls.Add(this.apertureImage, 0, 0);
            this.pixelsPanel.Controls.Add(this.pixelChart, 1, 0);
            this.pixelsPanel.Controls.Add(this.skyChart, 1, 1);
            this.pixelsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pixelsPanel.Name = "pixelsPanel";
            this.pixelsPanel.RowCount = 2;
            this.pixelsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pixelsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            // 
            // apertureImage
            // 
            this.apertureImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.apertureImage.Name = "apertureImage";
            // 
            // pixelChart
            // 
            this.pixelChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pixelChart.Name = "pixelChart";
            // 
            // skyChart
            // 
            this.skyChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.skyChart.Name = "skyChart";
            // 
            // detrendWorker
            // 
            this.detrendWorker.WorkerReportsProgress = true;
            this.detrendWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.detrendWorker_DoWork);
            this.detrendWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.detrendWorker_ProgressChanged);
            this.detrendWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.detrendWorker_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1100, 720);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "KepCurve";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.curvesPanel.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.plotTab.ResumeLayout(false);
            this.planetsTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.planetsGrid)).EndInit();
            this.planetsPanel.ResumeLayout(false);
            this.transitsTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.transitsGrid)).EndInit();
            this.exclusionsTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.exclusionsGrid)).EndInit();
            this.starTab.ResumeLayout(false);
            this.starPanel.ResumeLayout(false);
            this.fixupPanel.ResumeLayout(false);
            this.fixupPanel.PerformLayout();
            this.pixelsTab.ResumeLayout(false);
            this.pixelsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileMenu;
        private System.Windows.Forms.ToolStripMenuItem newStarMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton normaliseButton;
        private System.Windows.Forms.ToolStripButton detrendButton;
        private System.Windows.Forms.ToolStripButton phaseButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripComboBox plotTypeComboBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel periodLabel;
        private System.Windows.Forms.ToolStripTextBox periodTextBox;
        private System.Windows.Forms.ToolStripLabel deltaSigmaLabel;
        private System.Windows.Forms.ToolStripTextBox deltaSigmaTextBox;
        private System.Windows.Forms.ToolStripLabel deltaFluxLabel;
        private System.Windows.Forms.ToolStripTextBox deltaFluxTextBox;
        private System.Windows.Forms.ToolStripLabel maskExtendByLabel;
        private System.Windows.Forms.ToolStripTextBox maskExtendByTextBox;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripProgressBar progressBar;
        private System.Windows.Forms.ToolStripStatusLabel progressLabel;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.TableLayoutPanel curvesPanel;
        private System.Windows.Forms.ListBox curvesListBox;
        private System.Windows.Forms.Button mergeButton;
        private System.Windows.Forms.PropertyGrid curveGrid;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage plotTab;
        private ChartControl plotChart;
        private System.Windows.Forms.TabPage planetsTab;
        private System.Windows.Forms.DataGridView planetsGrid;
        private System.Windows.Forms.FlowLayoutPanel planetsPanel;
        private System.Windows.Forms.Button addPlanetButton;
        private System.Windows.Forms.Button editProposalButton;
        private System.Windows.Forms.ComboBox yAxisComboBox;
        private System.Windows.Forms.TabPage transitsTab;
        private System.Windows.Forms.DataGridView transitsGrid;
        private System.Windows.Forms.TabPage exclusionsTab;
        private System.Windows.Forms.DataGridView exclusionsGrid;
        private System.Windows.Forms.TabPage starTab;
        private System.Windows.Forms.TableLayoutPanel starPanel;
        private System.Windows.Forms.PropertyGrid starGrid;
        private System.Windows.Forms.FlowLayoutPanel fixupPanel;
        private System.Windows.Forms.Button fixupButton;
        private System.Windows.Forms.TextBox fixupTextBox;
        private skyGroupImage skyGroupImage;
        private ccdArrayImage ccdArrayImage;
        private System.Windows.Forms.Label classLabel;
        private ChartControl hrChart;
        private System.Windows.Forms.TabPage pixelsTab;
        private System.Windows.Forms.TableLayoutPanel pixelsPanel;
        private apertureImage apertureImage;
        private ChartControl pixelChart;
        private ChartControl skyChart;
        private System.ComponentModel.BackgroundWorker detrendWorker;
    }
}
