using System.Drawing;
using System.Windows.Forms;

namespace KepCurve
{
    /// <summary>
    /// Draws a checked CheckOnClick button, such as a ruler toggle, as pressed.
    /// </summary>
    public class ToolRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;
            if (button != null && button.CheckOnClick && button.Checked)
            {
                // One pixel is taken off the width and height because DrawRectangle outlines one
                // pixel wider and taller than the size given, so the border stays inside the item.
                Rectangle bounds = new Rectangle(0, 0, e.Item.Width - 1, e.Item.Height - 1);
                e.Graphics.FillRectangle(SystemBrushes.ControlDark, bounds);
                e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, bounds);
                return;
            }
            base.OnRenderButtonBackground(e);
        }
    }
}
