/*
 * Builds a settings screen in code, grouping checkbox, list and numeric preferences into titled
 * categories whose keys name the shared-preference values Android stores. Once the tree is
 * attached, InitSummary walks it recursively and UpdateSummary replaces each preference's starting
 * summary with its stored value or label. While the activity is resumed it listens for
 * shared-preference changes, refreshing the changed preference's summary and resetting the
 * notification when either notification key changes. List choices come from enum types by
 * reflection: member names are the stored values and Description attributes are the shown labels.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Views;
using Android.OS;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Support.V4.App;
using System.Reflection;

namespace MyBatteryMonitor
{
    [Activity(Label = "Settings")]
    public class SettingsActivity : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        private const int DefaultSettingsMenu = 1000;

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            return base.OnMenuItemSelected(featureId, item);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The root screen is built detached and only becomes the activity's screen at the end
            // of OnCreate, after every category and preference has been added to it.
            var root = PreferenceManager.CreatePreferenceScreen(this);

            var pc = new PreferenceCategory(this);
            pc.Title = "History";
            // Each category is added to the root before its own preferences are added to it, and
            // that order is kept for every category below.
            root.AddPreference(pc);

            var cbp = new CheckBoxPreference(this);
            cbp.Title = "Show Full History";
            cbp.Summary = "Shows All Reported Events";
            cbp.Checked = false;
            // Keys are the names values are stored under and the strings UpdateSummary and
            // OnSharedPreferenceChanged match on; renaming one leaves its stored value under the
            // old name.
            cbp.Key = "ViewFullHistoryKey";
            pc.AddPreference(cbp);

            var ip = new NumberTextPreference(this);
            ip.Title = "Days To Keep In History";
            ip.Key = "DefaultDaysInHistoryKey";
            // The AppSettings default shown here stays until InitSummary finds stored text; zero
            // or unparsable text switches the summary to DefaultSummaryText instead.
            ip.Summary = AppSettings.DefaultDaysInHistory.ToString();
            pc.AddPreference(ip);

            pc = new PreferenceCategory(this);
            pc.Title = "Main View";
            root.AddPreference(pc);

            var ip2 = new NumberTextPreference(this);
            ip2.Title = "Maximum Records in Main View";
            ip2.Key = "MaxRecordsInViewKey";
            ip2.Summary = AppSettings.DefaultMaxRecordsInView.ToString();
            pc.AddPreference(ip2);

            var cbp3 = new CheckBoxPreference(this);
            cbp3.Title = "Battery Current Panel";
            cbp3.Summary = "Shows battery current data";
            cbp3.Checked = true;
            cbp3.Key = "BatteryCurrentPanelKey";
            pc.AddPreference(cbp3);

            var cbp4 = new CheckBoxPreference(this);
            cbp4.Title = "Battery Estimation Panel";
            cbp4.Summary = "Shows Battery left esitimation by log data";
            cbp4.Checked = true;
            cbp4.Key = "BatteryEstimatePanelKey";
            pc.AddPreference(cbp4);

            var bs = new ListPreference(this);
            bs.Title = "Battery Temperature Scale";
            // Starts as the enum member name; once a value is stored, UpdateSummary replaces it
            // with that member's Description label.
            bs.Summary = BatteryTemperatureScale.Celsius.ToString();
            bs.Key = "BatteryTemperatureScaleKey";
            FillListPref(bs, typeof(BatteryTemperatureScale));
            pc.AddPreference(bs);

            pc = new PreferenceCategory(this);
            pc.Title = "Battery Current Panel";
            root.AddPreference(pc);

            var i = new NumberTextPreference(this);
            i.Title = "Auto Update Interval (Miliseconds)";
            i.Key = "BatteryCurrentAutoUpdateIntervalKey";
            i.Summary = AppSettings.DefaultBatteryCurrentAutoUpdateInterval.ToString();
            pc.AddPreference(i);

            var bc = new NumberTextPreference(this);
            bc.Title = "Override Battery Capacity (mAh)";
            bc.Key = "BatteryCapacityKey";
            // A detected capacity of zero or less counts as not detected. The same text becomes
            // DefaultSummaryText, so with a detected 3000, entering 0 or non-numeric text shows
            // "Detected capacity is 3000" again.
            var capacitySummary = (BatteryTools.GetBatteryCapacity() <= 0) ? "No Auto Detection" : "Detected capacity is " + BatteryTools.GetBatteryCapacity().ToString();
            bc.Summary = capacitySummary;
            bc.DefaultSummaryText = capacitySummary;
            pc.AddPreference(bc);

            var bp = new ListPreference(this);
            bp.Title = "Flow Polarity";
            bp.Summary = BatteryCurrentPolarity.Default.ToString();
            bp.Key = "BatteryPolarityKey";
            FillListPref(bp, typeof(BatteryCurrentPolarity));
            pc.AddPreference(bp);

            // Reassigning bs does not affect the temperature-scale preference, which is already in
            // its category.
            bs = new ListPreference(this);
            bs.Title = "Flow Scale";
            bs.Summary = BatteryCurrentScale.Default.ToString();
            bs.Key = "BatteryScaleKey";
            FillListPref(bs, typeof(BatteryCurrentScale));
            pc.AddPreference(bs);

            pc = new PreferenceCategory(this);
            pc.Title = "Estimation Panel Settings";
            root.AddPreference(pc);

            var i2 = new NumberTextPreference(this);
            i2.Title = "Max Screen On (Seconds) For \"Standby\"";
            i2.Key = "EstimationCalculationScreenTimeStandByThresholdKey";
            i2.Summary = AppSettings.DefaultEstimationCalculationScreenTimeStandByThreshold.ToString();
            pc.AddPreference(i2);

            var i3 = new NumberTextPreference(this);
            i3.Title = "Min Screen On (Seconds) For \"Screen On\"";
            i3.Key = "EstimationCalculationScreenTimeScreenOnThresholdKey";
            i3.Summary = AppSettings.DefaultEstimationCalculationScreenTimeScreenOnThreshold.ToString();
            pc.AddPreference(i3);

            pc = new PreferenceCategory(this);
            pc.Title = "Notification Settings";
            root.AddPreference(pc);

            var cbp4a = new CheckBoxPreference(this);
            cbp4a.Title = "Show Notification Icon";
            cbp4a.Summary = "Shows Battery current on status bar";
            cbp4a.Checked = false;
            cbp4a.Key = "ShowNotificationKey";
            pc.AddPreference(cbp4a);

            var bp2 = new ListPreference(this);
            bp2.Title = "Update Interval";
            // GetDescription makes the starting summary the label rather than the member name.
            bp2.Summary = GetDescription(NotificationIconUpdateInterval.ThreeSeconds);
            bp2.Key = "NotificationUpdateIntervalKey";
            FillListPref(bp2, typeof(NotificationIconUpdateInterval));
            pc.AddPreference(bp2);

            pc = new PreferenceCategory(this);
            pc.Title = "Widget Settings";
            root.AddPreference(pc);

            var ip2a = new NumberTextPreference(this);
            ip2a.Title = "Current Flow %/h Font Size";
            ip2a.Key = "WidgetCurrentFlowHourPercentFontSizeKey";
            ip2a.Summary = AppSettings.DefaultWidgetCurrentFlowHourPercentFontSize.ToString();
            pc.AddPreference(ip2a);

            var ip3a = new NumberTextPreference(this);
            ip3a.Title = "Current Flow Font Size";
            ip3a.Key = "WidgetCurrentFlowFontSizeKey";
            ip3a.Summary = AppSettings.DefaultWidgetCurrentFlowFontSize.ToString();
            pc.AddPreference(ip3a);

            var ip4a = new NumberTextPreference(this);
            ip4a.Title = "Battery Temperature Font Size";
            ip4a.Key = "WidgetBatteryTempFontSizeKey";
            ip4a.Summary = AppSettings.DefaultWidgetBatteryTempFontSize.ToString();
            pc.AddPreference(ip4a);

            // The screen is assigned before InitSummary because UpdateSummary finds preferences
            // through FindPreference, which looks them up in this screen; run the other way, the
            // lookups return nothing and the starting summaries stay.
            PreferenceScreen = root;
            InitSummary(root);
        }

        /// <summary>
        /// Stores each enum member's name as an entry value and its Description text as the label
        /// at the same index, in the order Enum.GetValues returns members. Every member needs a
        /// DescriptionAttribute, since attributes[0] is read without a length check.
        /// </summary>
        private void FillListPref(ListPreference lp, Type e)
        {
            // A lazy query, enumerated once by the loop and again by ToArray below.
            var memberNames = Enum.GetValues(e).OfType<Object>().Select(x => x.ToString());
            var descriptions = new List<string>();
            foreach (var t in memberNames)
            {
                MemberInfo[] memInfo = e.GetMember(t);
                object[] attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                string description = ((DescriptionAttribute)attributes[0]).Description;
                descriptions.Add(description);
            }
            lp.SetEntryValues(memberNames.ToArray());
            lp.SetEntries(descriptions.ToArray());
        }

        /// <summary>
        /// Returns the member's Description text, or its plain name when it has none; public and
        /// static, so callable without an activity.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            else
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Screens and categories are groups and are only descended into; just leaf preferences
        /// reach UpdateSummary, so keyless categories are never looked up.
        /// </summary>
        private void InitSummary(Preference p)
        {
            if (p is PreferenceGroup)
            {
                var pGrp = (PreferenceGroup)p;
                for (int i = 0; i < pGrp.PreferenceCount; i++)
                {
                    InitSummary(pGrp.GetPreference(i));
                }
            }
            else
            {
                UpdateSummary(p.Key);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Registration is paired with removal in OnPause, so changes are only handled while
            // the activity is in the foreground.
            PreferenceScreen.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            PreferenceScreen.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
        }

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            UpdateSummary(key);
            // The summary is refreshed first, then either notification setting rebuilds the
            // notification.
            if (key == "ShowNotificationKey" || key == "NotificationUpdateIntervalKey") NotificationHandler.ResetNotification();
        }
        
        private void UpdateSummary(string key)
        {
            // An unknown key gives null, which matches no branch and changes nothing.
            var p = FindPreference(key);
            if (p is ListPreference)
            {
                var lp = (ListPreference)p;
                // Entry is null when the stored value matches no entry, and the starting summary
                // is then kept.
                if (lp.Entry != null)
                {
                    p.Summary = lp.Entry;
                }
            }
            else if (p is NumberTextPreference)
            {
                var itp = (NumberTextPreference)p;
                if (itp.Text != null)
                {
                    int val;
                    // Example: "42" shows 42; "0" or "abc" shows DefaultSummaryText; null text
                    // leaves the summary unchanged.
                    if (int.TryParse(itp.Text, out val))
                    {
                        if (val != 0) p.Summary = itp.Text;
                        else p.Summary = itp.DefaultSummaryText;
                    }
                    else p.Summary = itp.DefaultSummaryText;
                }
            }
            else if (p is EditTextPreference)
            {
                var etp = (EditTextPreference)p;
                if (etp.Text != null)
                {
                    p.Summary = etp.Text;
                }
            }
            else if (p is MultiSelectListPreference)
            {
                var mtp = (EditTextPreference)p;
                p.Summary = mtp.Text;
            }
        }
    }
}
