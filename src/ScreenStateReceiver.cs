/*
 * Receives screen broadcasts and hands screen-on and screen-off to the matching static
 * MonitorService calls, logging each one; any other action fails both checks and does nothing.
 */
using Android.App;
using Android.Content;

namespace MyBatteryMonitor
{
    [BroadcastReceiver]
    public class ScreenStateReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == Intent.ActionScreenOn)
            {    
                MonitorService.ScreenTurnedOn();
                Android.Util.Log.Info("MyBatteryMonitorLog", "Screen Turned On");
            }

            if (intent.Action == Intent.ActionScreenOff)
            {
                MonitorService.ScreenTurnedOff();
                Android.Util.Log.Info("MyBatteryMonitorLog", "Screen Turned Off");
            }
        }
    }
}
