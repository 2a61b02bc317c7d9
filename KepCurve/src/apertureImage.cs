/*
 * A user control that paints a grid of coloured cells from a list of integer rows, draws a blue
 * crosshair at a fractional cell position, and reports which cell is clicked. Setting Pixels sizes
 * the grid to the data in Setup and repaints. OnPaint fills the cells, then draws the grid lines
 * over them, then the crosshair. The last data row is painted at the top, so data row 0 sits at
 * the bottom, while click positions and the selection are counted from the top row on screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KepCurve
{
    public partial class apertureImage : UserControl
    {
        public event SelectedPixelChanged SelectedPixelChanged;

        private bool enableSelection = false;
        /// <summary>
        /// Crosshair position in cell units, set through XPixel and YPixel; y counts up from the
        /// bottom edge.
        /// </summary>
        private double xPixel = 0, yPixel = 0;
        /// <summary>
        /// Last clicked cell as a screen column and row counted from the top left; -1 means nothing
        /// is selected.
        /// </summary>
        private int selectedXPixel = -1, selectedYPixel = -1;
        private System.Collections.Generic.List<System.Collections.Generic.List<int>> pixels = null;
        /// <summary>
        /// Grid columns and rows used before any data arrives. Setup replaces them with the data's
        /// size.
        /// </summary>
        private int numVertical = 7;
        private int numHorizontal = 5;
           
        public apertureImage()
        {
            InitializeComponent();
        }

        public System.Collections.Generic.List<System.Collections.Generic.List<int>> Pixels
        {
            set
            {
                pixels = value;
                Setup();
                Refresh();
            }
        }

        public double XPixel
        {
            // Reading returns the last clicked column, or -1. Writing moves the crosshair drawn by
            // DrawCentre, which is a separate value.
            get { return selectedXPixel; }
            set
            {
                xPixel = value;
                Refresh();
            }
        }

        public double YPixel
        {
            get { return selectedYPixel; }
            set
            {
                yPixel = value;
                Refresh();
            }
        }

        /// <summary>
        /// Only changes whether the clicked cell is painted blue. Clicks still update the selection
        /// and raise SelectedPixelChanged either way.
        /// </summary>
        public bool EnableSelection
        {
            set
            {
                enableSelection = value;
            }
        }

        private void DrawVerticalLine(Graphics gfx, int lineNumber, int numLines, Color lineColour, int thickness)
        {
            Pen pen = new Pen(lineColour, thickness);

            // Lines sit at multiples of the width divided by the line count. For example, 175
            // pixels over 7 columns puts them at 0, 25 and so on up to 150.
            float interval = (float)this.ClientRectangle.Width / (float)numLines;
            float xPosition = lineNumber * interval;

            gfx.DrawLine(pen, xPosition, this.ClientRectangle.Top, xPosition, this.ClientRectangle.Bottom);
            pen.Dispose();
        }

        private void DrawLastVerticalLine(Graphics gfx, Color lineColour, int thickness)
        {
            Pen pen = new Pen(lineColour, thickness);

            // The closing edge is drawn at Right - 1, because a line at x equal to the width would
            // fall just outside the client area.
            gfx.DrawLine(pen, this.ClientRectangle.Right - 1, this.ClientRectangle.Top, this.ClientRectangle.Right - 1, this.ClientRectangle.Bottom);
            pen.Dispose();
        }

        private void DrawHorizontalLine(Graphics gfx, int lineNumber, int numLines, Color lineColour, int thickness)
        {
            Pen pen = new Pen(lineColour, thickness);

            float interval = (float)this.ClientRectangle.Height / (float)numLines;
            float yPosition = lineNumber * interval;

            gfx.DrawLine(pen, this.ClientRectangle.Left, yPosition, this.ClientRectangle.Right, yPosition);
            pen.Dispose();
        }

        private void DrawLastHorizontalLine(Graphics gfx, Color lineColour, int thickness)
        {
            Pen pen = new Pen(lineColour, thickness);

            gfx.DrawLine(pen, this.ClientRectangle.Left, this.ClientRectangle.Bottom - 1, this.ClientRectangle.Right, this.ClientRectangle.Bottom - 1);
            pen.Dispose();
        }

        private void DrawGrid(Graphics gfx) // draw the image
        {
            // draw horizontal lines
            for (int i = 0; i < numHorizontal; i++)
            {
                DrawHorizontalLine(gfx, i, numHorizontal, Color.Black, 1);
            }
            DrawLastHorizontalLine(gfx, Color.Black, 1);

            // draw vertical lines
            for (int i = 0; i < numVertical; i++)
            {
                DrawVerticalLine(gfx, i, numVertical, Color.Black, 1);
            }
            DrawLastVerticalLine(gfx, Color.Black, 1);
        }

        private void DrawRectangle(Graphics gfx, int x, int y, Color fillColor)
        {
            SolidBrush brush = new SolidBrush(fillColor);

            // get the width and height of each pixel in the image
            float width = (float)this.ClientRectangle.Width / (float)numVertical;
            float height = (float)this.ClientRectangle.Height / (float)numHorizontal;

            gfx.FillRectangle(brush, x * width, y * height, width, height);
            brush.Dispose();
        }

        private void DrawPixels(Graphics gfx)
        {
            if (pixels != null)
            {
                for (int i = 0; i < pixels.Count; i++)
                {
                    for (int j = 0; j < pixels[i].Count; j++)
                    {
                        // Screen row i shows data row Count - 1 - i; with 5 rows, the top screen
                        // row shows data row 4. The column loop uses row i's length to index row
                        // dataRow, so rows are expected to be equally long.
                        int dataRow = pixels.Count - i - 1;
                        int pixel = pixels[dataRow][j];

                        if (enableSelection && i == selectedYPixel && j == selectedXPixel)
                        {
                            DrawRectangle(gfx, j, i, Color.Blue);
                        }
                        else
                        {
                            // Only the two low bits choose the colour, and higher bits are
                            // ignored. For example, 6 & 3 is 2, which paints red.
                            switch (pixel & 0x0003)
                            {
                                case 0:
                                    DrawRectangle(gfx, j, i, Color.Black);
                                    break;
                                case 1:
                                    DrawRectangle(gfx, j, i, Color.Yellow);
                                    break;
                                case 2:
                                    DrawRectangle(gfx, j, i, Color.Red);
                                    break;
                                case 3:
                                    DrawRectangle(gfx, j, i, Color.Green);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        private void DrawCentre(Graphics gfx, float x, float y, Color color)
        {
            Pen pen = new Pen(color, 1);
            int length = 10;
            float width = (float)this.ClientRectangle.Width / (float)numVertical;
            float height = (float)this.ClientRectangle.Height / (float)numHorizontal;

            float screenX = (x * width);
            // y is flipped so it counts up from the bottom. With 5 rows of height 25, y = 1.5
            // lands at (5 - 1.5) * 25 = 87.5 pixels from the top.
            float screenY = (float)pixels.Count - y;
            float screenY2 = screenY * height;
            // length / 2 is integer division, giving arms of 5 pixels on each side of the centre.
            float startX = screenX - length / 2;
            float endX = screenX + length / 2;
            float startY = screenY2 - length / 2;
            float endY = screenY2 + length / 2;

            gfx.DrawLine(pen, screenX, startY, screenX, endY);
            gfx.DrawLine(pen, startX, screenY2, endX, screenY2);
            pen.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (e.Graphics == null)
            {
                return;
            }

            Graphics gfx = e.Graphics; // get the graphics from PaintEvent

            // Cells are filled first so the grid lines stay visible on top. The crosshair is drawn
            // last and only when pixels is set, because DrawCentre reads pixels.Count.
            DrawPixels(gfx);
            DrawGrid(gfx); // draw the gird on the image
            if (pixels != null)
            {
                DrawCentre(gfx, (float)xPixel, (float)yPixel, Color.Blue);
            }
        }

        private void Setup()
        {
            if (pixels == null)
            {
                numHorizontal = 5;
                numVertical = 7;
            }
            else
            {
                numHorizontal = pixels.Count;
                // The column count comes from the first row only, so an empty, non-null list
                // throws here.
                numVertical = pixels[0].Count;
            }
        }

        private void apertureImage_Load(object sender, EventArgs e)
        {
            Setup();
        }

        private void apertureImage_Click(object sender, EventArgs e)
        {
            if (pixels != null)
            {
                float pixelHeight = (float)this.ClientRectangle.Height / (float)pixels.Count;
                float pixelWidth = (float)this.ClientRectangle.Width / (float)pixels[0].Count;
                // The clicked cell is the mouse position divided by the cell size, truncated. With
                // 25-pixel columns, a click at x = 60 selects column 2.
                selectedXPixel = (int)(this.PointToClient(Control.MousePosition).X / pixelWidth);
                selectedYPixel = (int)(this.PointToClient(Control.MousePosition).Y / pixelHeight);

                Refresh();

                // The event is raised only when data is present and a handler is attached. A click
                // with no data just clears the selection to -1.
                if (SelectedPixelChanged != null)
                {
                    SelectedPixelChanged(this, selectedXPixel, selectedYPixel);
                }
            }
            else
            {
                selectedXPixel = -1;
                selectedYPixel = -1;
            }
        }
    }
}
