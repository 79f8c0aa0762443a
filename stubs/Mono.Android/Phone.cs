// Stand-in for Android's API (Mono.Android): the phone's side of it. What the phone is and knows (its
// clock, battery, screen and storage), and the system's part: installing the app, delivering broadcasts,
// running services and activities.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.Res;
using Android.Hardware.Display;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace StandIn
{
    public static class Phone
    {
        public const int ScreenWidth = 1080;
        public const int ScreenHeight = 1920;
        public const float Density = 3;

        /// <summary>
        /// The main thread: the system and the app's UI work run one at a time under it.
        /// </summary>
        public static readonly object Lock = new object();

        static long _deepSleep;
        static int _lastStartId;
        static readonly List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter)> Receivers = new List<(Context, BroadcastReceiver, IntentFilter)>();
        static readonly Dictionary<string, Intent> Sticky = new Dictionary<string, Intent>();
        static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();

        public static Assembly App { get; private set; }

        public static string PackageName { get; private set; }

        /// <summary>
        /// Microamps, as BatteryManager's CURRENT_NOW reports them.
        /// </summary>
        public static int CurrentNow { get; set; }

        /// <summary>
        /// The battery's capacity in mAh as the power profile gives it; 0 when it is not detectable.
        /// </summary>
        public static int Capacity { get; set; }

        public static bool ScreenOn { get; private set; }

        /// <summary>
        /// Milliseconds since boot, not counting deep sleep: the machine's own uptime.
        /// </summary>
        public static long UptimeMillis => Environment.TickCount64;

        public static long ElapsedRealtime => Environment.TickCount64 + _deepSleep;

        internal static List<Activity> Activities { get; } = new List<Activity>();

        public static Activity Top => Activities.LastOrDefault();

        public static Dialog Dialog { get; internal set; }

        public static List<string> Toasts { get; } = new List<string>();

        public static NotificationManager Notifications { get; private set; }

        public static AppWidgetManager AppWidgets { get; private set; }

        internal static Display Display { get; } = new Display();

        internal static Resources Resources { get; private set; }

        internal static SharedPreferences Preferences { get; private set; }

        /// <summary>
        /// Installs the app from its assembly with the storage folder as its Personal folder, and boots the
        /// phone with the screen on and a full battery. What an earlier install left running is stopped first.
        /// </summary>
        public static void Install(Assembly app, string storage)
        {
            lock (Lock)
            {
                foreach (var activity in Activities.Where(a => a.Resumed))
                {
                    activity.PerformPause();
                }
                Activities.Clear();
                Receivers.Clear();
                Sticky.Clear();
                Services.Clear();
                Toasts.Clear();
                Dialog = null;

                // .NET takes the Personal folder from the XDG documents folder under HOME.
                Directory.CreateDirectory(storage);
                File.WriteAllText(Path.Combine(storage, "user-dirs.dirs"), "XDG_DOCUMENTS_DIR=\"" + Path.GetFullPath(storage) + "\"\n");
                Environment.SetEnvironmentVariable("HOME", storage);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.GetFullPath(storage));

                App = app;
                PackageName = (string)XDocument.Load(Path.Combine(AppFolder, "Properties", "AndroidManifest.xml")).Root.Attribute("package");
                Preferences = new SharedPreferences(Path.Combine(storage, PackageName + "_preferences.xml"));
                Resources = new Resources();
                Notifications = new NotificationManager();
                AppWidgets = new AppWidgetManager();
                Application.Context = new Application();
                ScreenOn = true;
                // Android has the battery's state from boot on: the phone starts full and unplugged.
                SetBattery(100, 250, null);
            }
        }

        static string AppFolder => Path.GetDirectoryName(App.Location);

        internal static string ResourcePath(string folder, string file) => Path.Combine(AppFolder, "Resources", folder, file);

        static Type ResourceClass(string kind) => App.GetTypes().First(t => t.Name == "Resource" && !t.IsNested).GetNestedType(kind);

        internal static string ResourceName(string kind, int id) => ResourceClass(kind).GetFields().First(f => f.GetValue(null) is int value && value == id).Name;

        internal static int ResourceId(string kind, string name) => (int)ResourceClass(kind).GetField(name).GetValue(null);

        public static void SetScreen(bool on)
        {
            ScreenOn = on;
            SendBroadcast(new Intent(on ? Intent.ActionScreenOn : Intent.ActionScreenOff));
        }

        public static void DeepSleep(long milliseconds) => _deepSleep += milliseconds;

        /// <summary>
        /// The sticky battery broadcast; temperature in tenths of a degree.
        /// </summary>
        public static void SetBattery(int level, int temperature, BatteryPlugged? plugged)
        {
            var intent = new Intent(Intent.ActionBatteryChanged)
                .PutExtra(BatteryManager.ExtraLevel, level)
                .PutExtra(BatteryManager.ExtraTemperature, temperature)
                .PutExtra(BatteryManager.ExtraPlugged, (int)plugged.GetValueOrDefault());
            lock (Lock)
            {
                Sticky[intent.Action] = intent;
                SendBroadcast(intent);
            }
        }

        internal static Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case Context.WindowService:
                    return new WindowManager();
                case Context.NotificationService:
                    return Notifications;
                case Context.BatteryService:
                    return new BatteryManager();
                case Context.DisplayService:
                    return new DisplayManager();
            }
            return null;
        }

        internal static Intent RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Lock)
            {
                Sticky.TryGetValue(filter.Action, out var sticky);
                if (receiver != null)
                {
                    Receivers.Add((context, receiver, filter));
                    if (sticky != null)
                        receiver.OnReceive(context, sticky);
                }
                return sticky;
            }
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Lock)
            {
                Receivers.RemoveAll(r => r.Receiver == receiver);
            }
        }

        /// <summary>
        /// Delivers to the receivers registered for the action, then to the manifest's receivers: the one an
        /// explicit intent names, else those whose filter has the action. Battery and screen actions go only
        /// to receivers registered at run time.
        /// </summary>
        internal static void SendBroadcast(Intent intent)
        {
            lock (Lock)
            {
                foreach (var registered in Receivers.Where(r => intent.Class == null && r.Filter.Action == intent.Action).ToList())
                {
                    registered.Receiver.OnReceive(registered.Context, intent);
                }
                if (intent.Action == Intent.ActionBatteryChanged || intent.Action == Intent.ActionScreenOn || intent.Action == Intent.ActionScreenOff)
                    return;
                foreach (var type in App.GetTypes().Where(t => t.IsDefined(typeof(BroadcastReceiverAttribute)) && (intent.Class != null
                    ? t == intent.Class
                    : t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))))
                {
                    ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application.Context, intent);
                }
            }
        }

        internal static ComponentName StartService(Intent service)
        {
            lock (Lock)
            {
                if (!Services.TryGetValue(service.Class, out var instance))
                {
                    instance = (Service)Activator.CreateInstance(service.Class);
                    Services[service.Class] = instance;
                    instance.OnCreate();
                }
                instance.OnStartCommand(service, 0, ++_lastStartId);
                return new ComponentName(Application.Context, Java.Lang.Class.FromType(service.Class));
            }
        }

        internal static void StartActivity(Type type)
        {
            lock (Lock)
            {
                var below = Top;
                if (below != null && below.Resumed)
                {
                    below.Resumed = false;
                    below.PerformPause();
                }
                var activity = (Activity)Activator.CreateInstance(type);
                Activities.Add(activity);
                activity.PerformCreate();
                if (!Activities.Contains(activity))
                    return;
                activity.Resumed = true;
                activity.PerformResume();
                var menu = new Menu();
                activity.OptionsMenu = activity.OnCreateOptionsMenu(menu) ? menu : null;
            }
        }

        internal static void Finish(Activity activity)
        {
            lock (Lock)
            {
                if (!Activities.Remove(activity))
                    return;
                if (activity.Resumed)
                {
                    activity.Resumed = false;
                    activity.PerformPause();
                }
                var top = Top;
                if (top != null && !top.Resumed)
                {
                    top.Resumed = true;
                    top.PerformResume();
                }
            }
        }

        class WindowManager : Java.Lang.Object, IWindowManager
        {
            public Display DefaultDisplay => Display;
        }
    }

    public class Menu : Java.Lang.Object, IMenu
    {
        public List<IMenuItem> Items { get; } = new List<IMenuItem>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title);
            Items.Add(item);
            return item;
        }

        class MenuItem : Java.Lang.Object, IMenuItem
        {
            public MenuItem(int itemId, string title)
            {
                ItemId = itemId;
                TitleFormatted = new Java.Lang.String(title);
            }

            public int ItemId { get; }

            public Java.Lang.ICharSequence TitleFormatted { get; }
        }
    }

    /// <summary>
    /// The phone's com.android.internal.os.PowerProfile, as the app finds it by reflection.
    /// </summary>
    [Register("com/android/internal/os/PowerProfile")]
    public class PowerProfile : Java.Lang.Object
    {
        public PowerProfile(Context context)
        {
        }

        [Register("getAveragePower")]
        public double GetAveragePower(string type) => type == "battery.capacity" ? Phone.Capacity : 0;
    }
}
