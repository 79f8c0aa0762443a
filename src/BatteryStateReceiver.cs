/*
 * Receives battery-changed broadcasts, keeps the last temperature in a static field, and passes
 * the level and temperature on to the MonitorService that registered it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace MyBatteryMonitor
{
    [BroadcastReceiver]
    [IntentFilter(new[] { Intent.ActionBatteryChanged })]
    public class BatteryStateReceiver : BroadcastReceiver
    {
        public static int? LastBatteryTemperature;

        public override void OnReceive(Context context, Intent intent)
        {
            var level = intent.GetIntExtra("level", 0);
            var temperature = intent.GetIntExtra("temperature", 0);

            LastBatteryTemperature = temperature;

            Log.Info(AppSettings.LogTag, "BatteryStateReceiver - Invoked with level " + level);

            // The cast throws unless a MonitorService registered this receiver, because the
            // context passed in is the registering one.
            var monitor = (MonitorService)context;
            monitor.LogBatteryStatus(level, temperature);
        }
    }
}
