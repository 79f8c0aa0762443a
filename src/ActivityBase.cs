/*
 * Static helpers for activities: they convert density-independent pixels to screen pixels using
 * the application's display density, and they format time spans as compact strings such as
 * "1h5m30s" in which units that are zero are left out.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Util;
using Android.Preferences;
using Android.Graphics;

namespace MyBatteryMonitor
{
    public class ActivityBase : Activity
    {
        public static int DpToPx(int dp)
        {
            var displayMetrics = Application.Context.Resources.DisplayMetrics;
            // Adds 0.5 and drops the fraction, so half steps round up: 10 dp at density 1.5 gives
            // Floor(15.5) = 15.
            int px = Convert.ToInt32(Math.Floor(dp * displayMetrics.Density + 0.5));
            return px;
        }

        /// <summary>
        /// Unlike the integer overload, this returns the scaled value plus 0.5 without flooring, so
        /// 10 dp at density 1.5 gives 15.5.
        /// </summary>
        public static double DpToPx(double dp)
        {
            var displayMetrics = Application.Context.Resources.DisplayMetrics;
            return dp * displayMetrics.Density + 0.5;
        }

        public static string TimeSpanToMinuteSeconds(TimeSpan ts)
        {
            // Minutes come from TotalMinutes, so hours and days fold into them: 1h2m5s gives
            // "62m5s", and a zero span gives "0m".
            var minutes = Convert.ToInt32(Math.Floor(ts.TotalMinutes));
            var seconds = ts.Seconds;

            var result = string.Format("{0}m", minutes);
            if (seconds > 0)
            {
                result = string.Format("{0}{1}s", result, seconds);
            }
            return result;
        }

        public static string TimeSpanToHoursMinuteSeconds(TimeSpan ts)
        {
            // Only the hour, minute and second components are read, and zero units are skipped:
            // 1h0m5s gives "1h5s", and a zero span gives an empty string.
            var hours = ts.Hours;
            var minutes = ts.Minutes;
            var seconds = ts.Seconds;
            var result = string.Empty;
            if (hours > 0)
            {
                result = string.Format("{0}h", hours);
            }
            if (minutes > 0)
            {
                result = string.Format("{0}{1}m", result, minutes);
            }
            if (seconds > 0)
            {
                result = string.Format("{0}{1}s", result, seconds);
            }
            return result;
        }

        public static string TimeSpanToDaysHoursMinuteSeconds(TimeSpan ts)
        {
            // 2 days, 0 hours, 3 minutes and 0 seconds gives "2d3m".
            var days = ts.Days;
            var hours = ts.Hours;
            var minutes = ts.Minutes;
            var seconds = ts.Seconds;
            var result = string.Empty;
            if (days > 0)
            {
                result = string.Format("{0}d", days);
            }
            if (hours > 0)
            {
                result = string.Format("{0}{1}h", result, hours);
            }
            if (minutes > 0)
            {
                result = string.Format("{0}{1}m", result, minutes);
            }
            if (seconds > 0)
            {
                result = string.Format("{0}{1}s", result, seconds);
            }
            else if (result.Length == 0)
            {
                result = "0s";
            }
            return result;
        }
    }
}
