/*
 * Holds one aperture's pixel grid, detector placement and sky position as an XML-serializable
 * object that reports changes through PropertyChanged. Each property setter stores its field and
 * raises the event only when the new value differs. The pixel grid can also be filled from jagged
 * runtime arrays, either through PixelArray or through the static GetApertureListFromArray.
 * GetRightAscension and GetDeclination share one WCSTransform that is built on the first call to
 * either method and reused afterwards. That transform is built from Transform, the two deltas and
 * the reference coordinates as they stand at that moment.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace KepCurve
{
    public class Aperture<T> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string identifier = null;
        private int season = 0;
        private int quarter = 0;
        private int ccd = 0;
        private int ccdOutput = 0;
        private int ccdColumn = 0;
        private int ccdColumnValue = 0;
        private int ccdRow = 0;
        private int ccdRowValue = 0;
        /// <summary>
        /// Pixel-level position, kept as double so it can hold fractional values, unlike the
        /// integer CCD fields above.
        /// </summary>
        private double columnPixel = 0.0;
        private double rowPixel = 0.0;
        private double rightAscension = 0.0;
        private double declination = 0.0;
        private double rightAscensionDelta = 0.0;
        private double declinationDelta = 0.0;

        /// <summary>
        /// Matrix read by the coordinate methods, which use only the four entries at [0][0],
        /// [0][1], [1][0] and [1][1].
        /// </summary>
        private List<List<double>> transform = null;
        private List<List<T>> pixels = null;
        /// <summary>
        /// Lazily built cache shared by GetRightAscension and GetDeclination. It is never cleared,
        /// so changing Transform, the deltas or the reference coordinates after the first call has
        /// no effect on later results.
        /// </summary>
        private WCSTransform transformer = null;

        public Aperture() { }

        [XmlAttribute("id")]
        public string Identifier
        {
            get { return identifier; }
            set
            {
                if (identifier != value)
                {
                    identifier = value;
                    this.NotifyPropertyChanged("Identifier");
                }
            }
        }

        [XmlElement("Season")]
        public int Season
        {
            get { return season; }
            set
            {
                if (season != value)
                {
                    season = value;
                    this.NotifyPropertyChanged("Season");
                }
            }
        }

        [XmlElement("Quarter")]
        public int Quarter
        {
            get { return quarter; }
            set
            {
                if (quarter != value)
                {
                    quarter = value;
                    this.NotifyPropertyChanged("Quarter");
                }
            }
        }

        [XmlElement("CCD")]
        public int CCD
        {
            get { return ccd; }
            set
            {
                if (ccd != value)
                {
                    ccd = value;
                    this.NotifyPropertyChanged("CCD");
                }
            }
        }

        [XmlElement("CCDOutput")]
        public int CCDOutput
        {
            get { return ccdOutput; }
            set
            {
                if (ccdOutput != value)
                {
                    ccdOutput = value;
                    this.NotifyPropertyChanged("CCDOutput");
                }
            }
        }

        [XmlElement("CCDColumn")]
        public int CCDColumn
        {
            get { return ccdColumn; }
            set
            {
                if (ccdColumn != value)
                {
                    ccdColumn = value;
                    this.NotifyPropertyChanged("CCDColumn");
                }
            }
        }

        [XmlElement("CCDColumnValue")]
        public int CCDColumnValue
        {
            get { return ccdColumnValue; }
            set
            {
                if (ccdColumnValue != value)
                {
                    ccdColumnValue = value;
                    this.NotifyPropertyChanged("CCDColumnValue");
                }
            }
        }

        [XmlElement("CCDRow")]
        public int CCDRow
        {
            get { return ccdRow; }
            set
            {
                if (ccdRow != value)
                {
                    ccdRow = value;
                    this.NotifyPropertyChanged("CCDRow");
                }
            }
        }

        [XmlElement("CCDRowValue")]
        public int CCDRowValue
        {
            get { return ccdRowValue; }
            set
            {
                if (ccdRowValue != value)
                {
                    ccdRowValue = value;
                    this.NotifyPropertyChanged("CCDRowValue");
                }
            }
        }

        [XmlElement("ColumnPixel")]
        public double ColumnPixel
        {
            get { return columnPixel; }
            set
            {
                if (columnPixel != value)
                {
                    columnPixel = value;
                    this.NotifyPropertyChanged("ColumnPixel");
                }
            }
        }

        [XmlElement("RowPixel")]
        public double RowPixel
        {
            get { return rowPixel; }
            set
            {
                if (rowPixel != value)
                {
                    rowPixel = value;
                    this.NotifyPropertyChanged("RowPixel");
                }
            }
        }

        /// <summary>
        /// Serialized as a Row element holding one Column item per inner list. The equality check
        /// compares list references, so editing the current list in place raises no event.
        /// </summary>
        [XmlArray("Row")]
        [XmlArrayItem("Column")]
        public List<List<T>> Pixels
        {
            get { return pixels; }
            set
            {
                if (pixels != value)
                {
                    pixels = value;
                    this.NotifyPropertyChanged("Pixels");
                }
            }
        }

        /// <summary>
        /// Write-only and ignored by XML serialization. It lets callers load a grid from jagged
        /// runtime arrays without building the typed lists themselves.
        /// </summary>
        [XmlIgnore]
        public Array[] PixelArray
        {
            set
            {
                // Writes the field rather than the Pixels property, so assigning through this
                // setter raises no PropertyChanged event. Any previous grid is discarded.
                pixels = new List<List<T>>();
                int i = 0;
                foreach (Array rows in value)
                {
                    pixels.Add(new List<T>());
                    foreach (Object val in rows)
                    {
                        // The element's runtime type must match T exactly. For example, with T as
                        // double, a boxed int element fails this test and the setter throws.
                        if (val is T)
                        {
                            pixels[i].Add((T)val);
                        }
                        else
                        {
                            // A null element is reported as System.Object because it has no
                            // runtime type to name. Rows added before the failure remain in the
                            // new grid.
                            throw new Exception(string.Format("Type {0} expected; found {1}",
                                typeof(T).ToString(), val == null ? typeof(object).ToString() : val.GetType().ToString()));
                        }
                    }

                    i++;
                }
            }
        }

        [XmlElement("RightAscension")]
        public double RightAscension
        {
            get { return rightAscension; }
            set
            {
                if (rightAscension != value)
                {
                    rightAscension = value;
                    this.NotifyPropertyChanged("RightAscension");
                }
            }
        }

        [XmlElement("RightAscensionDelta")]
        public double RightAscensionDelta
        {
            get { return rightAscensionDelta; }
            set
            {
                if (rightAscensionDelta != value)
                {
                    rightAscensionDelta = value;
                    this.NotifyPropertyChanged("RightAscensionDelta");
                }
            }
        }

        [XmlElement("Declination")]
        public double Declination
        {
            get { return declination; }
            set
            {
                if (declination != value)
                {
                    declination = value;
                    this.NotifyPropertyChanged("Declination");
                }
            }
        }

        [XmlElement("DeclinationDelta")]
        public double DeclinationDelta
        {
            get { return declinationDelta; }
            set
            {
                if (declinationDelta != value)
                {
                    declinationDelta = value;
                    this.NotifyPropertyChanged("DeclinationDelta");
                }
            }
        }

        /// <summary>
        /// Serialized as TransformRow elements holding TransformColumn items. As with Pixels, only
        /// a new list reference raises the change event.
        /// </summary>
        [XmlArray("TransformRow")]
        [XmlArrayItem("TransformColumn")]
        public List<List<double>> Transform
        {
            get { return transform; }
            set
            {
                if (transform != value)
                {
                    transform = value;
                    this.NotifyPropertyChanged("Transform");
                }
            }
        }

        /// <summary>
        /// Copying the event into no local variable means a handler removed between the null check
        /// and the call could still race. Callers on one thread are unaffected.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Returns NaN when there is no matrix. Otherwise Transform needs at least two rows of two
        /// entries each, or indexing throws ArgumentOutOfRangeException. dx, dy and inTransit are
        /// passed unchanged to the cached transform.
        /// </summary>
        public double GetRightAscension(double dx, double dy, bool inTransit)
        {
            if (Transform == null || Transform.Count == 0)
            {
                return double.NaN;
            }
            else
            {
                if (this.transformer == null)
                {
                    // Row 0 is scaled by RightAscensionDelta and row 1 by DeclinationDelta. For
                    // example, [[2,0],[0,3]] with deltas 0.5 and 0.25 becomes [[1,0],[0,0.75]].
                    double d00 = Transform[0][0] * this.RightAscensionDelta;
                    double d01 = Transform[0][1] * this.RightAscensionDelta;
                    double d10 = Transform[1][0] * this.DeclinationDelta;
                    double d11 = Transform[1][1] * this.DeclinationDelta;

                    var transformData = new List<List<double>>()
                    {
                        new List<double>() { d00, d01 },
                        new List<double>() { d10, d11}
                    };

                    this.transformer = new WCSTransform(transformData, this.RightAscension, this.Declination);
                }

                return this.transformer.GetRightAscension(dx, dy, inTransit);
            }
        }

        /// <summary>
        /// Mirrors GetRightAscension, including the NaN result for an empty matrix. Whichever of
        /// the two methods runs first builds the shared transform.
        /// </summary>
        public double GetDeclination(double dx, double dy, bool inTransit)
        {
            if (Transform == null || Transform.Count == 0)
            {
                return double.NaN;
            }
            else
            {
                if (this.transformer == null)
                {
                    // Same scaling as in GetRightAscension, so both methods produce an identical
                    // transform regardless of which one builds it.
                    double d00 = Transform[0][0] * this.RightAscensionDelta;
                    double d01 = Transform[0][1] * this.RightAscensionDelta;
                    double d10 = Transform[1][0] * this.DeclinationDelta;
                    double d11 = Transform[1][1] * this.DeclinationDelta;

                    var transformData = new List<List<double>>()
                    {
                        new List<double>() { d00, d01 },
                        new List<double>() { d10, d11}
                    };

                    this.transformer = new WCSTransform(transformData, this.RightAscension, this.Declination);
                }

                return this.transformer.GetDeclination(dx, dy, inTransit);
            }
        }

        /// <summary>
        /// Builds one aperture per element of data. Each element must itself be an Array[] of rows,
        /// or the cast throws InvalidCastException. Only Pixels is set, so every other property
        /// keeps its default value.
        /// </summary>
        public static List<Aperture<T>> GetApertureListFromArray(Array[] data)
        {
            List<Aperture<T>> apertures = new List<Aperture<T>>();

            foreach (object obj in data)
            {
                // The array is enumerated as object, so this explicit cast is what enforces the
                // jagged frame shape.
                Array[] frame = (Array[])obj;
                var rows = new List<List<T>>();
                Aperture<T> aperture = new Aperture<T>();

                int i = 0;
                foreach (Array row in frame)
                {
                    rows.Add(new List<T>());
                    foreach (object value in row)
                    {
                        // As in PixelArray, each element must match T exactly, and the first
                        // mismatch aborts the whole call with no partial list returned.
                        if (value is T)
                        {
                            rows[i].Add((T)value);
                        }
                        else
                        {
                            throw new Exception(string.Format("Type {0} expected; found {1}",
                                typeof(T).ToString(), value.GetType().ToString()));
                        }
                    }

                    i++;
                }

                // Assigning through the property raises PropertyChanged, but a freshly constructed
                // aperture has no subscribers yet.
                aperture.Pixels = rows;

                apertures.Add(aperture);
            }

            return apertures;
        }
    }
}
