namespace KepCurve
{
    partial class ChartControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.xyChart = new xyChart();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.saveToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.showXrulersButton = new System.Windows.Forms.ToolStripButton();
            this.showYrulersButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.zoomToXButton = new System.Windows.Forms.ToolStripButton();
            this.zoomToYButton = new System.Windows.Forms.ToolStripButton();
            this.zoomToBothButton = new System.Windows.Forms.ToolStripButton();
            this.zoomXfullButton = new System.Windows.Forms.ToolStripButton();
            this.zoomYfullButton = new System.Windows.Forms.ToolStripButton();
            this.zoomFullButton = new System.Windows.Forms.ToolStripButton();
            this.transitSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.excludeXButton = new System.Windows.Forms.ToolStripButton();
            this.markTransitButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.panFastLeftButton = new System.Windows.Forms.ToolStripButton();
            this.panSlowLeftButton = new System.Windows.Forms.ToolStripButton();
            this.panSlowRightButton = new System.Windows.Forms.ToolStripButton();
            this.panFastRightButton = new System.Windows.Forms.ToolStripButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.xyChart, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.toolStrip, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(480, 350);
            this.tableLayoutPanel1.TabIndex = 0;
            this.xyChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xyChart.LabelX = null;
            this.xyChart.LabelY = null;
            this.xyChart.Location = new System.Drawing.Point(3, 28);
            this.xyChart.MaxX = double.MinValue;
            this.xyChart.MaxY = double.MinValue;
            this.xyChart.MinX = double.MaxValue;
            this.xyChart.MinY = double.MaxValue;
            this.xyChart.Name = "xyChart";
            this.xyChart.SameScale = false;
            this.xyChart.Size = new System.Drawing.Size(474, 319);
            this.xyChart.TabIndex = 2;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripButton,
            this.saveToolStripSeparator,
            this.showXrulersButton,
            this.showYrulersButton,
            this.toolStripSeparator5,
            this.zoomToXButton,
            this.zoomToYButton,
            this.zoomToBothButton,
            this.zoomXfullButton,
            this.zoomYfullButton,
            this.zoomFullButton,
            this.transitSeparator,
            this.excludeXButton,
            this.markTransitButton,
            this.toolStripSeparator1,
            this.panFastLeftButton,
            this.panSlowLeftButton,
            this.panSlowRightButton,
            this.panFastRightButton});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(480, 25);
            this.toolStrip.TabIndex = 3;
            this.toolStrip.Text = "toolStrip1";
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripButton.Image")));
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveToolStripButton.Text = "&Save";
            this.saveToolStripButton.Click += new System.EventHandler(this.saveToolStripButton_Click);
            this.saveToolStripSeparator.Name = "saveToolStripSeparator";
            this.saveToolStripSeparator.Size = new System.Drawing.Size(6, 25);
            this.showXrulersButton.CheckOnClick = true;
            this.showXrulersButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.showXrulersButton.Image = global::KepCurve.Properties.Resources.rulersX;
            this.showXrulersButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showXrulersButton.Name = "showXrulersButton";
            this.showXrulersButton.Size = new System.Drawing.Size(23, 22);
            this.showXrulersButton.Text = "X rulers";
            this.showXrulersButton.ToolTipText = "Show X rulers";
            this.showXrulersButton.CheckedChanged += new System.EventHandler(this.showXrulers_CheckChanged);
            this.showYrulersButton.CheckOnClick = true;
            this.showYrulersButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.showYrulersButton.Image = global::KepCurve.Properties.Resources.rulersY;
            this.showYrulersButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showYrulersButton.Name = "showYrulersButton";
            this.showYrulersButton.Size = new System.Drawing.Size(23, 22);
            this.showYrulersButton.Text = "Y rulers";
            this.showYrulersButton.ToolTipText = "Show Y rulers";
            this.showYrulersButton.CheckedChanged += new System.EventHandler(this.showYrulers_CheckChanged);
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            this.zoomToXButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomToXButton.Image = global::KepCurve.Properties.Resources.zoomX;
            this.zoomToXButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomToXButton.Name = "zoomToXButton";
            this.zoomToXButton.Size = new System.Drawing.Size(23, 22);
            this.zoomToXButton.Text = "Zoom to X rulers";
            this.zoomToXButton.Click += new System.EventHandler(this.zoomToXButton_Click);
            this.zoomToYButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomToYButton.Image = global::KepCurve.Properties.Resources.zoomY;
            this.zoomToYButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomToYButton.Name = "zoomToYButton";
            this.zoomToYButton.Size = new System.Drawing.Size(23, 22);
            this.zoomToYButton.Text = "Zoom to Y rulers";
            this.zoomToYButton.Click += new System.EventHandler(this.zoomToYButton_Click);
            this.zoomToBothButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomToBothButton.Image = global::KepCurve.Properties.Resources.zoomBoth;
            this.zoomToBothButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomToBothButton.Name = "zoomToBothButton";
            this.zoomToBothButton.Size = new System.Drawing.Size(23, 22);
            this.zoomToBothButton.Text = "Zoom to both rulers";
            this.zoomToBothButton.Click += new System.EventHandler(this.zoomToBothButton_Click);
            this.zoomXfullButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomXfullButton.Image = global::KepCurve.Properties.Resources.zoomXfull;
            this.zoomXfullButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomXfullButton.Name = "zoomXfullButton";
            this.zoomXfullButton.Size = new System.Drawing.Size(23, 22);
            this.zoomXfullButton.Text = "Reset X zoom";
            this.zoomXfullButton.Click += new System.EventHandler(this.zoomXfullButton_Click);
            this.zoomYfullButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomYfullButton.Image = global::KepCurve.Properties.Resources.zoomYfull;
            this.zoomYfullButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomYfullButton.Name = "zoomYfullButton";
            this.zoomYfullButton.Size = new System.Drawing.Size(23, 22);
            this.zoomYfullButton.Text = "Reset Y zoom";
            this.zoomYfullButton.Click += new System.EventHandler(this.zoomYfullButton_Click);
            this.zoomFullButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomFullButton.Image = global::KepCurve.Properties.Resources.zoomBothFull;
            this.zoomFullButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomFullButton.Name = "zoomFullButton";
            this.zoomFullButton.Size = new System.Drawing.Size(23, 22);
            this.zoomFullButton.Text = "Zoom full";
            this.zoomFullButton.ToolTipText = "Zoom full";
            this.zoomFullButton.Click += new System.EventHandler(this.zoomFullButton_Click);
            this.transitSeparator.Name = "transitSeparator";
            this.transitSeparator.Size = new System.Drawing.Size(6, 25);
            this.excludeXButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.excludeXButton.Image = global::KepCurve.Properties.Resources.excludeX;
            this.excludeXButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.excludeXButton.Name = "excludeXButton";
            this.excludeXButton.Size = new System.Drawing.Size(23, 22);
            this.excludeXButton.Text = "Exclude X rulers region";
            this.excludeXButton.Click += new System.EventHandler(this.excludeXButton_Click);
            this.markTransitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.markTransitButton.Image = global::KepCurve.Properties.Resources.markTransit;
            this.markTransitButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.markTransitButton.Name = "markTransitButton";
            this.markTransitButton.Size = new System.Drawing.Size(23, 22);
            this.markTransitButton.Text = "Mark transit";
            this.markTransitButton.Click += new System.EventHandler(this.markTransitButton_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            this.panFastLeftButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.panFastLeftButton.Image = ((System.Drawing.Image)(resources.GetObject("panFastLeftButton.Image")));
            this.panFastLeftButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.panFastLeftButton.Name = "panFastLeftButton";
            this.panFastLeftButton.Size = new System.Drawing.Size(23, 22);
            this.panFastLeftButton.Text = "toolStripButton1";
            this.panFastLeftButton.ToolTipText = "Pan fast left";
            this.panFastLeftButton.Click += new System.EventHandler(this.panFastLeftButton_Click);
            this.panSlowLeftButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.panSlowLeftButton.Image = ((System.Drawing.Image)(resources.GetObject("panSlowLeftButton.Image")));
            this.panSlowLeftButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.panSlowLeftButton.Name = "panSlowLeftButton";
            this.panSlowLeftButton.Size = new System.Drawing.Size(23, 22);
            this.panSlowLeftButton.Text = "toolStripButton2";
            this.panSlowLeftButton.ToolTipText = "Pan left";
            this.panSlowLeftButton.Click += new System.EventHandler(this.panSlowLeftButton_Click);
            this.panSlowRightButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.panSlowRightButton.Image = ((System.Drawing.Image)(resources.GetObject("panSlowRightButton.Image")));
            this.panSlowRightButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.panSlowRightButton.Name = "panSlowRightButton";
            this.panSlowRightButton.Size = new System.Drawing.Size(23, 22);
            this.panSlowRightButton.Text = "toolStripButton3";
            this.panSlowRightButton.ToolTipText = "Pan right";
            this.panSlowRightButton.Click += new System.EventHandler(this.panSlowRightButton_Click);
            this.panFastRightButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.panFastRightButton.Image = ((System.Drawing.Image)(resources.GetObject("panFastRightButton.Image")));
            this.panFastRightButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.panFastRightButton.Name = "panFastRightButton";
            this.panFastRightButton.Size = new System.Drawing.Size(23, 22);
            this.panFastRightButton.Text = "toolStripButton4";
            this.panFastRightButton.ToolTipText = "Pan fast right";
            this.panFastRightButton.Click += new System.EventHandler(this.panFastRightButton_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ChartControl";
            this.Size = new System.Drawing.Size(480, 350);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private xyChart xyChart;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        private System.Windows.Forms.ToolStripSeparator saveToolStripSeparator;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton zoomFullButton;
        private System.Windows.Forms.ToolStripButton panFastLeftButton;
        private System.Windows.Forms.ToolStripButton panSlowLeftButton;
        private System.Windows.Forms.ToolStripButton panSlowRightButton;
        private System.Windows.Forms.ToolStripButton panFastRightButton;
        private System.Windows.Forms.ToolStripSeparator transitSeparator;
        private System.Windows.Forms.ToolStripButton showXrulersButton;
        private System.Windows.Forms.ToolStripButton showYrulersButton;
        private System.Windows.Forms.ToolStripButton zoomToXButton;
        private System.Windows.Forms.ToolStripButton zoomToYButton;
        private System.Windows.Forms.ToolStripButton zoomToBothButton;
        private System.Windows.Forms.ToolStripButton markTransitButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton excludeXButton;
        private System.Windows.Forms.ToolStripButton zoomXfullButton;
        private System.Windows.Forms.ToolStripButton zoomYfullButton;
    }
}
