/*
 * Starts MonitorService after the device boots or after the app package is replaced.
 */
using Android.Content;
using Android.OS;
using Android.App;

namespace MyBatteryMonitor
{
    [BroadcastReceiver(Enabled = true, Exported = true, Permission = "android.permission.RECEIVE_BOOT_COMPLETED")]
    [IntentFilter(new[] { Intent.ActionBootCompleted, "android.intent.action.MY_PACKAGE_REPLACED" })]
    public class BootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            StartMonitorService(context);
        }

        public static void StartMonitorService(Context context)
        {
            // From Android 8.0 on, a start like this must use StartForegroundService, and the
            // service then has to call StartForeground within a short time limit.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                context.StartForegroundService(new Intent(context, typeof(MonitorService)));
            }
            else
            {
                context.StartService(new Intent(context, typeof(MonitorService)));
            }
        }
    }
}
