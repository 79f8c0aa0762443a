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
    /// <summary>
    /// Binds the recent battery log rows to the main list; a LiveBatteryLogItem row shows elapsed
    /// time in yellow instead of a date, flow, level and temperature.
    /// </summary>
    public class MainListViewAdapter : BaseAdapter
    {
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

        /// <summary>
        /// Returns null for every position, so callers must read rows from the list passed in, not
        /// through GetItem.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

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
                convertView = vi.Inflate(Resource.Layout.mainListViewRow, null);
            }
            BatteryLogItem batteryLogItem = _list[position];
            TextView text1 = convertView.FindViewById<TextView>(Resource.Id.clmDateTime);
            TextView text2 = convertView.FindViewById<TextView>(Resource.Id.clmPercentHour);
            TextView text3 = convertView.FindViewById<TextView>(Resource.Id.clmLevel);
            TextView text4 = convertView.FindViewById<TextView>(Resource.Id.clmTemperature);
            TextView text5 = convertView.FindViewById<TextView>(Resource.Id.clmSleepPercent);
            TextView text6 = convertView.FindViewById<TextView>(Resource.Id.clmAwakePercent);
            TextView text7 = convertView.FindViewById<TextView>(Resource.Id.clmScreenOnTime);

            // The live row clears the flow, level and temperature fields because a recycled view
            // may still hold another row's values.
            if (batteryLogItem is LiveBatteryLogItem)
            {
                LiveBatteryLogItem liveBatteryLogItem = (LiveBatteryLogItem)batteryLogItem;
                text1.Text = ActivityBase.TimeSpanToHoursMinuteSeconds(liveBatteryLogItem.Time);
                text1.SetTextColor(Android.Graphics.Color.Yellow);
                text2.Text = string.Empty;
                text3.Text = string.Empty;
                text4.Text = string.Empty;
            }
            else
            {
                if(batteryLogItem.IgnoreInEstimates)
                {
                    Android.Graphics.Color grayColor = Android.Graphics.Color.DarkGray;
                    text1.SetTextColor(grayColor);
                    text2.SetTextColor(grayColor);
                    text3.SetTextColor(grayColor);
                    text4.SetTextColor(grayColor);
                    text5.SetTextColor(grayColor);
                    text6.SetTextColor(grayColor);
                    text7.SetTextColor(grayColor);
                }
                else
                {
                    text1.SetTextColor(Android.Graphics.Color.White);
                    text2.SetTextColor(Android.Graphics.Color.White);
                    text3.SetTextColor(Android.Graphics.Color.White);
                    text4.SetTextColor(Android.Graphics.Color.White);
                    text5.SetTextColor(Android.Graphics.Color.White);
                    text6.SetTextColor(Android.Graphics.Color.White);
                    text7.SetTextColor(Android.Graphics.Color.White);
                }
                text1.Text = batteryLogItem.DateTime.ToString("MM-dd HH:mm:ss");
                string percentFlow = null;

                if (batteryLogItem.LevelDifferencePerHour != null)
                {
                    // Rates of 9999 %/h or more are left blank rather than shown, and null rates
                    // also leave the field empty.
                    if(Math.Abs(batteryLogItem.LevelDifferencePerHour.Value) < 9999)
                    {
                        // Above 99 the rate is rounded to a whole number to fit the column, so
                        // 123.456 shows as "123" and 12.345 shows as "12.35".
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

                text2.Text = percentFlow;
                text3.Text = batteryLogItem.BatteryLevel.ToString();
                text4.Text = BatteryTools.FormatBatteryTemperature(batteryLogItem.BatteryTemperature, false);
            }
            // The deep sleep and awake fields run for every row type, so they are filled for the
            // live row as well.
            text5.Text = batteryLogItem.DeepSleepPercent != null ? batteryLogItem.DeepSleepPercent.Value.ToString("0.#") + "%" : string.Empty; 
            text7.Text = ActivityBase.TimeSpanToMinuteSeconds(batteryLogItem.ScreenOnTime);
            text6.Text = batteryLogItem.AwakePercent != null ? batteryLogItem.AwakePercent.Value.ToString("0.#") + "%" : string.Empty; ;
            return convertView;
        }
    }
}
