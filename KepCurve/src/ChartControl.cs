/*
 * Wraps an xyChart in a toolbar control. It passes axis range, label and colour properties through
 * to the chart, and it keeps two reusable pairs of rulers whose values drive zooming, panning and
 * marking. The toolbar handlers do several jobs: they show rulers, zoom to the region between
 * them, refit the view to the data, pan along X, save the chart as an image, and, when a Star is
 * set, record exclusions and transits read from the ruler positions. Dragging either X ruler
 * raises XRangeChanged with the two X bounds in ascending order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;

namespace KepCurve
{
    public partial class ChartControl : UserControl
    {
        /// <summary>
        /// Used as the starting folder of the save dialog; it is set only through the Directory
        /// property.
        /// </summary>
        private string directory;

        /// <summary>
        /// Receives the exclusions and transits built from ruler positions; while it is null,
        /// Exclude and MarkTransit return without doing anything.
        /// </summary>
        Star star = null;

        /// <summary>
        /// The four rulers are created once and reused. ShowRulers adds and removes them from the
        /// chart, while the zoom and set-position methods only change their values. x1 and x2 mark
        /// the X bounds; y1 and y2 mark the Y bounds.
        /// </summary>
        private Ruler x1 = new Ruler(false, 0, Color.Black);
        private Ruler x2 = new Ruler(false, 0, Color.Black);
        private Ruler y1 = new Ruler(true, 0, Color.Black);
        private Ruler y2 = new Ruler(true, 0, Color.Black);

        private bool showTransitMarking = true;

        public ChartControl()
        {
            InitializeComponent();

            toolStrip.Renderer = new ToolRenderer();

            // Listening to ruler drags is what lets the control raise XRangeChanged.
            xyChart.RulerMoved += new RulerMoved(xyChart_RulerMoved);
        }

        /// <summary>
        /// Only drags of x1 or x2 are forwarded. The bounds are read from both rulers and passed
        /// smallest first, so x1 at 8 and x2 at 3 are reported as 3 and 8.
        /// </summary>
        private void xyChart_RulerMoved(object sender, double value)
        {
            if (XRangeChanged != null && (sender == x1 || sender == x2))
            {
                if (x1.Value > x2.Value)
                {
                    XRangeChanged(sender, x2.Value, x1.Value);
                }
                else
                {
                    XRangeChanged(sender, x1.Value, x2.Value);
                }
            }
        }

        public IList<XYSeries> Series
        {
            get { return xyChart.Series; }
        }

        public IList<Ruler> Rulers
        {
            get { return xyChart.Rulers; }
        }

        /// <summary>
        /// Shows or hides the save button, the transit separator, the exclude button, the
        /// mark-transit button and the save separator together.
        /// </summary>
        public Boolean ShowTransitMarking
        {
            set
            {
                showTransitMarking = value;
                saveToolStripButton.Visible = value;
                saveToolStripSeparator.Visible = value;
                transitSeparator.Visible = value;
                excludeXButton.Visible = value;
                markTransitButton.Visible = value;
            }
        }

        public Boolean SameScale
        {
            get { return xyChart.SameScale; }
            set { xyChart.SameScale = value; }
        }

        public double MaxX
        {
            get { return xyChart.MaxX; }
            set { xyChart.MaxX = value; }
        }

        /// <summary>
        /// Returns the X ruler holding the larger value; when both are equal it returns x2.
        /// </summary>
        public Ruler MaxXRuler
        {
            get 
            {
                return (x1.Value > x2.Value) ? x1 : x2;
            }
        }

        public double MinX
        {
            get { return xyChart.MinX; }
            set { xyChart.MinX = value; }
        }

        /// <summary>
        /// On equal values this returns x1 while MaxXRuler returns x2, so the two properties never
        /// return the same ruler.
        /// </summary>
        public Ruler MinXRuler
        {
            get
            {
                return (x1.Value <= x2.Value) ? x1 : x2;
            }
        }

        public String LabelX
        {
            get { return xyChart.LabelX; }
            set { xyChart.LabelX = value; }
        }

        public double MaxY
        {
            get { return xyChart.MaxY; }
            set { xyChart.MaxY = value; }
        }

        public double MinY
        {
            get { return xyChart.MinY; }
            set { xyChart.MinY = value; }
        }

        public String LabelY
        {
            get { return xyChart.LabelY; }
            set { xyChart.LabelY = value; }
        }

        public Boolean NegateYLabels
        {
            get { return xyChart.NegateYLabels; }
            set { xyChart.NegateYLabels = value; }
        }

        public Color AxisColour
        {
            set { xyChart.AxisColour = value; }
            get { return xyChart.AxisColour; }
        }

        public Color TextColour
        {
            set { xyChart.TextColour = value; }
            get { return xyChart.TextColour; }
        }

        /// <summary>
        /// Sets the colour on both the chart and the control so their backgrounds match; the getter
        /// reads only the control's own colour.
        /// </summary>
        public override Color BackColor
        {
            set
            {
                xyChart.BackColor = value;
                base.BackColor = value;
            }
            get
            {
                return base.BackColor;
            }
        }

        public string Directory
        {
            get { return directory; }
            set { directory = value; }
        }

        public Star Star
        {
            set { star = value; }
            get { return star; }
        }

        public void AddSeries(XYSeries series)
        {
            xyChart.AddSeries(series);
        }

        public void RemoveSeries(XYSeries series)
        {
            xyChart.RemoveSeries(series);
        }

        /// <summary>
        /// First clears every ruler from the chart, then re-adds each requested pair 10% in from
        /// the edges of the current view. For example, with X from 0 to 50, x1 goes to 5 and x2 to
        /// 45. Any earlier ruler positions are lost, and with both flags false the chart is left
        /// with no rulers.
        /// </summary>
        private void ShowRulers(Boolean showX, Boolean showY)
        {
            double xwidth = xyChart.MaxX - xyChart.MinX;
            double ywidth = xyChart.MaxY - xyChart.MinY;

            xyChart.ClearRulers();

            if (showX)
            {
                x1.Value = xyChart.MinX + xwidth / 10;
                x2.Value = xyChart.MaxX - xwidth / 10;

                xyChart.AddRuler(x1);
                xyChart.AddRuler(x2);
            }

            if (showY)
            {
                y1.Value = xyChart.MinY + ywidth / 10;
                y2.Value = xyChart.MaxY - ywidth / 10;

                xyChart.AddRuler(y1);
                xyChart.AddRuler(y2);
            }
        }

        /// <summary>
        /// Makes the X rulers visible before placing them. If the button is already checked,
        /// ShowRulers is called directly. If not, setting Checked raises CheckedChanged, which
        /// calls ShowRulers. Either way the default positions are then overwritten with minX and
        /// maxX. Assigning the values before this step would let ShowRulers reset them.
        /// </summary>
        public void SetXRulerPositions(double minX, double maxX)
        {
            if (showXrulersButton.Checked)
            {
                ShowRulers(showXrulersButton.Checked, showYrulersButton.Checked);
            }
            else
            {
                showXrulersButton.Checked = true;
            }

            x1.Value = minX;
            x2.Value = maxX;
        }

        /// <summary>
        /// Works like SetXRulerPositions for the Y pair; the Y values must likewise be assigned
        /// after the rulers are shown.
        /// </summary>
        public void SetYRulerPositions(double minY, double maxY)
        {
            if (showYrulersButton.Checked)
            {
                ShowRulers(showXrulersButton.Checked, showYrulersButton.Checked);
            }
            else
            {
                showYrulersButton.Checked = true;
            }

            y1.Value = minY;
            y2.Value = maxY;
        }

        /// <summary>
        /// Sets the view on each chosen axis to span the two rulers, whichever order they lie in.
        /// The widths are computed after the zoom, and all four rulers are then moved 10% in from
        /// the new view, including the axis that was not zoomed. For example, X rulers at 20 and 80
        /// give a view of 20 to 80, and the rulers then move to 26 and 74.
        /// </summary>
        private void ZoomToRulers(Boolean zoomX, Boolean zoomY)
        {
            if (zoomX)
            {
                xyChart.MinX = Math.Min(x1.Value, x2.Value);
                xyChart.MaxX = Math.Max(x2.Value, x1.Value);
            }

            if (zoomY)
            {
                xyChart.MinY = Math.Min(y1.Value, y2.Value);
                xyChart.MaxY = Math.Max(y2.Value, y1.Value);
            }

            double xwidth = xyChart.MaxX - xyChart.MinX;
            double ywidth = xyChart.MaxY - xyChart.MinY;

            xyChart.Invalidate();

            x1.Value = xyChart.MinX + xwidth / 10;
            x2.Value = xyChart.MaxX - xwidth / 10;

            y1.Value = xyChart.MinY + ywidth / 10;
            y2.Value = xyChart.MaxY - ywidth / 10;

            xyChart.InvalidateRulers();

            Refresh();
        }

        /// <summary>
        /// Records the X span between the rulers, smallest bound first, as an exclusion on the
        /// star; the Y rulers play no part.
        /// </summary>
        private void Exclude()
        {
            if (star == null)
            {
                return;
            }

            double x1val = Math.Min(x1.Value, x2.Value);
            double x2val = Math.Max(x2.Value, x1.Value);

            Exclusion ex = new Exclusion(x1val, x2val);
            star.Exclusions.Add(ex);
        }

        /// <summary>
        /// Builds a transit from the ruler box. Its centre is the midpoint of the X rulers, its
        /// duration is their distance, and its depth is the gap between the Y rulers. For example,
        /// X rulers at 2.0 and 2.4 give a centre of 2.2 and a duration of 0.4. Y rulers at 0.99 and
        /// 1.00 give a depth of 0.01, so RpRStar is 0.1.
        /// </summary>
        private void MarkTransit()
        {
            if (star == null)
            {
                return;
            }

            double x1val = Math.Min(x1.Value, x2.Value);
            double x2val = Math.Max(x2.Value, x1.Value);

            double y1val = Math.Max(y2.Value, y1.Value);
            double y2val = Math.Min(y1.Value, y2.Value);

            Transit transit = new Transit(x1val + (x2val - x1val) / 2);

            // Stellar values are copied from the star's proposal at the moment of marking, so
            // later edits to the proposal do not change this transit.
            transit.StellarRadius = star.StellarProposal.Radius;
            transit.StellarTemperature = star.StellarProposal.Temperature;
            transit.StellarMass = star.StellarProposal.Mass;
            transit.LinearLD = star.StellarProposal.U1;
            transit.SquareLD = star.StellarProposal.U2;
            transit.Period = star.StellarProposal.GetPeriodFromDuration(x2val - x1val);
            // RSource is derived from Period, so Period must be assigned first.
            transit.RSource = star.StellarProposal.GetRSourceFromPeriod(transit.Period);
            transit.RpRStar = Math.Sqrt(y1val - y2val);

            star.Transits.Add(transit);

            // Listeners are told only after the transit has been stored on the star.
            if (TransitAdded != null)
            {
                TransitAdded(this, transit);
            }
        }

        /// <summary>
        /// Picks the image format from the chosen file's extension. The switch compares strings
        /// exactly, so ".JPG" or ".jpeg" falls to the unsupported-format message and nothing is
        /// saved.
        /// </summary>
        private void saveToolStripButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            
            dlg.Title = "Select output file:";
            dlg.Filter = "JPeg Image|*.jpg|Bitmap Image|*.bmp|Gif Image|*.gif";
            dlg.InitialDirectory = directory;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                String ext = System.IO.Path.GetExtension(dlg.FileName);

                switch (ext)
                {
                    case ".jpg":
                        xyChart.GetImage().Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        break;

                    case ".bmp":
                        xyChart.GetImage().Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                        break;

                    case ".gif":
                        xyChart.GetImage().Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Gif);
                        break;

                    default:
                        MessageBox.Show(String.Format("'{0}' format not supported", ext));
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the view to the union of every series' extents on both axes. With no series the
        /// bounds stay at MaxValue and MinValue, the same pair the designer gives the chart at
        /// start.
        /// </summary>
        public void GetRanges()
        {
            double minX = Double.MaxValue;
            double maxX = Double.MinValue;
            double minY = Double.MaxValue;
            double maxY = Double.MinValue;

            foreach (XYSeries xys in Series)
            {
                Double sminX = xys.GetMinX();
                Double smaxX = xys.GetMaxX();
                Double sminY = xys.GetMinY();
                Double smaxY = xys.GetMaxY();

                if (sminX < minX)
                {
                    minX = sminX;
                }

                if (smaxX > maxX)
                {
                    maxX = smaxX;
                }

                if (sminY < minY)
                {
                    minY = sminY;
                }

                if (smaxY > maxY)
                {
                    maxY = smaxY;
                }
            }

            xyChart.MinX = minX;
            xyChart.MaxX = maxX;

            xyChart.MinY = minY;
            xyChart.MaxY = maxY;
        }

        /// <summary>
        /// Refits only the X axis, over all series, and leaves Y untouched.
        /// </summary>
        public void GetXRange()
        {
            double minX = Double.MaxValue;
            double maxX = Double.MinValue;

            foreach (XYSeries xys in Series)
            {
                Double sminX = xys.GetMinX();
                Double smaxX = xys.GetMaxX();

                if (sminX < minX)
                {
                    minX = sminX;
                }

                if (smaxX > maxX)
                {
                    maxX = smaxX;
                }
            }

            xyChart.MinX = minX;
            xyChart.MaxX = maxX;
        }

        /// <summary>
        /// Refits only the Y axis, over the whole X extent of every series.
        /// </summary>
        public void GetYRange()
        {
            double minY = Double.MaxValue;
            double maxY = Double.MinValue;

            foreach (XYSeries xys in Series)
            {
                Double sminY = xys.GetMinY();
                Double smaxY = xys.GetMaxY();

                if (sminY < minY)
                {
                    minY = sminY;
                }

                if (smaxY > maxY)
                {
                    maxY = smaxY;
                }
            }

            xyChart.MinY = minY;
            xyChart.MaxY = maxY;
        }

        /// <summary>
        /// Refits Y to the values each series reports inside the X window from minX to maxX. The
        /// pan handlers call this after moving the view so Y follows the visible data.
        /// </summary>
        public void GetYRange(double minX, double maxX)
        {
            double minY = Double.MaxValue;
            double maxY = Double.MinValue;

            foreach (XYSeries xys in Series)
            {
                Double sminY = xys.GetMinY(minX, maxX);
                Double smaxY = xys.GetMaxY(minX, maxX);

                if (sminY < minY)
                {
                    minY = sminY;
                }

                if (smaxY > maxY)
                {
                    maxY = smaxY;
                }
            }

            xyChart.MinY = minY;
            xyChart.MaxY = maxY;
        }

        /// <summary>
        /// Both toggles call ShowRulers with both button states, so switching one pair also resets
        /// the positions of the other visible pair.
        /// </summary>
        private void showXrulers_CheckChanged(object sender, EventArgs e)
        {
            ShowRulers(showXrulersButton.Checked, showYrulersButton.Checked);
        }

        private void showYrulers_CheckChanged(object sender, EventArgs e)
        {
            ShowRulers(showXrulersButton.Checked, showYrulersButton.Checked);
        }

        /// <summary>
        /// Refuses with a message unless the X rulers are shown. The Y and both-axis handlers below
        /// check their own rulers the same way.
        /// </summary>
        private void zoomToXButton_Click(object sender, EventArgs e)
        {
            if (!showXrulersButton.Checked)
            {
                MessageBox.Show("X rulers must be visible");
                return;
            }

            ZoomToRulers(true, false);
        }

        private void zoomToYButton_Click(object sender, EventArgs e)
        {
            if (!showYrulersButton.Checked)
            {
                MessageBox.Show("Y rulers must be visible");
                return;
            }

            ZoomToRulers(false, true);
        }

        private void zoomToBothButton_Click(object sender, EventArgs e)
        {
            if (!showXrulersButton.Checked || !showYrulersButton.Checked)
            {
                MessageBox.Show("X & Y rulers must be visible");
                return;
            }

            ZoomToRulers(true, true);
        }

        private void excludeXButton_Click(object sender, EventArgs e)
        {
            if (!showXrulersButton.Checked)
            {
                MessageBox.Show("X rulers must be visible");
                return;
            }

            Exclude();
        }

        /// <summary>
        /// A transit needs all four rulers, since it reads both its duration and its depth from
        /// them.
        /// </summary>
        private void markTransitButton_Click(object sender, EventArgs e)
        {
            if (!showXrulersButton.Checked || !showYrulersButton.Checked)
            {
                MessageBox.Show("X & Y rulers must be visible");
                return;
            }

            MarkTransit();
        }

        /// <summary>
        /// Refits both axes to the data and then moves the ruler values 10% in from the new view.
        /// It only changes values; it does not add or remove rulers from the chart.
        /// </summary>
        private void zoomFullButton_Click(object sender, EventArgs e)
        {
            GetRanges();

            double xwidth = xyChart.MaxX - xyChart.MinX;
            double ywidth = xyChart.MaxY - xyChart.MinY;

            x1.Value = xyChart.MinX + xwidth / 10;
            x2.Value = xyChart.MaxX - xwidth / 10;

            y1.Value = xyChart.MinY + ywidth / 10;
            y2.Value = xyChart.MaxY - ywidth / 10;

            xyChart.Invalidate();

            Refresh();
        }

        /// <summary>
        /// Same as zoom full, but for X alone; the Y view and the Y rulers are unchanged.
        /// </summary>
        private void zoomXfullButton_Click(object sender, EventArgs e)
        {
            GetXRange();

            double xwidth = xyChart.MaxX - xyChart.MinX;

            x1.Value = xyChart.MinX + xwidth / 10;
            x2.Value = xyChart.MaxX - xwidth / 10;

            xyChart.Invalidate();

            Refresh();
        }

        /// <summary>
        /// Same as zoom full, but for Y alone; the X view and the X rulers are unchanged.
        /// </summary>
        private void zoomYfullButton_Click(object sender, EventArgs e)
        {
            GetYRange();

            double ywidth = xyChart.MaxY - xyChart.MinY;

            y1.Value = xyChart.MinY + ywidth / 10;
            y2.Value = xyChart.MaxY - ywidth / 10;

            xyChart.Invalidate();

            Refresh();
        }

        /// <summary>
        /// Moves the view left by 90% of its width and keeps the width, but never starts before the
        /// smallest X in any series. For example, a view of 100 to 200 with data starting at 50
        /// gives a target start of 10; that is clamped, so the view becomes 50 to 150.
        /// </summary>
        private void panFastLeftButton_Click(object sender, EventArgs e)
        {
            double xwidth = xyChart.MaxX - xyChart.MinX;
            double xmin = xyChart.MinX - xwidth * 0.9;

            double minX = double.MaxValue;

            foreach (XYSeries xys in Series)
            {
                if (xys.GetMinX() < minX)
                {
                    minX = xys.GetMinX();
                }
            }

            if (xmin < minX)
            {
                xyChart.MinX = minX;
                xyChart.MaxX = minX + xwidth;
            }
            else
            {
                xyChart.MinX = xmin;
                xyChart.MaxX = xmin + xwidth;
            }

            GetYRange(xyChart.MinX, xyChart.MaxX);

            xyChart.Invalidate();
            Refresh();
        }

        /// <summary>
        /// Like the fast pan left, but the step is 25% of the width, so a view of 100 to 200
        /// becomes 75 to 175 unless the smallest data X clamps it.
        /// </summary>
        private void panSlowLeftButton_Click(object sender, EventArgs e)
        {
            double xwidth = xyChart.MaxX - xyChart.MinX;
            double xmin = xyChart.MinX - xwidth * 0.25;

            double minX = double.MaxValue;

            foreach (XYSeries xys in Series)
            {
                if (xys.GetMinX() < minX)
                {
                    minX = xys.GetMinX();
                }
            }

            if (xmin < minX)
            {
                xyChart.MinX = minX;
                xyChart.MaxX = minX + xwidth;
            }
            else
            {
                xyChart.MinX = xmin;
                xyChart.MaxX = xmin + xwidth;
            }

            GetYRange(xyChart.MinX, xyChart.MaxX);
            
            xyChart.Invalidate();
            Refresh();
        }

        /// <summary>
        /// Moves the view right by 25% of its width and keeps the width. For example, 100 to 200
        /// becomes 125 to 225. When the new maximum would pass the largest X across all series, the
        /// view is set to end at that largest X instead.
        /// </summary>
        private void panSlowRightButton_Click(object sender, EventArgs e)
        {
            double xwidth = xyChart.MaxX - xyChart.MinX;
            double xmin = xyChart.MinX + xwidth * 0.25;

            double maxX = double.MinValue;

            foreach (XYSeries xys in Series)
            {
                if (xys.GetMaxX() > maxX)
                {
                    maxX = xys.GetMaxX();
                }
            }

            if (xmin + xwidth > maxX)
            {
                xyChart.MaxX = maxX;
                xyChart.MinX = maxX - xwidth;
            }
            else
            {
                xyChart.MinX = xmin;
                xyChart.MaxX = xmin + xwidth;
            }

            // After the move, Y is refitted to the data inside the new X window.
            GetYRange(xyChart.MinX, xyChart.MaxX);

            xyChart.Invalidate();
            Refresh();
        }

        /// <summary>
        /// Moves the view right by 90% of its width and keeps the width, but never ends past the
        /// largest X in any series. For example, a view of 100 to 200 with data ending at 250 would
        /// end at 290, so it is clamped to 150 to 250.
        /// </summary>
        private void panFastRightButton_Click(object sender, EventArgs e)
        {
            double xwidth = xyChart.MaxX - xyChart.MinX;
            double xmin = xyChart.MinX + xwidth * 0.9;

            double maxX = double.MinValue;
            double minX = double.MaxValue;

            foreach (XYSeries xys in Series)
            {
                if (xys.GetMaxX() > maxX)
                {
                    maxX = xys.GetMaxX();
                }
                
                if (xys.GetMinX() < minX)
                {
                    minX = xys.GetMinX();
                }

            }

            if (xmin + xwidth > maxX)
            {
                xyChart.MaxX = maxX;
                xyChart.MinX = maxX - xwidth;
            }
            else
            {
                xyChart.MinX = xmin;
                xyChart.MaxX = xmin + xwidth;
            }

            GetYRange(xyChart.MinX, xyChart.MaxX);

            xyChart.Invalidate();
            Refresh();
        }

        /// <summary>
        /// Raised whenever x1 or x2 is dragged, with the lower bound first.
        /// </summary>
        public event RangeChanged XRangeChanged;

        /// <summary>
        /// Raised after MarkTransit has added a transit to the star's list.
        /// </summary>
        public event TransitAdded TransitAdded;

    }
}
