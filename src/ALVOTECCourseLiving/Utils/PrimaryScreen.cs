/*
 * Gets the scale of the display from a Graphics made for the desktop window handle, so 144 DPI
 * gives 1.5.
 */
using System;
using System.Drawing;

namespace ALVOTECCourseLiving.Utils
{
    public static class PrimaryScreen
    {
        /// <summary>
        /// The screen scale: DPI / 96.
        /// </summary>
        public static double GetScale()
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                return graphics.DpiX / 96.0;
        }
    }
}
