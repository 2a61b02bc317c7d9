/*
 * A user control that draws a fixed 10 by 10 grid of cells, rotated and shrunk. It shows each
 * module listed by a CCDArray as a 2 by 2 block of sensor cells and highlights in green the sensor
 * picked by the Skygroup number. Setting Skygroup repaints. OnPaint draws onto an offscreen
 * bitmap, fills the sensor cells in DrawModules, draws the grid lines over them and copies the
 * bitmap to the control. SkyGroupToModule and SkyGroupToSensor turn the number into the module and
 * sensor that get the highlight.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KepCurve
{
    public partial class skyGroupImage : UserControl
    {
        private const int numVertical = 10;
        private const int numHorizontal = 10;
        private const float rotation = 123;
        private int skyGroup = 0;
           
        public skyGroupImage()
        {
            InitializeComponent();
        }

        public int Skygroup
        {
            set
            {
                skyGroup = value;
                Refresh();
            }
        }

        /// <summary>
        /// Maps the number in bands of four numbers per module: 1 to 12 give modules 2 to 4, 13 to
        /// 32 give 6 to 10, 33 to 52 give 11 to 15, 53 to 72 give 16 to 20, and above 72 give 22
        /// onward. For example, 14 gives (14 - 13) / 4 + 6 = 6. The default 0 gives module 2, since
        /// -1 / 4 is 0 in integer division.
        /// </summary>
        private int SkyGroupToModule()
        {
            if (skyGroup <= 12)
            {
                return (skyGroup - 0 - 1) / 4 + 2;
            }
            else if (skyGroup <= 32)
            {
                return (skyGroup - 12 - 1) / 4 + 2 + 4;
            }
            else if (skyGroup <= 52)
            {
                return (skyGroup - 32 - 1) / 4 + 2 + 4 + 5;
            }
            else if (skyGroup <= 72)
            {
                return (skyGroup - 52 - 1) / 4 + 2 + 4 + 5 + 5;
            }
            else
            {
                return (skyGroup - 72 - 1) / 4 + 2 + 4 + 5 + 5 + 5 + 1;
            }
        }

        private int SkyGroupToSensor()
        {
            // Cycles 1 to 4 within each module: 5 gives 1 and 8 gives 4. The default 0 gives 0,
            // because the C# remainder of -1 is -1.
            return ((skyGroup - 1) % 4) + 1;
        }

        private void DrawVerticalLine(Graphics gfx, Bitmap bitmap, int lineNumber, int numLines, Color lineColour, int thickness)
        {
            Pen pen = new Pen(lineColour, thickness);

            // Width and the line count are ints, so the division truncates before the float store.
            // A 105-pixel bitmap over 10 lines spaces them 10 apart, not 10.5.
            float interval = bitmap.Width / numLines;
            float xPosition = lineNumber * interval;

            gfx.DrawLine(pen, xPosition, 0, xPosition, bitmap.Height);
            pen.Dispose();
        }

        private void DrawLastVerticalLine(Graphics gfx, Bitmap bitmap, Color lineColour, int thickness)
        {
            Pen pen = new Pen(lineColour, thickness);

            gfx.DrawLine(pen, bitmap.Width - 1, 0, bitmap.Width - 1, bitmap.Height);
            pen.Dispose();
        }

        private void DrawHorizontalLine(Graphics gfx, Bitmap bitmap, int lineNumber, int numLines, Color lineColour, int thickness)
        {
            Pen pen = new Pen(lineColour, thickness);

            float interval = bitmap.Height / numLines;
            float yPosition = lineNumber * interval;

            gfx.DrawLine(pen, 0, yPosition, bitmap.Width, yPosition);
            pen.Dispose();
        }

        private void DrawLastHorizontalLine(Graphics gfx, Bitmap bitmap, Color lineColour, int thickness)
        {
            Pen pen = new Pen(lineColour, thickness);

            gfx.DrawLine(pen, 0, bitmap.Height - 1, bitmap.Width, bitmap.Height - 1);
            pen.Dispose();
        }

        private void DrawGrid(Graphics gfx, Bitmap bitmap) // draw the image
        {
            // draw horizontal lines
            for (int i = 0; i < numVertical; i++)
            {
                DrawHorizontalLine(gfx, bitmap, i, numVertical, Color.Black, 1);
            }
            DrawLastHorizontalLine(gfx, bitmap, Color.Black, 1);

            // draw vertical lines
            for (int i = 0; i < numHorizontal; i++)
            {
                DrawVerticalLine(gfx, bitmap, i, numHorizontal, Color.Black, 1);
            }
            DrawLastVerticalLine(gfx, bitmap, Color.Black, 1);
        }

        private void DrawRectangle(Graphics gfx, Bitmap bitmap, int x, int y, Color fillColor)
        {
            SolidBrush brush = new SolidBrush(fillColor);

            // get the width and height of each pixel in the image
            float width = bitmap.Width / numHorizontal;
            float height = bitmap.Height / numVertical;

            gfx.FillRectangle(brush, x * width, y * height, width, height);
            brush.Dispose();
        }

        private void DrawModules(Graphics gfx, Bitmap bitmap)
        {
            CCDArray modules = new CCDArray();

            foreach (CCDmodule module in modules.Modules)
            {
                // Modules fill the grid five across. Module 7 gives row (7 - 1) / 5 = 1 and column
                // 6 % 5 = 1, covering cells 2 and 3 in both x and y.
                int horizontal_chip_number = (module.number - 1) / 5;
                int vertical_chip_number = (module.number - 1) % 5;
                // positionOfFirstSensor must lie in 0 to 3, since sensor_num indexes
                // sensors_drawn. Later sensors take the next positions, wrapping after 3.
                int sensor_num = module.positionOfFirstSensor;

                bool[] sensors_drawn = new bool[4];
                
                foreach (CCDsensor sensor in module.sensors)
                {
                    sensors_drawn[sensor_num] = true;

                    // Position 0 is the lower left cell of the block, 1 the lower right, 2 the
                    // upper right and 3 the upper left, with y growing downward before the
                    // transforms.
                    int posX = ((vertical_chip_number * 2) + ((sensor_num == 1 || sensor_num == 2) ? 1 : 0));
                    int posY = ((horizontal_chip_number * 2) + ((sensor_num == 0 || sensor_num == 1) ? 1 : 0));

                    if (module.number == SkyGroupToModule() && sensor.number == SkyGroupToSensor())
                    {
                        // On a module not for science, the matching sensor gets no fill, so the
                        // white background shows there.
                        if (module.forScience)
                        {
                            DrawRectangle(gfx, bitmap, posX, posY, Color.Green);
                        }
                    }
                    else
                    {
                        // hasn't been covered

                        if (module.forScience)
                        {
                            // forScience
                            DrawRectangle(gfx, bitmap, posX, posY, Color.White);
                        }
                        else // doesn't have pixels
                        {
                            // not for science
                            DrawRectangle(gfx, bitmap, posX, posY, Color.Gray);
                        }
                    }

                    // move onto the next sensor
                    sensor_num = ++sensor_num % 4;
                }

                // draw the black sections where those pixels are hidden
                for (int i = 0; i < 4; i++)
                {
                    // Block positions that no sensor took are filled black.
                    if (!sensors_drawn[i])
                    {
                        int posX = ((vertical_chip_number * 2) + ((i == 1 || i == 2) ? 1 : 0));
                        int posY = ((horizontal_chip_number * 2) + ((i == 0 || i == 1) ? 1 : 0));
                        DrawRectangle(gfx, bitmap, posX, posY, Color.Black);
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (e.Graphics == null)
            {
                return;
            }

            Graphics gfx = e.Graphics; // get the graphics from PaintEvent

            Bitmap bitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height); // make a new bitmap to bitblit
            Graphics offscreen = Graphics.FromImage(bitmap); // create the graphics that will be drawn to

            offscreen.Clear(Color.White);
            // Together these rotate the drawing by 123 degrees around the bitmap centre, with
            // extra vertical shifts of 16 and 25 pixels. The scale shrinks the drawing to 70
            // percent and acts first on drawing coordinates, because GDI+ prepends each transform.
            offscreen.TranslateTransform(bitmap.Width / 2f, bitmap.Height / 2f + 16);
            offscreen.RotateTransform(rotation);
            offscreen.TranslateTransform(-bitmap.Width / 2f, -bitmap.Height / 2f + 25);

            offscreen.ScaleTransform(0.7f, 0.7f);

            DrawModules(offscreen, bitmap);
            // Grid lines are drawn after the fills so they stay visible over them.
            DrawGrid(offscreen, bitmap);

            gfx.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height); // bitblit the image to the usercontrol window

            offscreen.Dispose(); // destroy the graphics
            bitmap.Dispose();
        }

        private void Setup()
        {
        }

        private void skyGroupImage_Load(object sender, EventArgs e)
        {
            Setup();
        }
    }
}
