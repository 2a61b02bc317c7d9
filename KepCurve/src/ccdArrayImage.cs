/*
 * A Windows Forms control that paints a 10 by 10 grid where each CCD module is a 2 by 2 block of
 * sensor cells. Writing Module or Sensor stores the selection and calls Refresh, which repaints
 * through OnPaint. OnPaint builds a fresh CCDArray each time and fills one cell per sensor.
 * Science sensors are white, other sensors gray, the selected science sensor green, and positions
 * with no sensor black. Grid lines are drawn last.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace KepCurve
{
	/// <summary>
	/// Displays the CCD array with the selected sensor highlighted.
	/// </summary>
	public class ccdArrayImage : System.Windows.Forms.UserControl
	{
		private const int numVertical = 10;
		private const int numHorizontal = 10;

		private int module = 0;
		private int sensor = 0;

		private System.ComponentModel.IContainer components = null;

		public ccdArrayImage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Write-only; Refresh repaints immediately so the new highlight shows.
		/// </summary>
		public int Module
		{
			set { 
				module = value;
				Refresh();
			}
		}
		public int Sensor
		{
			set { 
				sensor = value;
				Refresh();
			}
		}

		private void DrawVerticalLine(Graphics gfx, int lineNumber, int numLines, Color lineColour, int thickness)
		{	
			Pen pen = new Pen(lineColour, thickness);	
			// Width / numLines is integer division before the float conversion, so at the designer
			// width of 175 the spacing is 17.
			float spacing = ClientRectangle.Width / numLines;	
			float x = lineNumber * spacing;
			gfx.DrawLine(pen, x, ClientRectangle.Top, x, ClientRectangle.Bottom);	
			pen.Dispose();
		}
		/// <summary>
		/// Right is one past the last client pixel, so the closing line is drawn at Right-1 to stay
		/// visible.
		/// </summary>
		private void DrawLastVerticalLine(Graphics gfx, Color lineColour, int thickness)
		{	
			Pen pen = new Pen(lineColour, thickness);	
			gfx.DrawLine(pen, ClientRectangle.Right-1, ClientRectangle.Top, 
							ClientRectangle.Right-1, ClientRectangle.Bottom);	
			pen.Dispose();
		}
		private void DrawHorizontalLine(Graphics gfx, int lineNumber, int numLines, Color lineColour, int thickness)
		{	
			Pen pen = new Pen(lineColour, thickness);	
			float spacing = ClientRectangle.Height / numLines;
			float y = lineNumber * spacing;	
			gfx.DrawLine(pen, ClientRectangle.Left, y, ClientRectangle.Right, y);	
			pen.Dispose();
		}
		private void DrawLastHorizontalLine(Graphics gfx, Color lineColour, int thickness)
		{	
			Pen pen = new Pen(lineColour, thickness);	
			gfx.DrawLine(pen, ClientRectangle.Left, ClientRectangle.Bottom-1, 
						ClientRectangle.Right, ClientRectangle.Bottom-1);	
			pen.Dispose();
		}
		private void DrawGrid(Graphics gfx)
		{	
			for (int i = 0; i < ccdArrayImage.numHorizontal; i++)
				DrawHorizontalLine(gfx, i, ccdArrayImage.numHorizontal, Color.Black, 1);
			DrawLastHorizontalLine(gfx, Color.Black, 1);
			for (int i = 0; i < ccdArrayImage.numVertical; i++)
				DrawVerticalLine(gfx, i, ccdArrayImage.numVertical, Color.Black, 1);
			DrawLastVerticalLine(gfx, Color.Black, 1);
		}
		private void DrawRectangle(Graphics gfx, int x, int y, Color fillColor)
		{	
		  SolidBrush brush = new SolidBrush(fillColor);	
		  float spacingX = ClientRectangle.Width / ccdArrayImage.numHorizontal;	
		  float spacingY = ClientRectangle.Height / ccdArrayImage.numVertical;	
		  gfx.FillRectangle(brush, x * spacingX, y * spacingY, spacingX, spacingY);	
		  brush.Dispose();
		}
		private void DrawModules(Graphics gfx)
		{	
			CCDArray ccdArray = new CCDArray();	
			foreach (CCDmodule module in ccdArray.Modules) {	
				// Modules fill five per row in 2x2 blocks, e.g. module 7 gives r=1, c=1, so its
				// cells start at column 2, row 2.
				int r = (module.number - 1) / 5;	
				int c = (module.number - 1) % 5;	
				// Positions run 0 bottom-left, 1 bottom-right, 2 top-right, 3 top-left, starting
				// at positionOfFirstSensor and wrapping mod 4.
				int sensor = module.positionOfFirstSensor;	
				bool[] occupied = new bool[]{false,false,false,false};	
				foreach (CCDsensor theSensor in module.sensors) {
					occupied[sensor] = true;	
					int x = c * 2 + (sensor==1||sensor==2 ? 1 : 0);	
					int y = r * 2 + (sensor < 2 ? 1 : 0);	
					// A selected sensor is painted green only when its module is for science.
					if (module.number == this.module && theSensor.number == this.sensor) {	
						if (module.forScience)	
							DrawRectangle(gfx, x, y, Color.Green);	
					} else if (module.forScience == false)	
						DrawRectangle(gfx, x, y, Color.Gray);	
					else 	
						DrawRectangle(gfx, x, y, Color.White);	
					sensor = (sensor + 1) % 4;	
				}	
				// Positions not reached by any sensor are painted black.
				for (int i=0; i<4; i++)
					if (!occupied[i]) {
						int x = c * 2 + (i==1||i==2 ? 1 : 0);	
						int y = r * 2 + (i < 2 ? 1 : 0);	
						DrawRectangle(gfx, x, y, Color.Black);
					}
			}	
		}	
		protected override void OnPaint(PaintEventArgs e)
		{
			if (e.Graphics == null)
				return;
			Graphics gfx = e.Graphics;
			DrawModules(gfx);
			// The grid is drawn after the cells so the fills do not cover the lines.
			DrawGrid(gfx);
		}
		private void Setup()
		{
		}
		private void ccdArrayImage_Load(object sender, System.EventArgs e)
		{
			Setup();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ccdArrayImage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "ccdArrayImage";
			this.Size = new System.Drawing.Size(175, 125);
			this.Load += new System.EventHandler(ccdArrayImage_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
