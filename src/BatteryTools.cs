/*
 * Battery calculations for the monitor and its estimates. FillItemsData fills derived per-interval
 * values on a time-ordered list of log items. FilterForStandBy and FilterForScreenOn pick the
 * items suited to each estimate, using thresholds read through delegates that AppSettings sets,
 * and GetAverageLevelDifferencePerHour averages the chosen rates after dropping outliers. Other
 * helpers read the charger state, detect the capacity once, and format current and temperature
 * readings according to the settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

using AndroidComponentName = Android.Content.ComponentName;
using Android.OS;
using Android.Util;
using MyBatteryMonitor.Model;
using Java.Lang.Reflect;
using Java.Security;

using JavaString = Java.Lang.String;

namespace MyBatteryMonitor
{
    public static class BatteryTools
    {
        private static int? _detectedBatteryCapacity;

        /// <summary>
        /// Both stay null until the AppSettings constructor assigns them; the filters invoke them
        /// once per item.
        /// </summary>
        public static Func<int> GetEstimationCalculationScreenTimeStandByThreshold { get; set; }
        public static Func<int> GetEstimationCalculationScreenTimeScreenOnThreshold { get; set; }

        public static List<BatteryLogItem> FilterForStandBy(List<BatteryLogItem> lst)
        {
            int deepSleepPercentRecordThreshold = 60;
            // Keeps discharging intervals with little screen time and mostly deep sleep; an item
            // whose LevelDifferencePerHour is null fails the < 0 test and is dropped.
            return lst.Where(x =>
                !x.IgnoreInEstimates &&
                x.HasScreenOnCalculation &&
                x.ScreenOnTime < TimeSpan.FromSeconds(GetEstimationCalculationScreenTimeStandByThreshold.Invoke()) &&
                x.LevelDifferencePerHour < 0 &&
                x.DeepSleepPercent > deepSleepPercentRecordThreshold).ToList();
        }

        public static double GetAverageLevelDifferencePerHour(List<BatteryLogItem> lst)
        {
            // Removes items from the list passed in. Every item needs a rate, which the filters
            // guarantee, and an empty list makes Average throw.
            double average = lst.Average(x => Math.Abs(x.LevelDifferencePerHour.Value));
            // The first pass drops spikes above three times the mean absolute rate: with a mean of
            // 2 per hour, an item at -7 is removed.
            for (int i = lst.Count - 1; i >= 0; i--)
            {
                if (Math.Abs(lst[i].LevelDifferencePerHour.Value) > average * 3)
                {
                    lst.RemoveAt(i);
                }
            }

            if (lst.Count > 10)
            {
                //normalize
                var temp = lst.OrderByDescending(x => x.LevelDifferencePerHour.Value).Take(lst.Count / 10).Reverse();
                var rangeMax = temp.First().LevelDifferencePerHour.Value;
                temp = lst.OrderBy(x => x.LevelDifferencePerHour.Value).Take(lst.Count / 10).Reverse();
                var rangeMin = temp.First().LevelDifferencePerHour.Value;
                for (int i = lst.Count - 1; i >= 0; i--)
                {
                    if (lst[i].LevelDifferencePerHour.Value < rangeMin || lst[i].LevelDifferencePerHour.Value > rangeMax)
                    {
                        lst.RemoveAt(i);
                    }
                }
            }
            return lst.Average(x => Math.Abs(x.LevelDifferencePerHour.Value));
        }

        public static void FillItemsData(List<BatteryLogItem> lst)
        {
            var totalLevel = 100;
            // Starts at 1 because each item is computed against the one before it, so the first
            // item keeps its values; a pair whose time does not increase gets no values.
            for (int i = 1; i < lst.Count; i++)
            {
                var current = lst[i];
                var prev = lst[i - 1];
                var diff = current.DateTime - prev.DateTime;
                var diffLevel = (current.BatteryLevel - prev.BatteryLevel);
                if (diff.TotalHours > 0)
                {
                    if (current.BatteryLevel >= 0)
                    {
                        // Signed change per hour: a drop from 80 to 75 over 2.5 hours gives -2.
                        current.LevelDifferencePerHour = diffLevel / diff.TotalHours;
                    }
                    if ((current.SystemElapsedRealtime > prev.SystemElapsedRealtime))
                    {
                        if (current.SystemUptimeMillis > 0 && prev.SystemUptimeMillis > 0)
                        {
                            double totalMilliseconds = Convert.ToDouble(current.SystemElapsedRealtime - prev.SystemElapsedRealtime);
                            double systemUpTimeMillis = Convert.ToDouble((current.SystemUptimeMillis - prev.SystemUptimeMillis));

                            // Time on the realtime counter that the uptime counter doesn't match
                            // counts as deep sleep: deltas of 3,600,000 ms and 900,000 ms give
                            // 2,700,000 ms, or 75.0 %. A negative result is clamped to zero.
                            double deepSleepMillis = totalMilliseconds - systemUpTimeMillis;
                            if (deepSleepMillis < 0)
                            {
                                deepSleepMillis = 0;
                            }
                            current.DeepSleepTime = TimeSpan.FromMilliseconds(deepSleepMillis);
                            current.DeepSleepPercent = Math.Round(Convert.ToDecimal(deepSleepMillis / totalMilliseconds * 100), 1);

                            if (current.ScreenOnCounter != null &&
                                prev.ScreenOnCounter != null &&
                                current.ScreenOnCounter >= prev.ScreenOnCounter)
                            {
                                var screenOnCounterDiff = current.ScreenOnCounter.Value - prev.ScreenOnCounter.Value;

                                current.ScreenOnTime = TimeSpan.FromMilliseconds(screenOnCounterDiff);
                                current.HasScreenOnCalculation = true;

                                if (totalMilliseconds >= deepSleepMillis + screenOnCounterDiff)
                                {
                                    // Awake time is what remains after deep sleep and screen-on
                                    // time: 600,000 ms of screen time with the numbers above gives
                                    // about 8.33 % and 300,000 ms awake.
                                    current.AwakePercent = (100 - Convert.ToDecimal((deepSleepMillis + screenOnCounterDiff) / totalMilliseconds * 100));
                                    current.AwakeTime = TimeSpan.FromMilliseconds(totalMilliseconds) - current.ScreenOnTime - TimeSpan.FromMilliseconds(deepSleepMillis);
                                }
                                else if (deepSleepMillis <= 100)
                                {
                                    current.AwakePercent = totalLevel;
                                }
                                else
                                {
                                    current.AwakePercent = 0M;
                                }
                            }
                        }
                        else
                        {
                            // Without uptime readings on both items, only the deep-sleep
                            // percentage is set, and it is set to zero.
                            current.DeepSleepPercent = 0M;
                        }
                    }
                }
            }
        }

        public static List<BatteryLogItem> FilterForScreenOn(List<BatteryLogItem> lst)
        {
            int awakePercentRecordThreshold = 30;
            // Keeps discharging intervals that have at least the screen-on threshold of screen
            // time and a deep-sleep percentage below 30.
            return lst.Where(x =>
                !x.IgnoreInEstimates &&
                x.HasScreenOnCalculation &&
                x.ScreenOnTime >= TimeSpan.FromSeconds(GetEstimationCalculationScreenTimeScreenOnThreshold.Invoke()) &&
                x.LevelDifferencePerHour < 0 &&
                x.DeepSleepPercent < awakePercentRecordThreshold).ToList();
        }

        public static bool IsConnected
        {
            get
            {
                // Registering a null receiver returns the current sticky battery-changed intent
                // without subscribing to later broadcasts.
                var battery = Application.Context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));

                var plugged = battery.GetIntExtra(BatteryManager.ExtraPlugged, -1);

                // Only AC and USB count; any other value, including -1 when the extra is missing,
                // gives false.
                return plugged == (int)BatteryPlugged.Ac || plugged == (int)BatteryPlugged.Usb;
            }
        }

        public static int GetBatteryCapacity()
        {
            // The first result is cached, including the 0 stored on failure, so later calls return
            // it without trying again.
            if (_detectedBatteryCapacity.HasValue)
            {
                return _detectedBatteryCapacity.Value;
            }
            try
            {
                // Reads the capacity through reflection on the platform's internal PowerProfile
                // class and rounds the value of getAveragePower("battery.capacity") to an integer.
                var powerProfileClass = Java.Lang.Class.ForName("com.android.internal.os.PowerProfile");
                var instance = powerProfileClass.GetConstructor(Java.Lang.Class.FromType(typeof(Context))).NewInstance(Application.Context);
                _detectedBatteryCapacity = Convert.ToInt32(Math.Round(
                    (double)powerProfileClass.GetMethod("getAveragePower", Java.Lang.Class.FromType(typeof(JavaString))).Invoke(instance, (Java.Lang.Object)"battery.capacity")));
            }
            catch (Exception)
            {
                _detectedBatteryCapacity = 0;
            }

            return _detectedBatteryCapacity.Value;
        }

        public static string FormatBatteryTemperature(int temperature, bool showSign = true)
        {
            // The input is in tenths of a degree: 325 gives 32.5 °C, or 90.5 °F on the Fahrenheit
            // scale; showSign false leaves the unit off.
            double t = temperature / 10.0;
            string unit = " °C";
            if (AppSettings.Instance.BatteryTemperatureScale == BatteryTemperatureScale.Fahrenheit)
            {
                t = (t * 1.8) + 32;
                unit = " °F";
            }

            string temp = t.ToString("0.0");
            if (showSign)
            {
                temp += unit;
            }
            return temp;
        }

        public static string GetBatteryFlowInPercentPerHour(int current, string format = null)
        {
            if (AppSettings.Instance.BatteryCapacity > 0)
            {
                // %/hour
                string pattern = "{0} %h";
                // Equal to current * 100 / capacity: 500 with a capacity of 3000 gives "16.67 %h".
                // Without a known capacity the result is empty.
                double perc = current / 0.01 / AppSettings.Instance.BatteryCapacity;
                return string.Format(pattern, perc.ToString(format == null ? "0.00" : format));
            }
            return string.Empty;
        }

        public static int GetBatteryCurrent(int rawCurrent)
        {
            // The reading is negated first and negated back for Reverse, so Default flips the sign
            // and Reverse keeps it.
            rawCurrent = -rawCurrent;
            var batteryPolarity = AppSettings.Instance.BatteryCurrentPolarity;
            var batteryScale = AppSettings.Instance.BatteryCurrentScale;
            if (batteryPolarity == BatteryCurrentPolarity.Reverse)
            {
                rawCurrent = -rawCurrent;
            }
            switch (batteryScale)
            {
                case BatteryCurrentScale.DivideByHundred:
                    // Integer division truncates toward zero: 1234 / 10 gives 123.
                    rawCurrent = rawCurrent / 100;
                    break;
                case BatteryCurrentScale.DivideByTen:
                    rawCurrent = rawCurrent / 10;
                    break;
                case BatteryCurrentScale.DivideBythousand:
                    rawCurrent = rawCurrent / 1000;
                    break;
                case BatteryCurrentScale.MultiplyByHundred:
                    rawCurrent = rawCurrent * 100;
                    break;
                case BatteryCurrentScale.MultiplyByTen:
                    rawCurrent = rawCurrent * 10;
                    break;
                case BatteryCurrentScale.MultiplyBythousand:
                    rawCurrent = rawCurrent * 1000;
                    break;
                default:
                    //Compensate for Sony weirdness
                    if (rawCurrent < -1000000000) //abs(1000000000)
                        rawCurrent = -1000000; //abs(1000000)
                    // Magnitudes of 5500 or more are divided by 1000: a raw 450000 becomes -450000
                    // and then -450, and the clamp above ends at -1000.
                    if (Math.Abs(rawCurrent) >= 5500)
                        rawCurrent = rawCurrent / 1000;
                    break;
            }

            return rawCurrent;
        }
    }
}
