/*
 * Holds a list of points plus drawing settings, and keeps two filtered arrays, XValues and
 * YValues, that contain only the points inside the current X/Y range. The range fields are either
 * recomputed from the points with UpdateValues(true), which runs whenever the points change, or
 * set by hand through the Min/Max properties, which then refilter the points with
 * UpdateValues(false). The constructors build the point list from other point types and then
 * refresh the range and the arrays. Each setter raises PropertyChanged only when the value
 * actually changes. NormaliseY rescales Y in place and then rebuilds the range and the arrays.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace KepCurve
{
    //this class holds a list of XYPoints and the acompanying settings,  its an internal data structuire used to do
    //the plotting,  no GUI

    public class XYSeries : INotifyPropertyChanged
    {
        #region Fields - Private

        /// <summary>
        /// Items added through the Points getter do not pass through the setter, so the range and
        /// the arrays stay stale until UpdateValues is called.
        /// </summary>
        IList<XYPoint> points = new List<XYPoint>();
        /// <summary>
        /// These four bounds serve both as the computed extent of the points and as the filter
        /// window that InRange checks against.
        /// </summary>
        double minX = 0;
        double maxX = 0;
        double minY = 0;
        double maxY = 0;

        /// <summary>
        /// These stay null until UpdateValues runs with a non-null list, so the parameterless
        /// constructor leaves them null.
        /// </summary>
        double[] xValues = null;
        double[] yValues = null;

        Color colour = Color.Blue;
        MarkerStyle style = MarkerStyle.Cross;
        XYSeriesType type = XYSeriesType.Scatter;
        XYLineStyle lineStyle = XYLineStyle.Solid;
        int lineThickness = 1;
        int size = 3;
        bool fill = false;
        string name = "";

        string xLabel = "";
        string yLabel = "";

        #endregion //Fields - Private

        #region Constructor

        public XYSeries()
        {
        }

        /// <summary>
        /// Assigns through the property setters, so PropertyChanged is raised, though no handler
        /// can be attached yet during construction.
        /// </summary>
        public XYSeries(Color colour, MarkerStyle style)
        {
            this.Colour = colour;
            this.MarkerStyle = style;
        }

        public XYSeries(Color colour, MarkerStyle style, int size)
        {
            this.Colour = colour;
            this.MarkerStyle = style;
            this.Size = size;
        }

        public XYSeries(Color colour, MarkerStyle style, int size, bool fill)
        {
            this.Colour = colour;
            this.MarkerStyle = style;
            this.Size = size;
            this.Fill = fill;
        }

        /// <summary>
        /// Builds a shifted copy from new XYPoint objects, so the source points are not shared,
        /// with each Y raised by offset: an offset of 0.5 turns (2, 1.0) into (2, 1.5). Only
        /// colour, marker, size, fill and series type are copied, while line style, thickness, name
        /// and labels keep their defaults.
        /// </summary>
        public XYSeries(XYSeries from, double offset)
        {
            this.Colour = from.Colour;
            this.MarkerStyle = from.MarkerStyle;
            this.Size = from.Size;
            this.Fill = from.Fill;

            this.XYSeriesType = from.XYSeriesType;
            // Setting an empty list first runs UpdateValues on no points, so the explicit call
            // after the loop is what fits the range to the copied points.
            this.Points = new List<XYPoint>();
            foreach (XYPoint p in from.Points)
                this.Points.Add(new XYPoint(p.X, p.Y + offset));

            UpdateValues(true);
        }

        public XYSeries(IList<XYPoint> points)
        {
            // The caller's list is kept, not copied, so NormaliseY changes the caller's points too.
            this.Points = points;
            UpdateValues(true);
        }

        /// <summary>
        /// Time becomes X and Flux becomes Y.
        /// </summary>
        public XYSeries(IList<Point> points)
        {
            this.Points = new List<XYPoint>();

            foreach (Point p in points)
                this.Points.Add(new XYPoint(p.Time, p.Flux));

            UpdateValues(true);
        }

        /// <summary>
        /// useRaw picks RawFlux for Y and otherwise CorrectedFlux, while X is Time in both cases.
        /// </summary>
        public XYSeries(IList<FitsPoint> points, bool useRaw)
        {
            this.Points = new List<XYPoint>();

            if(useRaw)
                foreach (FitsPoint p in points)
                    this.Points.Add(new XYPoint(p.Time, p.RawFlux));
            else
                foreach (FitsPoint p in points)
                    this.Points.Add(new XYPoint(p.Time, p.CorrectedFlux));

            UpdateValues(true);
        }

        #endregion //Constructor

        #region Properties - Public

        public IList<XYPoint> Points
        {
            get { return points; }

            set
            {
                // This compares references, so assigning the same list again, even after editing
                // it, does nothing; call UpdateValues directly in that case.
                if (points != value)
                {
                    points = value;

                    // Recomputing the range here discards any bounds that were set by hand through
                    // MinX, MaxX, MinY or MaxY.
                    UpdateValues(true);
                    
                    NotifyPropertyChanged("Points");
                }
            }
        }

        public double MaxX
        {
            get { return maxX; }
            set
            {
                if (maxX != value)
                {
                    maxX = value;

                    // Passing false keeps the bound just set and refilters the arrays against it:
                    // with X from 1 to 10, setting MaxX to 5 keeps only the points with X up to 5.
                    UpdateValues(false);

                    NotifyPropertyChanged("MaxX");
                }
            }
        }

        public double MinX
        {
            get { return minX; }
            set
            {
                if (minX != value)
                {
                    minX = value;

                    UpdateValues(false);

                    NotifyPropertyChanged("MinX");
                }
            }
        }

        public double MaxY
        {
            get { return maxY; }
            set
            {
                if (maxY != value)
                {
                    maxY = value;

                    UpdateValues(false);

                    NotifyPropertyChanged("MaxY");
                }
            }
        }

        public double MinY
        {
            get { return minY; }
            set
            {
                if (minY != value)
                {
                    minY = value;

                    UpdateValues(false);

                    NotifyPropertyChanged("MinY");
                }
            }
        }

        public Color Colour
        {
            get { return colour; }
            set
            {
                if (colour != value)
                {
                    colour = value;
                    NotifyPropertyChanged("Colour");
                }
            }
        }

        public MarkerStyle MarkerStyle
        {
            get { return style; }
            set
            {
                if (style != value)
                {
                    style = value;
                    NotifyPropertyChanged("MarkerStyle");
                }
            }
        }

        public XYSeriesType XYSeriesType
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    NotifyPropertyChanged("XYSeriesType");
                }
            }
        }

        public XYLineStyle XYLineStyle
        {
            get { return lineStyle; }
            set
            {
                if (lineStyle != value)
                {
                    lineStyle = value;
                    NotifyPropertyChanged("XYLineStyle");
                }
            }
        }

        public int LineThickness
        {
            get { return lineThickness; }
            set
            {
                if (lineThickness != value)
                {
                    lineThickness = value;
                    NotifyPropertyChanged("LineThickness");
                }
            }
        }

        public int Size
        {
            get { return size; }
            set
            {
                if (size != value)
                {
                    size = value;
                    NotifyPropertyChanged("Size");
                }
            }
        }

        public bool Fill
        {
            get { return fill; }
            set
            {
                if (fill != value)
                {
                    fill = value;
                    NotifyPropertyChanged("Fill");
                }
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }


        public string XLabel
        {
            get { return xLabel; }
            set
            {
                if (xLabel != value)
                {
                    xLabel = value;
                    NotifyPropertyChanged("XLabel");
                }
            }
        }

        public string YLabel
        {
            get { return yLabel; }
            set
            {
                if (yLabel != value)
                {
                    yLabel = value;
                    NotifyPropertyChanged("YLabel");
                }
            }
        }

        public double[] XValues
        {
            get { return xValues; }
        }

        public double[] YValues
        {
            get { return yValues; }
        }

        #endregion //Properties - Public

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is called only after the backing field has changed, so handlers read the new value.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Methods - Private

        /// <summary>
        /// get the min and max and update the properties as well
        /// </summary>
        private void GetMinMax()
        {
            // Starting from the opposite extremes lets the first point set every bound. With no
            // points the bounds stay at these extremes, with min above max, so InRange rejects
            // everything.
            maxX = double.MinValue;
            maxY = double.MinValue;
            minX = double.MaxValue;
            minY = double.MaxValue;

            foreach (XYPoint p in points)
            {
                if (p.X > maxX) maxX = p.X;
                if (p.X < minX) minX = p.X;
                if (p.Y > maxY) maxY = p.Y;
                if (p.Y < minY) minY = p.Y;
            }
        }

        /// <summary>
        /// The bounds are inclusive, so points lying on the edge of the window count as in range.
        /// </summary>
        private bool InRange(XYPoint p)
        {
            if (p.X < minX || p.X > maxX) return false;
            if (p.Y < minY || p.Y > maxY) return false;
            return true;
        }

        #endregion //Methods - Private

        #region Methods - Public

        /// <summary>
        /// scale all the Y values to between 0 and 1
        /// </summary>
        public void NormaliseY()
        {
            if (points != null)
            {
                // The range is recomputed from all points, so a window set by hand has no effect
                // on the scaling.
                GetMinMax();

                double yRange = maxY - minY;

                foreach (XYPoint p in points)
                {
                    // Y values 2, 4 and 6 give minY 2 and yRange 4, so they become 0, 0.5 and 1.
                    // The XYPoint objects are changed in place.
                    p.Y = (p.Y - minY) / yRange;
                }
                // The range and the value arrays follow the scaled points.
                UpdateValues(true);
            }
        }

        /// <summary>
        /// With autoMinMax true the range is first fitted to the points, so every point passes
        /// InRange and the arrays hold all of them; with false the points are filtered against the
        /// current bounds. If points is null, the arrays are left as they were.
        /// </summary>
        public void UpdateValues(bool autoMinMax)
        {
            if (points != null)
            {
                List<double> xvals = new List<double>();
                List<double> yvals = new List<double>();

                if (autoMinMax)
                    GetMinMax();

                foreach (XYPoint p in points)
                {
                    if (InRange(p))
                    {
                        xvals.Add(p.X);
                        yvals.Add(p.Y);
                    }
                }

                xValues = xvals.ToArray();
                yValues = yvals.ToArray();
            }
        }

        /// <summary>
        /// Scans every point directly and ignores the stored bounds; an empty list returns
        /// double.MaxValue.
        /// </summary>
        public double GetMinX()
        {
            double min = double.MaxValue;

            foreach (XYPoint p in points)
            {
                if (p.X < min) min = p.X;
            }

            return min;
        }

        /// <summary>
        /// An empty list returns double.MinValue.
        /// </summary>
        public double GetMaxX()
        {
            double max = double.MinValue;

            foreach (XYPoint p in points)
            {
                if (p.X > max) max = p.X;
            }

            return max;
        }

        public double GetMinY()
        {
            double min = double.MaxValue;

            foreach (XYPoint p in points)
            {
                if (p.Y < min) min = p.Y;
            }

            return min;
        }

        /// <summary>
        /// The parameters hide the fields, so the window comes from the caller, not from the series
        /// range. The window is inclusive, and if no point falls inside it, double.MaxValue is
        /// returned.
        /// </summary>
        public double GetMinY(double minX, double maxX)
        {
            double min = double.MaxValue;

            foreach (XYPoint p in points)
            {
                if (p.X >= minX && p.X <= maxX)
                {
                    if (p.Y < min) min = p.Y;
                }
            }

            return min;
        }

        public double GetMaxY()
        {
            double max = double.MinValue;

            foreach (XYPoint p in points)
            {
                if (p.Y > max) max = p.Y;
            }

            return max;
        }

        /// <summary>
        /// Follows the same window rules as the GetMinY overload; if no point falls in the window,
        /// double.MinValue is returned.
        /// </summary>
        public double GetMaxY(double minX, double maxX)
        {
            double max = double.MinValue;

            foreach (XYPoint p in points)
            {
                if (p.X >= minX && p.X <= maxX)
                {
                    if (p.Y > max)
                        max = p.Y;
                }
            }

            return max;
        }

        /// <summary>
        /// Static and unfiltered, this returns every X of the given list in order, unlike XValues,
        /// which holds only the points in range.
        /// </summary>
        public static List<double> GetX(IList<XYPoint> points)
        {
            List<double> vals = new List<double>();

            foreach (XYPoint p in points)
            {
                vals.Add(p.X);
            }

            return vals;
        }

        /// <summary>
        /// Returns every Y of the given list in order, with no range filtering.
        /// </summary>
        public static List<double> GetY(IList<XYPoint> points)
        {
            List<double> vals = new List<double>();

            foreach (XYPoint p in points)
            {
                vals.Add(p.Y);
            }

            return vals;
        }

        #endregion //Methods - Public
    }
}
