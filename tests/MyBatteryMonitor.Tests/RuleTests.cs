/*
 * Calls the app's calculation, settings and formatting code directly on the freshly installed app
 * that PhoneTests gives each test, using screen commands only where a test needs them. Item builds
 * a row as the service would log it, with raw clock readings, for FillItemsData to fill in.
 * Interval builds a row whose rates and times are already filled, for the estimate filters and the
 * average. SetPreference writes a setting as a string into the app's default shared preferences,
 * where AppSettings reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Preferences;
using Android.Widget;
using MyBatteryMonitor.Model;
using Xunit;

namespace MyBatteryMonitor.Tests
{
    /// <summary>
    /// The rules the jobs rest on, called directly on an installed app.
    /// </summary>
    public class RuleTests : PhoneTests
    {
        static void SetPreference(string key, string value)
        {
            PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit().PutString(key, value).Commit();
        }

        static BatteryLogItem Item(int minutes, int level, long elapsed, long uptime, long? screenOn)
        {
            return new BatteryLogItem
            {
                DateTime = new DateTime(2026, 12, 1).AddMinutes(minutes),
                BatteryLevel = level,
                SystemElapsedRealtime = elapsed,
                SystemUptimeMillis = uptime,
                ScreenOnCounter = screenOn,
            };
        }

        static BatteryLogItem Interval(double levelPerHour, int screenOnSeconds, decimal deepSleepPercent, bool ignored = false)
        {
            return new BatteryLogItem
            {
                LevelDifferencePerHour = levelPerHour,
                HasScreenOnCalculation = true,
                ScreenOnTime = TimeSpan.FromSeconds(screenOnSeconds),
                DeepSleepPercent = deepSleepPercent,
                IgnoreInEstimates = ignored,
            };
        }

        [Fact]
        public void FillItemsDataSplitsEachIntervalIntoDeepSleepScreenOnAndAwake()
        {
            var items = new List<BatteryLogItem>
            {
                Item(0, 80, 1000000, 500000, 0),
                // An hour later: 45 minutes of deep sleep, 10 minutes with the screen on.
                Item(60, 78, 4600000, 1400000, 600000),
                // A counter that went backwards gets no screen-on calculation.
                Item(120, 77, 8200000, 2300000, 100),
                // After a reboot the elapsed time restarts: nothing but the level rate.
                Item(180, 76, 5000, 4000, 200),
                // An hour of active use: 10 minutes of deep sleep, 30 with the screen on, 20 awake.
                Item(240, 75, 3605000, 3004000, 1800200),
            };

            BatteryTools.FillItemsData(items);

            Assert.Null(items[0].LevelDifferencePerHour);
            // From row 0 to row 1 the level falls from 80 to 78 in an hour of clock time, so the
            // rate is -2 per hour. Row 0 has nothing before it and gets no rate.
            Assert.Equal(-2, items[1].LevelDifferencePerHour);
            // Elapsed time grows by 3,600,000 and uptime by 900,000. The 2,700,000 spent asleep is
            // 75% of the interval.
            Assert.Equal(75m, items[1].DeepSleepPercent);
            // The screen-on counter grows by 600,000, which is ten minutes.
            Assert.Equal(TimeSpan.FromMinutes(10), items[1].ScreenOnTime);
            Assert.True(items[1].HasScreenOnCalculation);
            // Awake time is uptime minus screen-on time: 900,000 - 600,000 = 300,000, which is
            // five minutes or 8.33% of the hour.
            Assert.Equal(8.33m, Math.Round(items[1].AwakePercent.Value, 2));
            Assert.Equal(TimeSpan.FromMinutes(5), items[1].AwakeTime);
            // The counter reading of 100 is below the previous 600,000.
            Assert.False(items[2].HasScreenOnCalculation);
            Assert.Null(items[2].AwakePercent);
            // The elapsed reading of 5000 is below the previous 8,200,000, so only the level rate
            // from clock time is given: 77 to 76 in an hour.
            Assert.Equal(-1, items[3].LevelDifferencePerHour);
            Assert.Null(items[3].DeepSleepPercent);
            Assert.False(items[3].HasScreenOnCalculation);
            // Elapsed time grows by 3,600,000 and uptime by 3,000,000, leaving 600,000 asleep. The
            // counter grows by 1,800,000, so 3,000,000 - 1,800,000 = 1,200,000 is awake time, 20
            // minutes or 33.33%.
            Assert.Equal(33.33m, Math.Round(items[4].AwakePercent.Value, 2));
            Assert.Equal(TimeSpan.FromMinutes(20), items[4].AwakeTime);
        }

        [Fact]
        public void EstimateFiltersKeepOnlyStandByOrScreenOnDrain()
        {
            SetPreference(AppSettings.EstimationCalculationScreenTimeStandByThresholdKey, "25");
            var standBy = Interval(-1, 24, 61);
            var screenOn = Interval(-10, 60, 29);
            var items = new List<BatteryLogItem>
            {
                standBy,
                screenOn,
                Interval(-1, 25, 90),
                Interval(-1, 10, 60),
                Interval(-1, 10, 90, ignored: true),
                Interval(2, 10, 90),
                Interval(-10, 59, 10),
                Interval(-10, 100, 30),
            };

            // Rows sit either side of each edge. For stand-by: 24 and 25 seconds on screen with
            // the threshold at 25, and 61 and 60 percent deep sleep. For screen-on: 60 and 59
            // seconds, and 29 and 30 percent. An ignored row and a rising level drop out of
            // stand-by.
            Assert.Equal(new[] { standBy }, BatteryTools.FilterForStandBy(items));
            Assert.Equal(new[] { screenOn }, BatteryTools.FilterForScreenOn(items));
        }

        [Fact]
        public void AverageDrainDropsOutliers()
        {
            var fewItems = new[] { -1.0, -1, -1, -1, -20 }.Select(x => Interval(x, 0, 0)).ToList();
            // Four rows of -1 and one of -20 give 1. The -20 row is removed from the list passed
            // in, and the mean drain is reported as a positive number.
            Assert.Equal(1, BatteryTools.GetAverageLevelDifferencePerHour(fewItems));
            Assert.Equal(4, fewItems.Count);

            // With more than ten, values beyond the bounds taken a tenth in from each end go too.
            var manyItems = new[] { -0.5, -0.6, -1.4, -1.5 }.Concat(Enumerable.Repeat(-1.0, 16)).Select(x => Interval(x, 0, 0)).ToList();
            // 18 rows remain after -1.5 and -0.5 go, and (-1.4 - 0.6 - 16) / 18 = -1, reported as
            // 1.
            Assert.Equal(1, BatteryTools.GetAverageLevelDifferencePerHour(manyItems), 10);
            Assert.Equal(18, manyItems.Count);

            // An empty list has nothing to average and throws.
            Assert.Throws<InvalidOperationException>(() => BatteryTools.GetAverageLevelDifferencePerHour(new List<BatteryLogItem>()));
        }

        [Fact]
        public void AutomaticCurrentScaleTakesLargeReadingsAsMicroamps()
        {
            // Readings under 5500 in size are taken as milliamps and the rest as microamps, and
            // the sign is flipped: -5499 becomes 5499, while -5500 becomes 5.
            Assert.Equal(5499, BatteryTools.GetBatteryCurrent(-5499));
            Assert.Equal(5, BatteryTools.GetBatteryCurrent(-5500));
            Assert.Equal(-1000, BatteryTools.GetBatteryCurrent(2000000000));
        }

        [Fact]
        public void TemperatureInFahrenheit()
        {
            SetPreference(AppSettings.BatteryTemperatureScaleKey, BatteryTemperatureScale.Fahrenheit.ToString());

            // 305 is 30.5 °C, and 30.5 × 9 / 5 + 32 = 86.9 °F. Passing false leaves off the unit.
            Assert.Equal("86.9 °F", BatteryTools.FormatBatteryTemperature(305));
            Assert.Equal("86.9", BatteryTools.FormatBatteryTemperature(305, false));
        }

        [Fact]
        public void UnparsableSettingsFallBackToTheirDefaults()
        {
            foreach (var key in new[] { AppSettings.DaysInHistoryKey, AppSettings.MaxRecordsInViewKey, AppSettings.BatteryCurrentAutoUpdateIntervalKey,
                AppSettings.WidgetCurrentFlowHourPercentFontSizeKey, AppSettings.WidgetCurrentFlowFontSizeKey, AppSettings.WidgetBatteryTempFontSizeKey,
                AppSettings.EstimationCalculationScreenTimeStandByThresholdKey, AppSettings.EstimationCalculationScreenTimeScreenOnThresholdKey })
            {
                // Empty strings do not parse as numbers, and the negative capacity is not kept
                // either, so each property gives its default.
                SetPreference(key, "");
            }
            SetPreference(AppSettings.BatteryCapacityKey, "-5");

            var settings = AppSettings.Instance;
            Assert.Equal(AppSettings.DefaultDaysInHistory, settings.DaysInHistory);
            Assert.Equal(AppSettings.DefaultMaxRecordsInView, settings.MaxRecordsInView);
            Assert.Equal(AppSettings.DefaultBatteryCurrentAutoUpdateInterval, settings.BatteryCurrentPanelAutoUpdateInterval);
            Assert.Equal(AppSettings.DefaultWidgetCurrentFlowHourPercentFontSize, settings.WidgetCurrentFlowHourPercentFontSize);
            Assert.Equal(AppSettings.DefaultWidgetCurrentFlowFontSize, settings.WidgetCurrentFlowFontSize);
            Assert.Equal(AppSettings.DefaultWidgetBatteryTempFontSize, settings.WidgetBatteryTempFontSize);
            Assert.Equal(AppSettings.DefaultEstimationCalculationScreenTimeStandByThreshold, settings.EstimationCalculationScreenTimeStandByThreshold);
            Assert.Equal(AppSettings.DefaultEstimationCalculationScreenTimeScreenOnThreshold, settings.EstimationCalculationScreenTimeScreenOnThreshold);
            Assert.Equal(AppSettings.DefaultBatteryCapacity, settings.BatteryCapacity);
        }

        [Fact]
        public void TimeFormats()
        {
            // One day, 2 hours, 5 minutes and 10 seconds: 1440 + 120 + 5 = 1565 whole minutes.
            var span = new TimeSpan(1, 2, 5, 10);

            Assert.Equal("1565m10s", ActivityBase.TimeSpanToMinuteSeconds(span));
            // The hours form drops the day rather than folding it into the hours.
            Assert.Equal("2h5m10s", ActivityBase.TimeSpanToHoursMinuteSeconds(span));
            Assert.Equal("1d2h5m10s", ActivityBase.TimeSpanToDaysHoursMinuteSeconds(span));
            // Zero prints nothing in the hours form but "0s" in the days form.
            Assert.Equal("", ActivityBase.TimeSpanToHoursMinuteSeconds(TimeSpan.Zero));
            Assert.Equal("0s", ActivityBase.TimeSpanToDaysHoursMinuteSeconds(TimeSpan.Zero));
        }

        [Fact]
        public void CleanupDeletesRowsOlderThanDaysInHistory()
        {
            // Rows from 40 days ago, 10 days ago and now.
            MonitorService.InsertBatteryLogItem(90, 300, DateTime.Now.AddDays(-40));
            MonitorService.InsertBatteryLogItem(80, 300, DateTime.Now.AddDays(-10));
            MonitorService.InsertBatteryLogItem(70, 300, DateTime.Now);

            // The main screen cleans up as it opens; the service it starts logs the phone's 100%.
            Run("launch");
            // The default history keeps the 10-day-old row and drops the 40-day-old one. The 100
            // row has the highest ID, so it comes last.
            Assert.Equal(new[] { 80, 70, 100 }, LoggedRows().Select(x => x.BatteryLevel));

            // The two backs leave the settings and main screens, so launch opens the main screen
            // again. It cleans up with a 5-day limit, which drops the 10-day-old row.
            Run("menu Settings", "set DefaultDaysInHistoryKey 5", "back", "back", "launch");
            Assert.Equal(new[] { 70, 100 }, LoggedRows().Select(x => x.BatteryLevel));
        }

        [Fact]
        public void RecycledRowViewTurnsWhiteAgainForARowInEstimates()
        {
            var ignored = new BatteryLogItem { DateTime = DateTime.Now, BatteryLevel = 80, IgnoreInEstimates = true };
            var used = new BatteryLogItem { DateTime = DateTime.Now, BatteryLevel = 79 };
            var adapter = new MainListViewAdapter(new Activity(), new List<BatteryLogItem> { ignored, used });

            // A null convertView makes the adapter build a new row view, greyed for the ignored
            // row.
            var view = adapter.GetView(0, null, null);
            // Counts the text columns in a row view so that each of them is checked.
            var colors = ((LinearLayout)view).ChildCount;
            Assert.All(Enumerable.Range(0, colors), i => Assert.Equal(Color.DarkGray.ToArgb(), ((TextView)((LinearLayout)view).GetChildAt(i)).CurrentTextColor));

            // Passing the same view back as convertView reuses it for the counted row, whose text
            // must turn white again instead of keeping the grey.
            view = adapter.GetView(1, view, null);
            Assert.All(Enumerable.Range(0, colors), i => Assert.Equal(Color.White.ToArgb(), ((TextView)((LinearLayout)view).GetChildAt(i)).CurrentTextColor));
        }
    }
}
