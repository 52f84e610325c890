// Stand-in for the outside framework's window helpers (…Dalvevik.Map.UI.WinForm.FormUtilities).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    public static class FormUtilities
    {
        /// <summary>
        /// Shrinks the size to the working area of the screen nearest the location and moves the
        /// location so the whole window lies on that screen.
        /// </summary>
        public static void PositionWithinScreenBounds(ref Point location, ref Size size)
        {
            Rectangle area = Screen.GetWorkingArea(location);
            size = new Size(Math.Min(size.Width, area.Width), Math.Min(size.Height, area.Height));
            int x = Math.Min(Math.Max(location.X, area.Left), area.Right - size.Width);
            int y = Math.Min(Math.Max(location.Y, area.Top), area.Bottom - size.Height);
            location = new Point(x, y);
        }
    }
}
