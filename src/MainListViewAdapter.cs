/*
 * Binds a list of battery log items to the rows of a list view. Count reads the list passed in at
 * construction, and GetView reuses a recycled row when one is given, then fills seven text columns
 * from the item at that position. Live items show their elapsed time in yellow and leave the
 * level-based columns blank. Stored items show a timestamp, the per-hour level change, the level
 * and the temperature, drawn in gray when marked to be ignored in estimates. Sleep, awake and
 * screen-on columns are filled for both kinds.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MyBatteryMonitor.Model;

namespace MyBatteryMonitor
{
    public class MainListViewAdapter : BaseAdapter
    {
        /// <summary>
        /// The activity supplies the inflater for new rows; the list is indexed directly by
        /// position, so every position passed in must be below its Count.
        /// </summary>
        Activity _activity;
        List<BatteryLogItem> _list;
        public MainListViewAdapter(Activity act, List<BatteryLogItem> list)
        {
            _list = list;
            _activity = act;
        }

        public override int Count
        {
            get
            {
                return _list.Count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// Ids are the positions themselves, so an id names a row only for the list's current
        /// order.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LayoutInflater vi = _activity.LayoutInflater;

            // Recycled views keep the text colors set for an earlier row, so a normal row resets all
            // seven fields to white.
            if (convertView == null)
            {
                // Inflated with no parent, so layout parameters on the row's root element are not
                // applied to the list.
                convertView = vi.Inflate(Resource.Layout.mainListViewRow, null);
            }
            BatteryLogItem batteryLogItem = _list[position];
            TextView dateTimeText = convertView.FindViewById<TextView>(Resource.Id.clmDateTime);
            TextView percentHourText = convertView.FindViewById<TextView>(Resource.Id.clmPercentHour);
            TextView levelText = convertView.FindViewById<TextView>(Resource.Id.clmLevel);
            TextView temperatureText = convertView.FindViewById<TextView>(Resource.Id.clmTemperature);
            TextView sleepPercentText = convertView.FindViewById<TextView>(Resource.Id.clmSleepPercent);
            TextView awakePercentText = convertView.FindViewById<TextView>(Resource.Id.clmAwakePercent);
            TextView screenOnTimeText = convertView.FindViewById<TextView>(Resource.Id.clmScreenOnTime);

            // A live item shows its Time span as hours, minutes and seconds in the date column,
            // and clears the flow, level and temperature columns. Only the date column's color is
            // set here.
            if (batteryLogItem is LiveBatteryLogItem)
            {
                LiveBatteryLogItem liveBatteryLogItem = (LiveBatteryLogItem)batteryLogItem;
                dateTimeText.Text = ActivityBase.TimeSpanToHoursMinuteSeconds(liveBatteryLogItem.Time);
                dateTimeText.SetTextColor(Android.Graphics.Color.Yellow);
                percentHourText.Text = string.Empty;
                levelText.Text = string.Empty;
                temperatureText.Text = string.Empty;
            }
            else
            {
                // An item flagged IgnoreInEstimates is drawn in dark gray in all seven columns, so
                // it is still listed but visibly set apart.
                if(batteryLogItem.IgnoreInEstimates)
                {
                    Android.Graphics.Color grayColor = Android.Graphics.Color.DarkGray;
                    dateTimeText.SetTextColor(grayColor);
                    percentHourText.SetTextColor(grayColor);
                    levelText.SetTextColor(grayColor);
                    temperatureText.SetTextColor(grayColor);
                    sleepPercentText.SetTextColor(grayColor);
                    awakePercentText.SetTextColor(grayColor);
                    screenOnTimeText.SetTextColor(grayColor);
                }
                else
                {
                    dateTimeText.SetTextColor(Android.Graphics.Color.White);
                    percentHourText.SetTextColor(Android.Graphics.Color.White);
                    levelText.SetTextColor(Android.Graphics.Color.White);
                    temperatureText.SetTextColor(Android.Graphics.Color.White);
                    sleepPercentText.SetTextColor(Android.Graphics.Color.White);
                    awakePercentText.SetTextColor(Android.Graphics.Color.White);
                    screenOnTimeText.SetTextColor(Android.Graphics.Color.White);
                }
                // Month, day and 24-hour time; the year is not shown.
                dateTimeText.Text = batteryLogItem.DateTime.ToString("MM-dd HH:mm:ss");
                string percentFlow = null;

                // The flow is shown only when known and its magnitude is below 9999; otherwise the
                // column gets null text and stays blank. Values above 99 in magnitude are rounded
                // to whole numbers and smaller ones keep two decimals, e.g. 150.4 shows as 150,
                // -3.456 as -3.46, and 12345 as nothing.
                if (batteryLogItem.LevelDifferencePerHour != null)
                {
                    if(Math.Abs(batteryLogItem.LevelDifferencePerHour.Value) < 9999)
                    {
                        if(Math.Abs(batteryLogItem.LevelDifferencePerHour.Value) > 99)
                        {
                            percentFlow = Math.Round(batteryLogItem.LevelDifferencePerHour.Value).ToString("0");
                        }
                        else
                        {
                            percentFlow = batteryLogItem.LevelDifferencePerHour.Value.ToString("0.00");
                        }
                    }
                }

                percentHourText.Text = percentFlow;
                levelText.Text = batteryLogItem.BatteryLevel.ToString();
                temperatureText.Text = BatteryTools.FormatBatteryTemperature(batteryLogItem.BatteryTemperature, false);
            }
            // Percentages keep at most one decimal and are blank when null, e.g. 42.36 shows as
            // 42.4% and 50.0 as 50%.
            sleepPercentText.Text = batteryLogItem.DeepSleepPercent != null ? batteryLogItem.DeepSleepPercent.Value.ToString("0.#") + "%" : string.Empty; 
            screenOnTimeText.Text = ActivityBase.TimeSpanToMinuteSeconds(batteryLogItem.ScreenOnTime);
            awakePercentText.Text = batteryLogItem.AwakePercent != null ? batteryLogItem.AwakePercent.Value.ToString("0.#") + "%" : string.Empty; ;
            return convertView;
        }
    }
}
