/*
 * Holds the app's user settings in a lazily created singleton that reads each value from the
 * default shared preferences on every access, so changes made elsewhere show up at once. Numeric
 * settings are stored as strings, parsed with int.TryParse and replaced by their default constants
 * when parsing fails; enum settings are stored as member names and parsed with Enum.Parse.
 * Creating the instance also detects the battery capacity through BatteryTools and gives
 * BatteryTools the two threshold delegates that its estimate filters call, so those filters depend
 * on Instance having been read first.
 */
using System;
using Android.Preferences;
using Android.App;

namespace MyBatteryMonitor
{
    public class AppSettings
    {
        public const string LogTag = "MyBatteryMonitorLog";

        /// <summary>
        /// Created once inside Instance under _lock and never replaced.
        /// </summary>
        private static AppSettings _instance;
        private static object _lock = new object();

        /// <summary>
        /// Fallbacks used when a key is unset or can't be parsed; the getters below pass them to
        /// GetString as strings.
        /// </summary>
        public const int DefaultDaysInHistory = 30;
        public const bool DefaultViewFullHistory = false;
        public const int DefaultMaxRecordsInView = 500;
        public const bool DefaultBatteryCurrentPanel = true;
        public const bool DefaultBatteryEstimatePanel = true;
        public const int UpdateIntervalWhileCharging = 1000;
        public const int DefaultBatteryCurrentAutoUpdateInterval = 3000;

        public const int DefaultWidgetCurrentFlowFontSize = 7;
        public const int DefaultWidgetCurrentFlowHourPercentFontSize = 7;
        public const int DefaultWidgetBatteryTempFontSize = 8;

        /// <summary>
        /// Keys under which each value lives in the default shared preferences; each getter reads
        /// its key directly.
        /// </summary>
        public const string ViewFullHistoryKey = "ViewFullHistoryKey";
        public const string MaxRecordsInViewKey = "MaxRecordsInViewKey";

        public const string BatteryCurrentPanelKey = "BatteryCurrentPanelKey";
        public const string BatteryEstimatePanelKey = "BatteryEstimatePanelKey";
        public const string ShowNotificationKey = "ShowNotificationKey";
        public const string BatteryCurrentAutoUpdateIntervalKey = "BatteryCurrentAutoUpdateIntervalKey";

        public const string DaysInHistoryKey = "DefaultDaysInHistoryKey";
        public const string BatteryCapacityKey = "BatteryCapacityKey";
        public const string BatteryPolarityKey = "BatteryPolarityKey";
        public const string BatteryScaleKey = "BatteryScaleKey";
        public const string BatteryTemperatureScaleKey = "BatteryTemperatureScaleKey";
        public const string NotificationUpdateIntervalKey = "NotificationUpdateIntervalKey";

        public const string WidgetCurrentFlowHourPercentFontSizeKey = "WidgetCurrentFlowHourPercentFontSizeKey";
        public const string WidgetCurrentFlowFontSizeKey = "WidgetCurrentFlowFontSizeKey";
        public const string WidgetBatteryTempFontSizeKey = "WidgetBatteryTempFontSizeKey";

        /// <summary>
        /// Thresholds in seconds: BatteryTools turns them into TimeSpan.FromSeconds when it filters
        /// estimate records.
        /// </summary>
        public const int DefaultEstimationCalculationScreenTimeStandByThreshold = 25;
        public const int DefaultEstimationCalculationScreenTimeScreenOnThreshold = 60;

        public const string EstimationCalculationScreenTimeStandByThresholdKey = "EstimationCalculationScreenTimeStandByThresholdKey";
        public const string EstimationCalculationScreenTimeScreenOnThresholdKey = "EstimationCalculationScreenTimeScreenOnThresholdKey";

        /// <summary>
        /// Defaults for enum settings are kept as member names because the preferences store these
        /// settings as strings that go through Enum.Parse.
        /// </summary>
        public readonly string DefaultBatteryPolarity = BatteryCurrentPolarity.Default.ToString();
        public readonly string DefaultBatteryScale = BatteryCurrentScale.Default.ToString();
        public readonly string DefaultBatteryTemperatureScale = BatteryTemperatureScale.Celsius.ToString();

        /// <summary>
        /// Starts at 0, and the constructor overwrites it with the detected capacity, which is
        /// itself 0 when detection fails.
        /// </summary>
        public static int DefaultBatteryCapacity = 0;

        protected AppSettings()
        {
            // The delegates look up Instance each time they run and read the preference again on
            // every call, so a changed threshold takes effect without rebuilding anything.
            DefaultBatteryCapacity = BatteryTools.GetBatteryCapacity();
            BatteryTools.GetEstimationCalculationScreenTimeScreenOnThreshold = () => {
                return AppSettings.Instance.EstimationCalculationScreenTimeScreenOnThreshold;
            };
            BatteryTools.GetEstimationCalculationScreenTimeStandByThreshold = () =>
            {
                return AppSettings.Instance.EstimationCalculationScreenTimeStandByThreshold;
            };
        }

        public bool ShowNotificationIcon
        {
            get
            {
                // Defaults to false when the key was never stored.
                return PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetBoolean(ShowNotificationKey, false);
            }
        }

        public int NotificationUpdateInterval
        {
            get
            {
                // The stored value is a member name of NotificationIconUpdateInterval, and the
                // result is that member's underlying integer; a name that matches no member makes
                // Enum.Parse throw.
                var setting = PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(NotificationUpdateIntervalKey, NotificationIconUpdateInterval.ThreeSeconds.ToString());
                var result = Enum.Parse(typeof(NotificationIconUpdateInterval), setting);
                return (int)result;
            }
        }

        public int EstimationCalculationScreenTimeStandByThreshold
        {
            get
            {
                int res;
                // The default is passed as a string, so an unset key parses to the same default;
                // only a stored string that isn't an integer reaches the fallback below.
                if (int.TryParse(PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(EstimationCalculationScreenTimeStandByThresholdKey, DefaultEstimationCalculationScreenTimeStandByThreshold.ToString()), out res))
                {
                    return res;
                }
                return DefaultEstimationCalculationScreenTimeStandByThreshold;
            }
        }

        public int EstimationCalculationScreenTimeScreenOnThreshold
        {
            get
            {
                int res;
                if (int.TryParse(PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(EstimationCalculationScreenTimeScreenOnThresholdKey, DefaultEstimationCalculationScreenTimeScreenOnThreshold.ToString()), out res))
                {
                    return res;
                }
                return DefaultEstimationCalculationScreenTimeScreenOnThreshold;
            }
        }

        /// <summary>
        /// The widget font-size settings use the same parse-or-default pattern, and the numbers are
        /// returned with no range check.
        /// </summary>
        public int WidgetBatteryTempFontSize
        {
            get
            {
                int res;
                if (int.TryParse(PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(WidgetBatteryTempFontSizeKey, DefaultWidgetBatteryTempFontSize.ToString()), out res))
                {
                    return res;
                }
                return DefaultWidgetBatteryTempFontSize;
            }
        }

        public int WidgetCurrentFlowHourPercentFontSize
        {
            get
            {
                int result;
                if (int.TryParse(PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(WidgetCurrentFlowHourPercentFontSizeKey, DefaultWidgetCurrentFlowHourPercentFontSize.ToString()), out result))
                {
                    return result;
                }
                return DefaultWidgetCurrentFlowHourPercentFontSize;
            }
        }

        public int WidgetCurrentFlowFontSize
        {
            get
            {
                int res;
                if (int.TryParse(PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(WidgetCurrentFlowFontSizeKey, DefaultWidgetCurrentFlowFontSize.ToString()), out res))
                {
                    return res;
                }
                return DefaultWidgetCurrentFlowFontSize;
            }
        }

        public bool ShowBatteryCurrentPanel
        {
            get
            {
                // Panel visibility is stored as a boolean and, unlike most settings, can be
                // written back through the setter.
                return PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetBoolean(BatteryCurrentPanelKey, DefaultBatteryCurrentPanel);
            }

            set
            {
                // Commit writes to storage before it returns.
                PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit().PutBoolean(BatteryCurrentPanelKey, value).Commit();
            }
        }

        public bool ShowBatteryEstimatePanel
        {
            get
            {
                return PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetBoolean(BatteryEstimatePanelKey, DefaultBatteryEstimatePanel);
            }

            set
            {
                PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit().PutBoolean(BatteryEstimatePanelKey, value).Commit();
            }
        }

        public int BatteryCurrentPanelAutoUpdateInterval
        {
            get
            {
                int result;
                // Stored as a string: "5000" gives 5000, while "" or "abc" falls back to the
                // default.
                if (int.TryParse(PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(BatteryCurrentAutoUpdateIntervalKey, DefaultBatteryCurrentAutoUpdateInterval.ToString()), out result))
                {
                    return result;
                }

                return DefaultBatteryCurrentAutoUpdateInterval;
            }
        }

        public bool ViewFullHistory
        {
            get
            {
                // Read only; no setter here writes this key.
                return PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetBoolean(ViewFullHistoryKey, DefaultViewFullHistory);
            }
        }

        public int DaysInHistory
        {
            get
            {
                int result;
                // No range check is made, so a stored zero or negative number of days is returned
                // as it is.
                if (int.TryParse(PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(DaysInHistoryKey, DefaultDaysInHistory.ToString()), out result))
                {
                    return result;
                }

                return DefaultDaysInHistory;
            }
        }

        public int MaxRecordsInView
        {
            get
            {
                int result;
                if (int.TryParse(PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(MaxRecordsInViewKey, DefaultMaxRecordsInView.ToString()), out result))
                {
                    return result;
                }

                return DefaultMaxRecordsInView;
            }
        }

        public int BatteryCapacity
        {
            get
            {
                int result;
                // Unlike the other numbers, a stored value must also be above zero: "0" or "-1"
                // falls back to DefaultBatteryCapacity, so entering 0 returns to the detected
                // capacity.
                if (int.TryParse(PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(BatteryCapacityKey, DefaultBatteryCapacity.ToString()), out result) && result > 0)
                {
                    return result;
                }

                return DefaultBatteryCapacity;
            }
        }

        public BatteryCurrentPolarity BatteryCurrentPolarity
        {
            get
            {
                // Enum.Parse is case-sensitive here and throws on a name that matches no member,
                // whereas the numeric settings fall back to a default.
                return (BatteryCurrentPolarity)Enum.Parse(typeof(BatteryCurrentPolarity), PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(BatteryPolarityKey, DefaultBatteryPolarity));
            }
        }

        public BatteryTemperatureScale BatteryTemperatureScale
        {
            get
            {
                // Celsius unless set otherwise; FormatBatteryTemperature reads this on every call.
                return (BatteryTemperatureScale)Enum.Parse(typeof(BatteryTemperatureScale), PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(BatteryTemperatureScaleKey, DefaultBatteryTemperatureScale));
            }
        }

        public BatteryCurrentScale BatteryCurrentScale
        {
            get
            {
                return (BatteryCurrentScale)Enum.Parse(typeof(BatteryCurrentScale), PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(BatteryScaleKey, DefaultBatteryScale));
            }
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test keeps two threads that both saw null from building two instances and
        /// running the constructor's side effects twice.
        /// </summary>
        public static AppSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new AppSettings();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
