/*
 * Static helpers for display sizes and marker files. The static constructor reads the default
 * display's size once, on first use of the class. The scaling methods map a size drawn for a
 * 1080x1920 reference screen onto that display. The dp and sp conversions read the current display
 * metrics on each call. The marker-file methods keep named files in the personal documents folder,
 * where a file's presence alone is the flag.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Graphics;
using Android.Content.PM;
using Android.Util;
using System.IO;

namespace MyBatteryMonitor
{
    public static class Tools
    {
        public static int ScreenWidth { get; }

        public static int ScreenHeight { get; }

        static Tools()
        {
            IWindowManager windowManager = Application.Context.GetSystemService(Android.Content.Context.WindowService).JavaCast<IWindowManager>();
            Point size = new Point();
            windowManager.DefaultDisplay.GetSize(size);

            ScreenWidth = size.X;
            ScreenHeight = size.Y;
        }


        private const int ReferenceScreenWidthInPixels = 1080;
        private const int ReferenceScreenHeightInPixels = 1920;

        /// <summary>
        /// Scales by the height ratio only, so a size keeps one proportion on either axis.
        /// </summary>
        public static int GetPixelSize(int size)
        {
            return GetPixelSizeVertical(size);
        }
        public static int GetPixelSizeHorizontal(int size)
        {
            // Example: 100 on a 720-pixel-wide screen gives 66.67, which rounds to 67, and exact
            // halves round away from zero.
            return Convert.ToInt32(Math.Round((size * ((double)ScreenWidth / ReferenceScreenWidthInPixels)),  MidpointRounding.AwayFromZero));
        }
        public static int GetPixelSizeVertical(int size)
        {
            return Convert.ToInt32(Math.Round(size * ((double)ScreenHeight/ReferenceScreenHeightInPixels), MidpointRounding.AwayFromZero));
        }
        public static int DpToPx(int dp)
        {
            DisplayMetrics displayMetrics = Application.Context.Resources.DisplayMetrics;
            // Adding 0.5 and dropping the fraction rounds to the nearest pixel. Example: 10 dp at
            // density 2.75 gives 27.5 + 0.5, so 28.
            int px = Convert.ToInt32(Math.Floor(dp * displayMetrics.Density + 0.5));
            return px;
        }
        public static int SpToPx(int sp)
        {
            float fSp = sp * Application.Context.Resources.DisplayMetrics.ScaledDensity;
            // Same nearest-pixel rounding as DpToPx, but it uses the scaled density, which takes
            // the user's font size into account.
            return Convert.ToInt32(Math.Floor(fSp + 0.5));
        }
        public static double DpToPx(double dp)
        {
            DisplayMetrics displayMetrics = Application.Context.Resources.DisplayMetrics;
            // Adds 0.5 but keeps the fraction, so any rounding is left to the caller.
            return (dp * displayMetrics.Density + 0.5);
        }

        public static void SetMarkerFile(string filename)
        {
            var documentsPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var filePath = System.IO.Path.Combine(documentsPath, filename);
            // The content is only a placeholder, since MarkerFileExists checks presence and
            // nothing reads the text.
            System.IO.File.WriteAllText(filePath, "1");
        }

        public static bool MarkerFileExists(string filename)
        {
            var documentsPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var filePath = System.IO.Path.Combine(documentsPath, filename);
            return File.Exists(filePath);
        }

        public static void ClearMarkerFile(string filename)
        {
            var documentsPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var filePath = System.IO.Path.Combine(documentsPath, filename);

            // File.Delete does not throw when the file is missing, so clearing an unset marker
            // does nothing.
            System.IO.File.Delete(filePath);
        }
    }    
}
