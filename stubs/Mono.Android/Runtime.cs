// Stand-in for Android's API (Mono.Android): Android.Runtime, Android.Util and Android.OS.
using System;
using StandIn;

namespace Android.Runtime
{
    public interface IJavaObject
    {
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject => (TResult)instance;
    }

    [AttributeUsage(AttributeTargets.ReturnValue | AttributeTargets.Parameter)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    /// <summary>
    /// Names a class or member by its Java name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// The ids in the app's Resource class are final here; there is no library resource to renumber.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Info(string tag, string msg)
        {
            Console.Error.WriteLine("I/" + tag + ": " + msg);
            return 0;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }

        public float ScaledDensity { get; set; }

        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    public enum BuildVersionCodes
    {
        O = 26,
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public enum BatteryPlugged
    {
        Ac = 1,
        Usb = 2,
        Wireless = 4,
    }

    public enum BatteryProperty
    {
        CurrentNow = 2,
    }

    public class BatteryManager : Java.Lang.Object
    {
        public const string ExtraLevel = "level";
        public const string ExtraTemperature = "temperature";
        public const string ExtraPlugged = "plugged";

        /// <summary>
        /// As on Android, a property the phone does not report reads as int.MinValue.
        /// </summary>
        public int GetIntProperty(int id) => id == (int)BatteryProperty.CurrentNow ? Phone.CurrentNow : int.MinValue;
    }

    public static class SystemClock
    {
        public static long ElapsedRealtime() => Phone.ElapsedRealtime;

        public static long UptimeMillis() => Phone.UptimeMillis;
    }
}

namespace Android.Net.Wifi
{
    // The app names this namespace in a using and takes nothing from it.
    internal class Unused
    {
    }
}

namespace Android.Support.V4.App
{
    // The app names this namespace in a using and takes nothing from it.
    internal class Unused
    {
    }
}
