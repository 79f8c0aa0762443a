/*
 * Shows the battery log as a list, with a panel for the live battery current and a panel for
 * standby and screen-on estimates above it. OnCreate builds the views and the refresh timer.
 * OnResume registers the refresh receiver, applies the panel settings, reloads the list and starts
 * the timer, and OnPause undoes the receiver and the timer. GetMainViewItems builds the rows from
 * the database or from the recent items and adds an unsaved live row. Tapping a logged row toggles
 * whether it counts in estimates, saves it and reloads, so _items and the list adapter are always
 * replaced together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MyBatteryMonitor.Model;

namespace MyBatteryMonitor
{
    /// <summary>
    /// Launcher screen: the battery log newest first under the live row, with the current and
    /// estimate panels above it.
    /// </summary>
    [Activity(Label = "MyBatteryMonitor", MainLauncher = true, Icon = "@mipmap/Icon")]
    public class MainActivity : ActivityBase
    {
        /// <summary>
        /// Menu item ids, used both when the items are added and when a selection is matched.
        /// </summary>
        private const int StatisticsMenu = 1;
        private const int SettingsMenu = 2;

        /// <summary>
        /// The same list the adapter shows, newest first, so a click position indexes it directly.
        /// </summary>
        List<BatteryLogItem> _items;
        ListView _listView;
        TextView _currentPanel;
        TextView _estimatePanel;
        /// <summary>
        /// A System.Timers timer fires on a pool thread, so its Elapsed handler goes through
        /// RunOnUiThread before touching views.
        /// </summary>
        Timer _currentPanelTimer;
        /// <summary>
        /// Registered in OnResume and unregistered in OnPause, so refresh broadcasts sent while the
        /// screen is paused are not received.
        /// </summary>
        RefreshReceiver _refreshReceiver;

        /// <summary>
        /// Oldest rows are read first so FillItemsData can compare each with the one before it; the
        /// list is then reversed, newest first with the live row on top.
        /// </summary>
        public static List<BatteryLogItem> GetMainViewItems()
        {
            List<BatteryLogItem> items;
            if (AppSettings.Instance.ViewFullHistory)
            {
                using (var db = MonitorService.GetDb())
                {
                    // With full history on, every stored row is read, ordered by DateTime.
                    items = db.Table<BatteryLogItem>().OrderBy(x => x.DateTime).ToList();
                }
            }
            else
            {
                items = MonitorService.GetLastLogItems();
            }

            var now = DateTime.Now;
            // The live row's Time is the gap since the newest logged row: last row at 10:00 and
            // now 10:25 gives 25 minutes; with no rows it is a zero span.
            items.Add(new LiveBatteryLogItem
            {
                DateTime = now,
                SystemElapsedRealtime = SystemClock.ElapsedRealtime(),
                SystemUptimeMillis = SystemClock.UptimeMillis(),
                ScreenOnCounter = MonitorService.ScreenOnCounter,
                Time = items.Count > 0 ? now - items[items.Count - 1].DateTime : new TimeSpan(),
            });
            BatteryTools.FillItemsData(items);
            items.Reverse();
            return items;
        }

        public static string GetFormattedCurrent(int current)
        {
            return string.Format("{0} mA", current);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Main);

            // The service is started whenever the activity is created, and old records are pruned
            // before OnResume first loads the list.
            BootReceiver.StartMonitorService(this);
            MonitorService.CleanupOldDbRecords();

            var panels = FindViewById<LinearLayout>(Resource.Id.linearLayout1);
            // Both panels are built in code; their visibility is set in OnResume from the
            // settings.
            _currentPanel = new TextView(this) { Gravity = GravityFlags.Center };
            panels.AddView(_currentPanel);
            _estimatePanel = new TextView(this) { Gravity = GravityFlags.Center };
            panels.AddView(_estimatePanel);

            _listView = new ListView(this);
            _listView.ItemClick += OnListItemClick;
            FindViewById<LinearLayout>(Resource.Id.mainLayout).AddView(_listView);

            _refreshReceiver = new RefreshReceiver(this);
            _currentPanelTimer = new Timer();
            // The timer is not started here; OnResume calls UpdateCurrentPanel first so Interval
            // is chosen before the first Start.
            _currentPanelTimer.Elapsed += (sender, e) => RunOnUiThread(UpdateCurrentPanel);
        }

        protected override void OnResume()
        {
            base.OnResume();
            RegisterReceiver(_refreshReceiver, new IntentFilter(MonitorService.RefreshMainTableAction));
            _currentPanel.Visibility = AppSettings.Instance.ShowBatteryCurrentPanel ? ViewStates.Visible : ViewStates.Gone;
            _estimatePanel.Visibility = AppSettings.Instance.ShowBatteryEstimatePanel ? ViewStates.Visible : ViewStates.Gone;
            // The list and estimates follow settings that may have changed while the screen was away.
            ReloadItems();
            // This sets the timer interval, so it must run before Start below.
            UpdateCurrentPanel();
            _currentPanelTimer.Start();
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnregisterReceiver(_refreshReceiver);
            _currentPanelTimer.Stop();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            menu.Add(0, StatisticsMenu, 0, "Statistics");
            menu.Add(0, SettingsMenu, 1, "Settings");
            return true;
        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            switch (item.ItemId)
            {
                case StatisticsMenu:
                    StartActivity(typeof(StatisticsActivity));
                    return true;
                case SettingsMenu:
                    StartActivity(typeof(SettingsActivity));
                    return true;
            }
            // Any other id is left to the base class.
            return base.OnMenuItemSelected(featureId, item);
        }

        private void ReloadItems()
        {
            _items = GetMainViewItems();
            _listView.Adapter = new MainListViewAdapter(this, _items);

            // The live row is left out of the estimates; since the list is newest first,
            // loggedItems[0] is the latest logged level, and with no logged rows the level is 0.
            var loggedItems = _items.Where(x => !(x is LiveBatteryLogItem)).ToList();
            var level = loggedItems.Count > 0 ? loggedItems[0].BatteryLevel : 0;
            _estimatePanel.Text = "Standby: " + GetEstimateText(BatteryTools.FilterForStandBy(loggedItems), level) + "\n" +
                "Screen On: " + GetEstimateText(BatteryTools.FilterForScreenOn(loggedItems), level);
        }

        /// <summary>
        /// The average drain and the time it leaves at the given level.
        /// </summary>
        private static string GetEstimateText(List<BatteryLogItem> lst, int level)
        {
            // GetAverageLevelDifferencePerHour throws on an empty list.
            if (lst.Count == 0)
                return "not enough data";

            var drain = BatteryTools.GetAverageLevelDifferencePerHour(lst);
            // Level divided by hourly drain gives hours left: level 80 at 4.00 %/h gives 80 / 4 =
            // 20 hours, shown as "4.00 %/h, " plus that span formatted, plus " left".
            return string.Format("{0:0.00} %/h, {1} left", drain, TimeSpanToDaysHoursMinuteSeconds(TimeSpan.FromHours(level / drain)));
        }

        private void UpdateCurrentPanel()
        {
            var batteryManager = (BatteryManager)GetSystemService(Context.BatteryService);
            // The raw CurrentNow reading is converted by GetBatteryCurrent before formatting; a
            // result of -350 is shown as "-350 mA".
            var current = BatteryTools.GetBatteryCurrent(batteryManager.GetIntProperty((int)BatteryProperty.CurrentNow));
            var text = GetFormattedCurrent(current);
            // The percent-per-hour figure is added only when a battery capacity has been set.
            if (AppSettings.Instance.BatteryCapacity > 0)
            {
                text += "  " + BatteryTools.GetBatteryFlowInPercentPerHour(current);
            }
            _currentPanel.Text = text;

            // While charging the current changes quickly, so the panel refreshes more often.
            _currentPanelTimer.Interval = BatteryTools.IsConnected ? AppSettings.UpdateIntervalWhileCharging : AppSettings.Instance.BatteryCurrentPanelAutoUpdateInterval;
        }

        /// <summary>
        /// The adapter's GetItem returns null, so the row is taken from the list.
        /// </summary>
        private void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The adapter was built from _items, so the click position is the row's index in this
            // list.
            var item = _items[e.Position];
            // The live row is not stored, so it has nothing to toggle.
            if (item is LiveBatteryLogItem)
                return;

            var dialog = new MyDialog(this);
            dialog.SetTitle(item.DateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            var button = new Button(this);
            button.Text = item.IgnoreInEstimates ? "Use in estimates" : "Ignore in estimates";
            // The handler captures this row object, flips its flag, saves it, closes the dialog
            // and reloads so the list and estimates show the change.
            button.Click += (s, args) =>
            {
                item.IgnoreInEstimates = !item.IgnoreInEstimates;
                MonitorService.UpdateBatteryLogItem(item);
                dialog.Dismiss();
                ReloadItems();
            };
            dialog.AddContentView(button, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            dialog.Show();
        }

        /// <summary>
        /// Reloads the list when MonitorService logs a new level.
        /// </summary>
        private class RefreshReceiver : BroadcastReceiver
        {
            MainActivity _activity;
            public RefreshReceiver(MainActivity activity)
            {
                _activity = activity;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                // Android delivers to a receiver registered without a handler on the main thread,
                // so ReloadItems can touch the views directly.
                _activity.ReloadItems();
            }
        }
    }
}
