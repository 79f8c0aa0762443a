/*
 * Shows a dialog-style screen that sums up battery use for two periods, since the last charge and
 * since the last full charge. On each resume it rebuilds the layout from the main view's log
 * items, which it reads as newest first. It drops a leading live entry and picks out two runs of
 * entries by walking back in time. Each run with at least two entries becomes a titled block of
 * label/value rows: elapsed time, screen-on, deep sleep and awake time with their share of the
 * period, and the level drop with its hourly rate. If neither run is long enough, a toast is shown
 * and the activity finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MyBatteryMonitor.Model;

namespace MyBatteryMonitor
{
    /// <summary>
    /// The dialog theme makes the activity float as a window, and OnCreate then sets its width.
    /// </summary>
    [Activity(Label = "Statistics", Theme = "@android:style/Theme.Dialog")]
    public class StatisticsActivity : ActivityBase
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Request a window without the title for the dialog
            RequestWindowFeature(WindowFeatures.NoTitle);
                       
            // This call comes after RequestWindowFeature because Android rejects window features
            // requested once the content is set.
            SetContentView(Resource.Layout.Statistics);
     
            // Get metrics about the windows
            DisplayMetrics dm = this.Resources.DisplayMetrics;
            // Set the dialog window width
            int width = (int) (dm.WidthPixels * 0.95);
            // Example: on a 1080-pixel-wide display the dialog is 1026 px wide, and its height
            // follows its content.
            Window.SetLayout(width,ViewGroup.LayoutParams.WrapContent);         
        }

        /// <summary>
        /// Builds one cell for a row. Weight 1 makes the two cells of a horizontal row split the
        /// width evenly, and the text is centred, white, 15 dip and on a single line. Callers then
        /// override the gravity, colour or layout params as each cell needs.
        /// </summary>
        private TextView GetTextView()
        {
            TextView textView = new TextView(this);
            textView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,ViewGroup.LayoutParams.WrapContent) { Weight = 1 };
            textView.Gravity = GravityFlags.Center;
            textView.SetTextColor(Android.Graphics.Color.White);
            textView.SetTextSize(Android.Util.ComplexUnitType.Dip,15);
            textView.SetSingleLine(true);
            return textView;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Old views are removed first so that each resume rebuilds the blocks from current
            // data instead of adding them below the previous ones.
            LinearLayout layout = FindViewById<LinearLayout>(Resource.Id.statisticsLayout);
            layout.RemoveAllViews();

            List<BatteryLogItem> items = MainActivity.GetMainViewItems();
            
            // A live entry at the head always reads -1000 for its level, so it is dropped before
            // any level arithmetic.
            if(items.Count > 0 && items[0] is LiveBatteryLogItem)
                items.RemoveAt(0);
            List<BatteryLogItem> sinceLastCharge = new List<BatteryLogItem>();
            // Walks from newest to older entries. Draining entries (negative rate) are collected,
            // and entries with a zero or null rate are passed over because comparisons with null
            // are false. The first charging entry ends the run. The bound Count - 1 keeps the
            // oldest entry out of the scan.
            for(int i = 0; i < items.Count -1;i++)
            {               
                if(items[i].LevelDifferencePerHour < 0)
                {
                    sinceLastCharge.Add(items[i]);
                }
                if (items[i].LevelDifferencePerHour > 0)
                {
                    break;
                }
            }

            List<BatteryLogItem> sinceFullCharge = new List<BatteryLogItem>();
            // Collects the entries newer than the latest reading of exactly 100, and that entry
            // itself is not included. If no entry reads 100, every entry except the oldest is
            // taken.
            for (int i = 0; i < items.Count - 1; i++)
            {
                if (items[i].BatteryLevel == 100)
                    break;
                sinceFullCharge.Add(items[i]);                
            }

            // A block needs one entry as its start point and at least one more for the sums. A
            // list shorter than two is also skipped inside GenerateStatisticView, so only the case
            // where both are short ends the screen.
            if(sinceFullCharge.Count < 2 && sinceLastCharge.Count < 2)
            {
                Toast.MakeText(this, "Not enough data for statistics view", ToastLength.Short).Show();
                Finish();
                return;
            }

            GenerateStatisticView(layout, "Since Last Charge", sinceLastCharge);
            GenerateStatisticView(layout, "Since Full Charge", sinceFullCharge);

        }


        /// <summary>
        /// Appends a bold title, a 2 dp silver rule and five label/value rows for one period. The
        /// first entry gives the end of the period and the last gives its start. The last entry is
        /// removed from the passed list, so the caller's list shrinks by one.
        /// </summary>
        private void GenerateStatisticView(LinearLayout layout, string title, List<BatteryLogItem> items)
        {
            if (items.Count < 2)
                return;

            TextView textView = GetTextView();
            textView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { TopMargin = DpToPx(20) };
            textView.Text = title;
            textView.SetTypeface(null, TypefaceStyle.Bold);
            layout.AddView(textView);

            LinearLayout separatorLine = new LinearLayout(this) { Orientation = Orientation.Vertical };
            separatorLine.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Weight = 0f };
            layout.AddView(separatorLine);

            separatorLine = new LinearLayout(this) { Orientation = Orientation.Horizontal };
            // The rule is a 2 dp tall strip with a silver background, set 2 dp below the title.
            separatorLine.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, DpToPx(2)) {TopMargin = DpToPx(2), Weight = 0f };
            separatorLine.SetBackgroundColor(Android.Graphics.Color.Silver);
            layout.AddView(separatorLine);

            // from is the newest timestamp and to the oldest, so from - to is the positive length
            // of the period. It is the denominator of every percentage and rate below.
            DateTime from = items[0].DateTime;
            DateTime to = items[items.Count-1].DateTime;

            // The oldest entry only marks the start; its own interval lies before the period, so
            // it is left out of the sums below. Its level is where the drain starts.
            int startLevel = items[items.Count-1].BatteryLevel;
            items.RemoveAt(items.Count - 1);

            LinearLayout row = new LinearLayout(this) { Orientation = Orientation.Horizontal };
            row.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Weight = 1 };
            layout.AddView(row);

            textView = GetTextView();
            textView.Gravity = GravityFlags.End;
            textView.Text = "Time Passed :";
            textView.SetPadding(0, 0, DpToPx(3), 0);
            row.AddView(textView);

            textView = GetTextView();
            textView.Gravity = GravityFlags.Start;
            // Elapsed time runs from the oldest timestamp to the newest.
            textView.Text = TimeSpanToDaysHoursMinuteSeconds(from-to);
            textView.SetTextColor(Android.Graphics.Color.Gray);
            row.AddView(textView);


            row = new LinearLayout(this) { Orientation = Orientation.Horizontal };
            row.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Weight = 1 };
            layout.AddView(row);

            // Adds up each remaining entry's screen-on interval. Example: 1 h of screen-on within
            // a 4 h period shows 25.0%.
            TimeSpan screenOn = TimeSpan.FromMilliseconds(items.Sum(x => x.ScreenOnTime.TotalMilliseconds));

            textView = GetTextView();
            textView.Text = "Screen On Time :";
            textView.Gravity = GravityFlags.End;
            textView.SetPadding(0, 0, DpToPx(3), 0);
            row.AddView(textView);

            textView = GetTextView();         
            textView.Gravity = GravityFlags.Start;
            textView.Text = $@"{TimeSpanToDaysHoursMinuteSeconds(screenOn)} ({screenOn.TotalMilliseconds / (from-to).TotalMilliseconds*100:0.0}%)";
            textView.SetTextColor(Android.Graphics.Color.Gray);
            row.AddView(textView);           


            row = new LinearLayout(this) { Orientation = Orientation.Horizontal };
            row.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Weight = 1 };
            layout.AddView(row);
            textView = GetTextView();

            // Added up over the remaining entries the same way as screen-on time, with the same
            // period as the denominator.
            TimeSpan deepSleep = TimeSpan.FromMilliseconds(items.Sum(x => x.DeepSleepTime.TotalMilliseconds));
            textView.Text = "Deep Sleep :";
            textView.Gravity = GravityFlags.End;
            textView.SetPadding(0, 0, DpToPx(3), 0);
            row.AddView(textView);

            textView = GetTextView();
            textView.Gravity = GravityFlags.Start;
            textView.Text = $@"{TimeSpanToDaysHoursMinuteSeconds(deepSleep)} ({deepSleep.TotalMilliseconds / (from - to).TotalMilliseconds * 100:0.0}%)";
            textView.SetTextColor(Android.Graphics.Color.Gray);
            row.AddView(textView);


            row = new LinearLayout(this) { Orientation = Orientation.Horizontal };
            row.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Weight = 1 };
            layout.AddView(row);

            // Awake time is added up and shown as a share of the same period.
            TimeSpan awake = TimeSpan.FromMilliseconds(items.Sum(x => x.AwakeTime.TotalMilliseconds));
            textView = GetTextView();
            textView.Text = "Awake :";
            textView.Gravity = GravityFlags.End;
            textView.SetPadding(0, 0, DpToPx(3), 0);
            row.AddView(textView);

            textView = GetTextView();
            textView.Gravity = GravityFlags.Start;
            textView.Text = $@"{TimeSpanToDaysHoursMinuteSeconds(awake)} ({awake.TotalMilliseconds / (from - to).TotalMilliseconds * 100:0.0}%)";
            textView.SetTextColor(Android.Graphics.Color.Gray);
            row.AddView(textView);

            row = new LinearLayout(this) { Orientation = Orientation.Horizontal };
            row.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Weight = 1 };
            layout.AddView(row);

            textView = GetTextView();
            textView.Text = "Drain :";
            textView.Gravity = GravityFlags.End;
            textView.SetPadding(0, 0, DpToPx(3), 0);
            row.AddView(textView);

            textView = GetTextView();
            textView.Gravity = GravityFlags.Start;
            // Oldest level minus newest, so a drop counts as positive. Example: 80 to 60 over 4 h
            // gives "20% (5.00 %/h)"; no rate is shown unless the level fell.
            int change = startLevel-items[0].BatteryLevel;                       
            string value = $@"{change}%";
            // The rate is percentage points per hour of the whole period, shown to two decimals.
            if (change > 0)
                value += $@" ({change/(from - to).TotalHours:0.00} %/h)";
            textView.Text = value;
            textView.SetTextColor(Android.Graphics.Color.Gray);
            row.AddView(textView);
        }
    }
}
