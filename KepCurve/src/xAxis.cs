/*
 * Draws a horizontal numbered axis for the span Min to Max across the control's width. Painting
 * picks a power-of-ten minor step, walks x from the first step above Min, draws a taller labelled
 * tick on every tenth step and a short one otherwise, and leaves out labels that would overlap the
 * previous one. Min and Max start at double.MaxValue and double.MinValue, and until they are set
 * with Min below Max only the main line is drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KepCurve
{
    public partial class xAxis : UserControl
    {
        public xAxis()
        {
            InitializeComponent();
        }

        double min = double.MaxValue;
        double max = double.MinValue;
        string label;

        public double Max
        {
            get
            {
                return this.max;
            }
            set
            {
                this.max = value;
            }
        }

        public double Min
        {
            get
            {
                return this.min;
            }
            set
            {
                this.min = value;
            }
        }

        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        Color axisColour = Color.Red;
        Color textColour = Color.Blue;

        public Color AxisColour
        {
            get { return axisColour; }
            set { axisColour = value; }
        }

        public Color TextColour
        {
            get { return textColour; }
            set { textColour = value; }
        }

        /// <summary>
        /// Maps v linearly onto pixels 2 to Width-2, returning -1 outside Min..Max; e.g. Min 0, Max
        /// 10, Width 104 gives 100 usable pixels and v = 5 maps to 52.
        /// </summary>
        private double Position(double v)
        {
            int width = this.ClientRectangle.Width - 4;
            if (v < this.min)
            {
                return -1;
            }
            if (v > this.max)
            {
                return -1;
            }
            v = v - this.min;
            return 2 + ((v * width) / (this.max - this.min));
        }

        /// <summary>
        /// Picks the largest listed power of ten strictly below a thirtieth of the span, from 1000
        /// down to 1e-9; e.g. span 12 gives 0.4 and so 0.1, while span 3 gives exactly 0.1, which
        /// fails the strict test and yields 0.01.
        /// </summary>
        private double MinorUnits()
        {
            double width = (this.max - this.min) / 30;
            if (width > 1000) return 1000;
            if (width > 100) return 100;
            if (width > 10) return 10;
            if (width > 1) return 1;
            if (width > .1) return .1;
            if (width > .01) return .01;
            if (width > .001) return .001;
            if (width > .0001) return .0001;
            if (width > .00001) return .00001;
            if (width > .000001) return .000001;
            if (width > .0000001) return .0000001;
            if (width > .00000001) return .00000001;
            
            return .000000001;
        }

        /// <summary>
        /// Steps per unit, e.g. 0.01 gives 100; for steps of 10 or more this rounds to 0, and it is
        /// only used where the step is at most 1.
        /// </summary>
        private double Scale()
        {
            double w = this.MinorUnits();
            return Math.Round(1 / w);
        }

        private void DrawMainLine(Graphics gfx, Color lineColour, int thickness)
        {
            Pen p = new Pen(lineColour, thickness);
            // The main line sits at y = 5 and the ticks hang down from it.
            gfx.DrawLine(p, 0, 5, this.ClientRectangle.Width, 5);
            p.Dispose();
        }

        private void DrawLine(Graphics gfx, int x, int y, int length, Color lineColour, int thickness)
        {
            Pen p = new Pen(lineColour, thickness);
            gfx.DrawLine(p, x, y, x, y + length);
            p.Dispose();
        }

        private float DrawMajorTick(Graphics gfx, int x, Color lineColour, int thickness, string text)
        {
            this.DrawLine(gfx, x, 5, 10, lineColour, thickness);
            // The text starts 2 pixels right of the tick, and its measured width is returned for
            // label suppression.
            return this.DrawLabel(gfx, x + 2, 9, text);
        }

        private void DrawMinorTick(Graphics gfx, int x, Color lineColour, int thickness, string text)
        {
            this.DrawLine(gfx, x, 5, 5, lineColour, thickness);
        }

        private float DrawLabel(Graphics gfx, int x, int y, string label)
        {
            Font fnt = new Font("Arial", 8f);
            SolidBrush b = new SolidBrush(this.textColour);
            float width = gfx.MeasureString(label, fnt).Width;
            gfx.DrawString(label, fnt, b, x, y);
            fnt.Dispose();
            b.Dispose();
            return width;
        }

        /// <summary>
        /// Steps above 1 make x major when it is a multiple of ten steps, e.g. step 10 gives
        /// multiples of 100; otherwise x is counted in truncated steps, e.g. step 0.1 makes 2.0
        /// (count 20) major and 2.3 (count 23) minor.
        /// </summary>
        private bool IsMajorTick(double x)
        {
            double m = this.MinorUnits();
            double scale = this.Scale();
            if (m > 1)
            {
                return (x % (long)(10 * m)) == 0;
            }
            else
            {    /* MinorUnits == 0.1 or 0.01 etc.  */
                long s = (long)(x * scale) % 10;
                return s == 0;
            }
        }

        /// <summary>
        /// For fractional steps x is rounded to a whole count of steps and the next count is
        /// multiplied back, so rounding drift does not build up; e.g. 0.30000000000000004 with step
        /// 0.1 gives 0.4.
        /// </summary>
        private double NextX(double x)
        {
            double m = this.MinorUnits();
            double scale = this.Scale();
            if (m > 1)
            {
                return x + m;
            }
            else
            {    /* MinorUnits == 0.1 or 0.01 etc.  */
                long s = (long)Math.Round(x * scale);
                return ((s + 1) * m);
            }
        }

        private double MinorWidth(double x, double minor)
        {
            // calculate the width of a minor unit;
            double start = this.Position(x);
            double end = this.Position(x + minor);
            return end - start;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (e.Graphics == null) return;
            Graphics gfx = e.Graphics;
            double minor = this.MinorUnits();
            double scale = this.Scale();
            // Rounds Min plus one step to the nearest step multiple; e.g. Min 0.23, step 0.1 gives
            // round(3.3) = 3 and starts at 0.3.
            double x = (Math.Round((this.min + minor) / minor)) * minor;
            int suppress = 0;
            this.DrawMainLine(gfx, this.axisColour, 1);
            while (x < this.max)
            {
                if (this.IsMajorTick(x))
                {
                    if (suppress > 0)
                    {
                        // A suppressed major tick keeps its length but gets empty text.
                        this.DrawMajorTick(gfx, (int)this.Position(x), this.axisColour, 1, "");
                        suppress--;
                    }
                    else
                    {
                        float w = this.DrawMajorTick(gfx, (int)this.Position(x), this.axisColour, 1, x.ToString());
                        // Label width over pixels per step gives the steps the label covers, and
                        // dividing by ten turns that into major ticks left unlabelled; e.g. 30
                        // pixels over 2 pixels per step is 15 steps, so the next major tick has no
                        // text. The Min caps the quotient when a step is very narrow.
                        int s = System.Convert.ToInt32(Math.Min(w / this.MinorWidth(x, minor), int.MaxValue));
                        suppress = s / 10;
                    }
                }
                else
                {
                    // Minor ticks ignore the text they are given.
                    this.DrawMinorTick(gfx, (int)this.Position(x), this.axisColour, 1, x.ToString());
                }
                x = this.NextX(x);
            }
            if (this.label != null)
            {
                // The axis label goes at a fixed spot below the tick labels.
                this.DrawLabel(gfx, 40, 25, this.label);
            }

        }

    }
}
