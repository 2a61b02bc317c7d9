using System.Drawing;

namespace KepCurve
{
    /// <summary>
    /// A line across the chart that the user can drag: horizontal at a Y value, or vertical at an X
    /// value.
    /// </summary>
    public class Ruler
    {
        private bool horizontal;
        private double value;
        private Color colour;

        public Ruler(bool horizontal, double value, Color colour)
        {
            this.horizontal = horizontal;
            this.value = value;
            this.colour = colour;
        }

        public bool Horizontal
        {
            get { return horizontal; }
        }

        public double Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public Color Colour
        {
            get { return colour; }
        }
    }
}
