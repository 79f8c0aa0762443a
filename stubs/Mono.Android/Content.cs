// Stand-in for Android's API (Mono.Android): Android.Content, with shared preferences kept in a file in
// the app's storage folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;
using Android.Util;
using StandIn;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string WindowService = "window";
        public const string NotificationService = "notification";
        public const string BatteryService = "batterymanager";
        public const string DisplayService = "display";

        public Res.Resources Resources => Phone.Resources;

        public string PackageName => Phone.PackageName;

        public Java.Lang.Object GetSystemService(string name) => Phone.GetSystemService(name);

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Phone.RegisterReceiver(this, receiver, filter);

        public void UnregisterReceiver(BroadcastReceiver receiver) => Phone.UnregisterReceiver(receiver);

        public void SendBroadcast(Intent intent) => Phone.SendBroadcast(intent);

        public ComponentName StartService(Intent service) => Phone.StartService(service);

        /// <summary>
        /// This behaves exactly as StartService, unlike Android, which expects the service to call
        /// StartForeground soon after and stops the app if it does not.
        /// </summary>
        public ComponentName StartForegroundService(Intent service) => Phone.StartService(service);

        public void StartActivity(Type type) => Phone.StartActivity(type);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }

        public bool Exported { get; set; }

        public string Label { get; set; }

        public string Permission { get; set; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
        public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";

        readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            Class = type;
        }

        /// <summary>
        /// The class an explicit intent names; null for an implicit one.
        /// </summary>
        internal Type Class { get; }

        public string Action { get; set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, int[] value) => Put(name, value);

        Intent Put(string name, object value)
        {
            _extras[name] = value;
            return this;
        }

        /// <summary>
        /// A stored value of another type throws InvalidCastException here, unlike Android, which
        /// returns the default.
        /// </summary>
        public int GetIntExtra(string name, int defaultValue) => _extras.TryGetValue(name, out var value) ? (int)value : defaultValue;

        public int[] GetIntArrayExtra(string name) => _extras.TryGetValue(name, out var value) ? (int[])value : null;
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly string Action;

        public IntentFilter(string action)
        {
            Action = action;
        }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context pkg, Java.Lang.Class cls) : this(pkg, cls.Name)
        {
        }

        public ComponentName(Context pkg, string cls)
        {
            ClassName = cls;
        }

        public string ClassName { get; }
    }

    public interface ISharedPreferences : IJavaObject
    {
        bool Contains(string key);

        bool GetBoolean(string key, bool defValue);

        long GetLong(string key, long defValue);

        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();

        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);

        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutLong(string key, long value);

        ISharedPreferencesEditor PutString(string key, string value);

        void Apply();

        bool Commit();
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    /// <summary>
    /// The values live in an XML file as Android keeps them; listeners hear of each key whose value changed.
    /// </summary>
    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string _path;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        public SharedPreferences(string path)
        {
            _path = path;
            if (!File.Exists(path))
                return;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                var value = (string)e.Attribute("value");
                // Only boolean and long elements are parsed; any other element keeps its text as a
                // string, whereas Android reads int, float and set values as their own types.
                _values[(string)e.Attribute("name")] = e.Name.LocalName == "boolean" ? bool.Parse(value) : e.Name.LocalName == "long" ? long.Parse(value) : e.Value;
            }
        }

        T Get<T>(string key, T defValue)
        {
            lock (_values)
            {
                return _values.TryGetValue(key, out var value) ? (T)value : defValue;
            }
        }

        public bool Contains(string key) => Get<object>(key, null) != null;

        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

        public long GetLong(string key, long defValue) => Get(key, defValue);

        public string GetString(string key, string defValue) => Get(key, defValue);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        /// <summary>
        /// Listeners are held strongly here, unlike Android, which keeps them weakly, so a listener
        /// that is never unregistered stays alive.
        /// </summary>
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) => _listeners.Add(listener);

        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) => _listeners.Remove(listener);

        void Write(Dictionary<string, object> changes)
        {
            var changed = new List<string>();
            lock (_values)
            {
                foreach (var change in changes.Where(c => !Equals(Get<object>(c.Key, null), c.Value)))
                {
                    _values[change.Key] = change.Value;
                    changed.Add(change.Key);
                }
                new XElement("map", _values.Select(v => v.Value is string s
                    ? new XElement("string", new XAttribute("name", v.Key), s)
                    : new XElement(v.Value is bool ? "boolean" : "long", new XAttribute("name", v.Key), new XAttribute("value", v.Value.ToString().ToLowerInvariant())))).Save(_path);
            }
            foreach (var key in changed)
            {
                foreach (var listener in _listeners.ToList())
                {
                    // Listeners run on the writing thread after the file is saved, unlike Android,
                    // which calls them on the main thread.
                    listener.OnSharedPreferenceChanged(this, key);
                }
            }
        }

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _preferences;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();

            public Editor(SharedPreferences preferences)
            {
                _preferences = preferences;
            }

            ISharedPreferencesEditor Put(string key, object value)
            {
                _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            /// <summary>
            /// Apply writes the file before returning, unlike Android, which writes to disk in the
            /// background.
            /// </summary>
            public void Apply() => _preferences.Write(_changes);

            public bool Commit()
            {
                _preferences.Write(_changes);
                return true;
            }
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics
        {
            Density = Phone.Density,
            ScaledDensity = Phone.Density,
            WidthPixels = Phone.ScreenWidth,
            HeightPixels = Phone.ScreenHeight,
        };

        public string GetString(int id) => XDocument.Load(Phone.ResourcePath("values", "Strings.xml")).Root.Elements("string")
            .First(e => (string)e.Attribute("name") == Phone.ResourceName("String", id)).Value;
    }
}

namespace Android.Content.PM
{
    // The app names this namespace in a using and takes nothing from it.
    internal class Unused
    {
    }
}
