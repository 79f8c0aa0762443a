/*
 * Runs as an Android service that logs battery level changes into a SQLite database and keeps a
 * running total of screen-on time. On creation it goes to the foreground on Android 8 and later,
 * registers receivers for battery-changed and screen on/off broadcasts, and treats any display
 * that is not off as the screen being on. Screen-on time is kept in shared preferences as a total
 * plus a start mark in elapsed-realtime milliseconds; turning on sets the mark, and turning off or
 * reading ScreenOnCounter adds the span since the mark to the total. While the screen is on and
 * widgets exist, a timer asks them to redraw. Static helpers open, write, read and trim the log
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MyBatteryMonitor.Model;
using SQLite;
using System.IO;
using System.Timers;
using Android.Util;
using Android.Preferences;
using Android.Widget;
using Android.Net.Wifi;
using Android.Appwidget;
using static MyBatteryMonitor.ScreenStateReceiver;
using Android.Hardware.Display;
using Android.Views;

namespace MyBatteryMonitor
{
    [Service]
    public class MonitorService : Service
    {
        // constants
        private const string ActionPrefix = "com.hg.MyBatteryMonitor.";
        public const string AppWidgetUpdateAction = ActionPrefix + "AppWidgetUpdate";
        public const string RefreshMainTableAction = ActionPrefix + "RefreshMainTable";
        /// <summary>
        /// The database file sits in the app's personal folder and is created by GetDb on first
        /// open.
        /// </summary>
        public static string dbPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "battery.db");
        /// <summary>
        /// _lock guards the widget timer and opening connections; _dblock serializes every database
        /// read and write. The database helpers take _dblock and then _lock inside GetDb, so any
        /// new code taking both must keep that order.
        /// </summary>
        private static object _lock;
        private static Timer _widgetTimer;
        /// <summary>
        /// Makes CreateTable run on the first connection in a process, and again whenever the file
        /// was missing before opening.
        /// </summary>
        private static bool _tableChecked = false;
        public const int DbCleanupRecordsToKeep = 1000;
        public const string LogTableName = "BatteryLogItem";
        private static object _dblock;
        /// <summary>
        /// Held per instance, so after the service is recreated the first reported level is always
        /// logged.
        /// </summary>
        private int? _lastBatteryLevel;
        private BatteryStateReceiver _batteryStateReceiver;
        private ScreenStateReceiver _screenReceiver;
        #region ScreenCounter

        /// <summary>
        /// Stored as a long preference where 0 stands for null: reading 0 gives null and setting
        /// null writes 0. Apply writes in the background, so the setter returns before the value
        /// reaches disk.
        /// </summary>
        private static long? _screenTurnedOnTickCount
        {
            get
            {
                var value = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).GetLong("ScreenTurnedOnTickCountKey", 0L);
                return value != 0 ? new long?(value) : null;
            }
            set
            {
                var editor = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit();
                editor.PutLong("ScreenTurnedOnTickCountKey", value.GetValueOrDefault());
                editor.Apply();
            }
        }

        /// <summary>
        /// Reading has a side effect while the screen is on: the span since the mark is added to
        /// the total and the mark moves to now, so the result includes the current on period
        /// without counting it twice. Example: total 60000 and mark 1000, read at 5000, gives total
        /// 64000 and mark 5000.
        /// </summary>
        public static long? ScreenOnCounter
        {
            get
            {
                if (_screenTurnedOnTickCount != null)
                {
                    StoreScreenCounter();
                    _screenTurnedOnTickCount = SystemClock.ElapsedRealtime();
                }
                return _screenOnCounter;
            }
        }

        /// <summary>
        /// Runs once per process before the type is first used, so the locks and the timer exist
        /// before any static method needs them.
        /// </summary>
        static MonitorService()
        {
            _lock = new object();
            _dblock = new object();
            _widgetTimer = new Timer();
            _widgetTimer.Elapsed += OnWidgetTimer;

            // The elapsed clock restarts at boot, so a mark left from before a reboot can be
            // larger than now; it is moved to now so the next store adds no negative span. A null
            // mark compares false and is left alone.
            var nowTickCount = SystemClock.ElapsedRealtime();
            if (_screenTurnedOnTickCount > nowTickCount)
            {
                // we rebooted, so it is reset
                _screenTurnedOnTickCount = nowTickCount;
            }

            NotificationHandler.ResetNotification();
        }

        /// <summary>
        /// Total screen-on milliseconds. Commit writes synchronously, so the total is on disk when
        /// the setter returns; a negative stored value reads as 0.
        /// </summary>
        private static long _screenOnCounter
        {
            get
            {
                var value = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).GetLong("ScreenOnCounterPrefKey", 0L);
                return value < 0 ? 0 : value;
            }
            set
            {
                var editor = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit();
                editor.PutLong("ScreenOnCounterPrefKey", value);
                editor.Commit();
            }
        }

        /// <summary>
        /// Moves the mark to now without storing first, so a second on without an off between them
        /// drops the time since the earlier mark.
        /// </summary>
        public static void ScreenTurnedOn()
        {
            NotificationHandler.ResetNotification();
            StartWidgetUpdateTimer();
            _screenTurnedOnTickCount = SystemClock.ElapsedRealtime();
        }

        public static void ScreenTurnedOff()
        {
            StopWidgetUpdateTimer();
            NotificationHandler.StopNotification();

            // Only an open period is added; clearing the mark means a repeated off call adds
            // nothing.
            if (_screenTurnedOnTickCount != null)
            {
                StoreScreenCounter();
                _screenTurnedOnTickCount = null;
            }
        }

        private static void StoreScreenCounter()
        {
            // Adds now minus the mark, or 0 when no mark is set.
            _screenOnCounter += _screenTurnedOnTickCount != null ? SystemClock.ElapsedRealtime() - _screenTurnedOnTickCount.Value : 0;
        }

        #endregion

        #region WidgetUpdateTimer

        /// <summary>
        /// Does nothing while no SmallWidget is placed; a timer that is already running keeps its
        /// current interval.
        /// </summary>
        public static void StartWidgetUpdateTimer()
        {
            lock (_lock)
            {
                var ids = GetWidgetIds();
                if (ids.Length == 0)
                    return;

                if (!_widgetTimer.Enabled)
                {
                    _widgetTimer.Interval = AppSettings.Instance.BatteryCurrentPanelAutoUpdateInterval;
                    _widgetTimer.Start();
                }
            }
        }

        private static int[] GetWidgetIds()
        {
            var gm = AppWidgetManager.GetInstance(Android.App.Application.Context);
            return gm.GetAppWidgetIds(new ComponentName(Android.App.Application.Context, Java.Lang.Class.FromType(typeof(SmallWidget))));
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so this runs outside _lock and may overlap a
        /// start or stop call.
        /// </summary>
        private static void OnWidgetTimer(object sender, ElapsedEventArgs e)
        {
            // update widget as this is not performed automatically when off
            var ids = GetWidgetIds();
            if (ids.Length == 0)
            {
                StopWidgetUpdateTimer();
                return;
            }

            // A standard widget-update broadcast carrying all ids asks the widget provider to
            // redraw each of them.
            var widgetUpdateIntent = new Intent(AppWidgetManager.ActionAppwidgetUpdate);
            widgetUpdateIntent.PutExtra(AppWidgetManager.ExtraAppwidgetIds, ids);
            Android.App.Application.Context.SendBroadcast(widgetUpdateIntent);


            // Each tick chooses the next interval: the charging interval while BatteryTools
            // reports a connection, otherwise the panel auto-update setting.
            _widgetTimer.Interval = BatteryTools.IsConnected ? AppSettings.UpdateIntervalWhileCharging : AppSettings.Instance.BatteryCurrentPanelAutoUpdateInterval;
        }

        public static void StopWidgetUpdateTimer()
        {
            lock (_lock)
            {
                _widgetTimer.Enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// Returns a new open connection on each call; callers own it and dispose it with using, as
        /// every helper below does.
        /// </summary>
        public static SQLiteConnection GetDb()
        {
            bool isNeedToFill = false;
            lock (_lock)
            {
                if (!File.Exists(dbPath))
                    isNeedToFill = true;

                var db = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, false);
                if (isNeedToFill || !_tableChecked)
                {
                    _tableChecked = true;
                    db.CreateTable<BatteryLogItem>();
                }
                return db;
            }
        }

        /// <summary>
        /// Deletes rows whose DateTime is on or before the date given by SQLite's date('now', '-N
        /// day'), with N taken from DaysInHistory. Errors are shown as a long toast instead of
        /// being thrown.
        /// </summary>
        internal static void CleanupOldDbRecords()
        {
            lock (_dblock)
            {
                using (var db = GetDb())
                {
                    try
                    {
                        var days = AppSettings.Instance.DaysInHistory.ToString();
                        var numberOfRowsDeleted = db.Execute("DELETE FROM " + LogTableName + " WHERE DateTime <= date('now','-" + days + " day')");
                    }
                    catch (Exception ex)
                    {
                        Android.Widget.Toast.MakeText(Android.App.Application.Context, "Db cleanup error " + ex.Message, ToastLength.Long).Show();
                    }
                }
            }
        }

        /// <summary>
        /// Takes the newest MaxRecordsInView rows by DateTime, then sorts them oldest first for
        /// display. Example: with a limit of 3 and rows at times 1 to 5, it returns 3, 4, 5.
        /// </summary>
        public static List<BatteryLogItem> GetLastLogItems()
        {
            lock (_dblock)
            {
                using (var db = MonitorService.GetDb())
                {
                    return db.Query<BatteryLogItem>("select * from " + LogTableName + " order by DateTime desc  LIMIT " + AppSettings.Instance.MaxRecordsInView.ToString()).OrderBy(x => x.DateTime).ToList();
                }
            }
        }

        /// <summary>
        /// Returning null means clients cannot bind; the service is only started.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override bool OnUnbind(Intent intent)
        {
            Log.Info("MyBatteryMonitorLog", "Service.OnUnbind");
            return base.OnUnbind(intent);
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // https://stackoverflow.com/questions/47531742/startforeground-fail-after-upgrade-to-android-8-1
            // https://stackoverflow.com/questions/44443690/notification-manager-cancel-vs-notificationmanagercompat-cancelall

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // On Android 8 and later the service posts an ongoing notification on its own
                // channel and goes to the foreground with id 1, which differs from the id 0 used
                // by NotificationHandler. Tapping it opens MainActivity.
                string channelId = "BackgroundServiceChannel";
                var chan = new NotificationChannel(channelId, "Background Service", NotificationImportance.Default);
                var manager = (NotificationManager)GetSystemService(Context.NotificationService);
                manager.CreateNotificationChannel(chan);

                PendingIntent contentIntent = PendingIntent.GetActivity(Android.App.Application.Context, 0, new Intent(Android.App.Application.Context, typeof(MainActivity)), 0);

                var notification = new Notification.Builder(this, channelId)
                    .SetContentTitle((Android.App.Application.Context.Resources.GetString(Resource.String.app_name)))
                    .SetSmallIcon(Resource.Mipmap.Icon)
                    .SetOngoing(true)
                    .SetOnlyAlertOnce(true)
                    .SetContentText("Battery monitor service is running")
                    .SetContentIntent(contentIntent)
                .Build();
                StartForeground(1, notification);
            }
            Log.Info("MyBatteryMonitorLog", "Service.OnCreate");
            // create listeners
            _batteryStateReceiver = new BatteryStateReceiver();
            // One screen receiver instance is registered under two filters so that it gets both
            // off and on broadcasts.
            RegisterReceiver(_batteryStateReceiver, new IntentFilter(Intent.ActionBatteryChanged));

            _screenReceiver = new ScreenStateReceiver();
            RegisterReceiver(_screenReceiver, new IntentFilter(Intent.ActionScreenOff));

            var filterOn = new IntentFilter(Intent.ActionScreenOn);
            RegisterReceiver(_screenReceiver, filterOn);

            // check current state of the screen, it could be already on
            // sometimes Service.OnCreate is called again, but without stopping it and states are not deleted

            var dm = (DisplayManager)GetSystemService(Context.DisplayService);
            // Each display that is not off calls ScreenTurnedOn, and each such call moves the mark
            // to now.
            var displays = dm.GetDisplays();
            foreach (var display in displays)
            {

                if (display.State != DisplayState.Off)
                {
                    ScreenTurnedOn();

                }
            }
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            Log.Info("MyBatteryMonitorLog", "Service.OnStartCommand");
            // Sticky asks the system to recreate the service after it is killed; this method then
            // gets a null intent, which it does not read.
            return StartCommandResult.Sticky;
        }

        public override void OnTaskRemoved(Intent rootIntent)
        {
            Log.Info("MyBatteryMonitorLog", "Service.OnTaskRemoved");
            base.OnTaskRemoved(rootIntent);
        }

        public override void OnDestroy()
        {
            // The receivers registered in OnCreate go with the service.
            UnregisterReceiver(_batteryStateReceiver);
            UnregisterReceiver(_screenReceiver);
            base.OnDestroy();
        }

        /// <summary>
        /// Saves changes to an item already in the table, under the same lock as the other writes.
        /// </summary>
        public static void UpdateBatteryLogItem(BatteryLogItem i)
        {
            lock (_dblock)
            {
                using (var db = GetDb())
                {
                    db.Update(i);
                }
            }
        }

        /// <summary>
        /// The timestamp defaults to now. Both system clocks and the screen-on total are stored
        /// with the row, and reading ScreenOnCounter here also folds the current on period into the
        /// stored total.
        /// </summary>
        public static void InsertBatteryLogItem(int level, int temperature, DateTime? d = null)
        {
            lock (_dblock)
            {
                using (var db = GetDb())
                {
                    var i = new BatteryLogItem
                    {
                        DateTime = d ?? DateTime.Now,
                        BatteryTemperature = temperature,
                        BatteryLevel = level,
                        SystemElapsedRealtime = SystemClock.ElapsedRealtime(),
                        SystemUptimeMillis = SystemClock.UptimeMillis(),
                        ScreenOnCounter = ScreenOnCounter,
                    };
                    db.Insert(i);
                }
            }
        }

        /// <summary>
        /// Battery-changed broadcasts also arrive for changes other than the level, so a report
        /// with the same level as the last one adds no row and sends no refresh.
        /// </summary>
        public void LogBatteryStatus(int level, int temperature)
        {
            if (level == _lastBatteryLevel)
                return;

            _lastBatteryLevel = level;
            InsertBatteryLogItem(level, temperature);

            // notify app, if it is active
            var intent = new Intent();
            // The refresh broadcast goes out after the insert, so a receiver that reloads the
            // table sees the new row.
            intent.SetAction(RefreshMainTableAction);
            SendBroadcast(intent);
        }
    }
}
