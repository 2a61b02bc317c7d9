/*
 * Drives a ChartControl inside a real, shown form through its own toolstrip buttons, rulers and
 * mouse handlers, and checks the ranges, exclusions and transits that result. xUnit builds a new
 * instance for every test, so each one starts with the same 101-point curve, fresh rulers and an
 * empty Star, and Dispose closes the form afterwards. Private controls are reached by field name
 * through Gui.Field and Gui.Call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace KepCurve.Tests
{
    public class ChartTests : IDisposable
    {
        private Form form = new Form();
        private ChartControl chart = new ChartControl();
        private Star star = new Star();

        /// <summary>
        /// A chart in a shown form, plotting a flat curve from 0 to 10 with a 1% dip at 5.
        /// </summary>
        public ChartTests()
        {
            form.Size = new Size(800, 600);
            chart.Dock = DockStyle.Fill;
            form.Controls.Add(chart);
            form.Show();
            star.StellarProposal = ModelTests.SunLike();
            chart.Star = star;
            List<XYPoint> points = new List<XYPoint>();
            // X runs from 0 to 10 in steps of 0.1, and only i of 49, 50 and 51 pass |i − 50| < 2.
            // So flux is 0.99 at x 4.9, 5.0 and 5.1 and 1.0 everywhere else.
            for (int i = 0; i <= 100; i++)
            {
                points.Add(new XYPoint(i / 10.0, Math.Abs(i - 50) < 2 ? 0.99 : 1.0));
            }
            chart.AddSeries(new XYSeries(points));
            chart.GetRanges();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private void Press(string button)
        {
            Gui.Field<ToolStrip>(chart, "toolStrip").Items[button].PerformClick();
        }

        /// <summary>
        /// Shows both pairs of rulers and puts them where a user would drag them.
        /// </summary>
        private void Rulers(double x1, double x2, double y1, double y2)
        {
            if (chart.Rulers.Count < 4)
            {
                Press("showXrulersButton");
                Press("showYrulersButton");
            }
            // Vertical rulers take the x values and horizontal ones the y values, each in the
            // order chart.Rulers lists them. A third ruler of either kind would empty its queue
            // and make Dequeue throw.
            Queue<double> xs = new Queue<double>(new double[] { x1, x2 }), ys = new Queue<double>(new double[] { y1, y2 });
            foreach (Ruler ruler in chart.Rulers)
            {
                ruler.Value = ruler.Horizontal ? ys.Dequeue() : xs.Dequeue();
            }
        }

        [Fact]
        public void ExcludeAndMarkTransitTakeTheRulers()
        {
            Transit added = null;
            chart.TransitAdded += (sender, marked) => added = marked;

            Rulers(6, 4, 0, 0);
            Press("excludeXButton");
            Rulers(4.9, 5.1, 1.0, 0.99);
            Press("markTransitButton");

            Exclusion exclusion = Assert.Single(star.Exclusions);
            Assert.Equal(4, exclusion.Start);
            Assert.Equal(6, exclusion.End);
            Transit transit = Assert.Single(star.Transits);
            Assert.Same(transit, added);
            // The expected values follow from the rulers. The midpoint is (4.9 + 5.1) / 2 = 5.0,
            // RpRStar is 0.1 = √(1.0 − 0.99), and the period comes from the 0.2 span between the X
            // rulers.
            Assert.Equal(5.0, transit.TransitMidPoint, 9);
            Assert.Equal(0.1, transit.RpRStar, 9);
            Assert.Equal(star.StellarProposal.GetPeriodFromDuration(0.2), transit.Period, 9);
        }

        [Fact]
        public void ZoomsGoToTheRulersAndBackToTheData()
        {
            Rulers(7, 3, 0.995, 1.001);
            Press("zoomToBothButton");
            Assert.Equal(new double[] { 3, 7, 0.995, 1.001 }, new double[] { chart.MinX, chart.MaxX, chart.MinY, chart.MaxY });

            // The full X zoom restores 0 to 10 from the data but keeps the Y window of 0.995 to
            // 1.001. Only the full zoom also returns Y to the data's 0.99 to 1.0.
            Press("zoomXfullButton");
            Assert.Equal(new double[] { 0, 10, 0.995, 1.001 }, new double[] { chart.MinX, chart.MaxX, chart.MinY, chart.MaxY });

            Press("zoomFullButton");
            Assert.Equal(new double[] { 0, 10, 0.99, 1.0 }, new double[] { chart.MinX, chart.MaxX, chart.MinY, chart.MaxY });
        }

        [Fact]
        public void PansStopAtTheEdgesOfTheData()
        {
            chart.SetXRulerPositions(2, 6);
            Press("zoomToXButton");

            // After zooming to 2–6 the view is 4 wide. A slow pan moves it by 1 and a fast pan by
            // 3.6, and the view is held within the data's 0 to 10. The fast left pan from 1 stops
            // at 0 rather than −2.6, and the last fast right pan from 4.6 stops at 6 rather than
            // 8.2.
            Press("panSlowLeftButton");
            Assert.Equal(new double[] { 1, 5 }, new double[] { chart.MinX, chart.MaxX });
            Press("panFastLeftButton");
            Assert.Equal(new double[] { 0, 4 }, new double[] { chart.MinX, chart.MaxX });
            Press("panFastRightButton");
            Assert.Equal(new double[] { 3.6, 7.6 }, new double[] { chart.MinX, chart.MaxX });
            Press("panSlowRightButton");
            Assert.Equal(new double[] { 4.6, 8.6 }, new double[] { chart.MinX, chart.MaxX });
            Press("panFastRightButton");
            Assert.Equal(new double[] { 6, 10 }, new double[] { chart.MinX, chart.MaxX });
            // The view holds only flat flux, so Y fits it.
            Assert.Equal(1.0, chart.MinY);
        }

        [Fact]
        public void DraggedRulerReportsTheXRangeLowToHigh()
        {
            double low = double.NaN, high = double.NaN;
            chart.XRangeChanged += (sender, min, max) => { low = min; high = max; };
            chart.SetXRulerPositions(2, 4);
            xyChart plot = Gui.Field<xyChart>(chart, "xyChart");
            int width = plot.ClientSize.Width - 70 - 15;
            Func<double, int> px = x => (int)Math.Round(70 + x / 10 * width);

            // The press lands on the ruler at 2 and drags it to 8, past the ruler at 4, yet the
            // event is still expected to give 4 as min and 8 as max. The 8 is checked to one
            // decimal only, because px rounds to whole pixels.
            Gui.Call(plot, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, px(2), 100, 0));
            Gui.Call(plot, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, px(8), 100, 0));
            Gui.Call(plot, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, px(8), 100, 0));

            Assert.Equal(4, low, 9);
            Assert.Equal(8, high, 1);
        }

        [Fact]
        public void ImageShowsTheSeries()
        {
            XYSeries red = new XYSeries(Color.Red, MarkerStyle.Circle, 9, true);
            red.Points = new List<XYPoint> { new XYPoint(5, 0.995) };
            chart.AddSeries(red);
            xyChart plot = Gui.Field<xyChart>(chart, "xyChart");
            plot.Refresh();

            Bitmap image = plot.GetImage();

            // The red point (5, 0.995) is in the middle of X 0..10 and of the data's Y range
            // 0.99..1.0. It is expected at the centre of the plot area, taken as starting 70 px
            // from the left and 10 from the top, and 85 and 50 px smaller than the client area.
            // Row 12, near the top edge, must not be red.
            int x = 70 + (plot.ClientSize.Width - 85) / 2;
            int y = 10 + (plot.ClientSize.Height - 50) / 2;
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(x, y).ToArgb());
            Assert.NotEqual(Color.Red.ToArgb(), image.GetPixel(x, 12).ToArgb());
        }
    }
}
