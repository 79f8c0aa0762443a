/*
 * Keeps a status-bar notification showing the present battery current as a drawn icon and a text
 * line, refreshed by a timer. ResetNotification cancels the old timer and notifications, then, if
 * the setting is on, starts a new timer at the configured interval and posts a notification at
 * once; StopNotification only cancels. Ticks and stops share one lock. The icon shows a short
 * signed number over a units line, in percent per hour when a battery capacity is set and in raw
 * current otherwise.
 */
using System;
using System.Text;

using Android.Graphics;
using Android.Graphics.Drawables;
using System.Timers;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Util;

namespace MyBatteryMonitor
{
    class NotificationHandler
    {
        /// <summary>
        /// Replaced, not reused, on each reset; each tick compares its sender with this field, so
        /// ticks from a replaced timer are dropped.
        /// </summary>
        static Timer _notificationUpdateTimer;
        static object _timerLock = new object();
        public static void ResetNotification()
        {
            Stop();

            if (AppSettings.Instance.ShowNotificationIcon)
            {
                _notificationUpdateTimer = new Timer();
                _notificationUpdateTimer.Elapsed += OnNotificationTimer;
                _notificationUpdateTimer.Interval = AppSettings.Instance.NotificationUpdateInterval;
                _notificationUpdateTimer.Start();
                
                SetCurrentNotification();
            }
        }

        static void Stop()
        {
            lock (_timerLock)
            {
                if (_notificationUpdateTimer != null)
                {
                    _notificationUpdateTimer.Stop();
                    _notificationUpdateTimer = null;
                }
            }

            var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
            // CancelAll removes every notification this app has posted, not only id 0.
            notificationManager.CancelAll();

        }

        public static void StopNotification()
        {
            Stop();
        }
        private static void OnNotificationTimer(object sender, ElapsedEventArgs e)
        {
            // A tick already running when its timer is stopped posts nothing after the cancel.
            lock (_timerLock)
            {
                if (sender == _notificationUpdateTimer)
                    SetCurrentNotification();
            }
        }

        private static Bitmap CreateBitmapFromString(string value, string units)
        {
            var paint = new Paint
            {
                AntiAlias = true,
                TextSize = ActivityBase.DpToPx(16),
            };

            paint.Color = Color.White;
            paint.TextAlign = Paint.Align.Center;

            var paintSmall = new Paint
            {
                AntiAlias = true,
                Color = Color.White,
                TextSize = ActivityBase.DpToPx(13),
            };

            paintSmall.TextAlign = Paint.Align.Center;

            var valueBounds = new Rect();
            paint.GetTextBounds(value, 0, value.Length, valueBounds);

            var unitsBounds = new Rect();
            paintSmall.GetTextBounds(units, 0, units.Length, unitsBounds);

            int width = valueBounds.Width() > unitsBounds.Width() ? valueBounds.Width() : unitsBounds.Width();
            // The bitmap is 10 pixels wider than the wider text line; height is 90 pixels, or more
            // where the second line at 32 dp would fall below that.
            var image = Bitmap.CreateBitmap(width + 10, Math.Max(90, ActivityBase.DpToPx(32) + unitsBounds.Bottom), Bitmap.Config.Argb8888);
            var canvas = new Canvas(image);

            // Both lines are centered at half the wider text width, with baselines at 15 dp and 32
            // dp, so the extra 10 pixels stay on the right.
            canvas.DrawText(value, width / 2, ActivityBase.DpToPx(15), paint);
            canvas.DrawText(units, width / 2, ActivityBase.DpToPx(32), paintSmall);
            return image;
        }

        static void SetCurrentNotification()
        {
            var batteryManager = (BatteryManager)Android.App.Application.Context.GetSystemService(Context.BatteryService);
            int current = BatteryTools.GetBatteryCurrent(batteryManager.GetIntProperty((int)BatteryProperty.CurrentNow));

            string mainNumber;
            string units;
            string flowText;
            // With a capacity set, the icon number is the first space-separated token of the
            // unformatted percent-per-hour text and the text line keeps one decimal; otherwise the
            // icon shows the raw current with units maH and the text comes from MainActivity.
            if (AppSettings.Instance.BatteryCapacity > 0)
            {
                // % flow
                mainNumber = FormatForIconText(BatteryTools.GetBatteryFlowInPercentPerHour(current, null).Split(' ')[0]);
                flowText = AppSettings.Instance.BatteryCapacity > 0 ? BatteryTools.GetBatteryFlowInPercentPerHour(current, "0.0") : string.Empty;
                units = "%h";
            }
            else
            {
                // maH
                mainNumber = FormatForIconText(current.ToString());
                units = "maH";
                flowText = MainActivity.GetFormattedCurrent(current);
            }

            // Creating a channel with an existing id does not add a second one, so this can run on
            // every update.
            string channelId = "NotificationChannel";
            // https://stackoverflow.com/questions/47531742/startforeground-fail-after-upgrade-to-android-8-1
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var chan = new NotificationChannel(channelId, "User Notifications", NotificationImportance.Default);
                var manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
                manager.CreateNotificationChannel(chan);
            }

            PendingIntent contentIntent = PendingIntent.GetActivity(Android.App.Application.Context, 0, new Intent(Android.App.Application.Context, typeof(MainActivity)), 0);

            // Android 8 and later need the channel id in the builder; older versions use the plain
            // constructor. The small icon is the bitmap drawn above.
            var notification = (Build.VERSION.SdkInt >= BuildVersionCodes.O ?
                new Notification.Builder(Android.App.Application.Context , channelId) :
                new Notification.Builder(Android.App.Application.Context))
                .SetContentIntent(contentIntent)
                .SetContentTitle((Android.App.Application.Context.Resources.GetString(Resource.String.app_name)))
                .SetContentText(flowText)
                .SetSmallIcon(Android.Graphics.Drawables.Icon.CreateWithBitmap(CreateBitmapFromString(mainNumber, units)));
            var buildedNotification = notification.Build();

            var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
            
            // The id is always 0, so each update replaces the previous notification instead of
            // adding another.
            notificationManager.Notify(0, buildedNotification);
        }

        /// <summary>
        /// Adds a plus to text without a leading minus, and returns anything shorter than four
        /// characters unchanged, e.g. 5 gives +5. Longer text is reparsed: positives keep one
        /// decimal if that fits in three characters and non-positives if it fits in four, otherwise
        /// they are rounded to whole numbers, and positives get their plus back. Example: 12.34
        /// becomes +12.34, then 12.3 is too long, so +12 is returned; 1.5 becomes +1.5 and is
        /// returned as is. Text that does not parse gives 0.
        /// </summary>
        private static string FormatForIconText(string current)
        {
            if (!current.StartsWith("-"))
                current = "+" + current;

            if (current.Length < 4)
                return current;

            double c;
            if (double.TryParse(current, out c))
            {
                string val;
                if((c > 0 && c.ToString("0.#").Length <= 3) || (c <= 0 && c.ToString("0.#").Length <= 4))
                {
                    val = c.ToString("0.#");
                }
                else
                {
                    val = c.ToString("0");
                }

                if(c > 0)
                {
                    val = "+" + val;
                }

                return val;
            }
            return "0";
        }
    }
}
