// The stand-in phone: a console program that boots the stand-in of Android, installs the app from its
// assembly and takes typed commands, one a line, doing each as Android or a person would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    public class Device
    {
        readonly TextWriter _output;

        /// <summary>
        /// Installs the app with the storage folder as its Personal folder; the phone is up, screen on.
        /// </summary>
        public Device(string storage, TextWriter output)
        {
            _output = output;
            Phone.Install(Assembly.Load("MyBatteryMonitor"), storage);
        }

        public static void Main(string[] args)
        {
            var device = new Device(args.Length > 0 ? args[0] : Directory.CreateTempSubdirectory("phone").FullName, Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                device.Run(line);
            }
        }

        public void Run(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            var rest = string.Join(" ", words.Skip(1));
            try
            {
                // Timers run while the phone waits, so the main thread is not held then.
                if (words[0] == "wait")
                {
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1])));
                    return;
                }
                lock (Phone.Lock)
                {
                    Do(words, rest);
                }
            }
            catch (Exception e)
            {
                _output.WriteLine("error: " + (e.InnerException ?? e).Message);
                Console.Error.WriteLine(e);
            }
        }

        void Do(string[] words, string rest)
        {
            switch (words[0])
            {
                case "boot":
                    Application.Context.SendBroadcast(new Intent(Intent.ActionBootCompleted));
                    break;
                case "battery":
                    Phone.SetBattery(int.Parse(words[1]), int.Parse(words[2]),
                        words.Length > 3 && words[3] != "none" ? Enum.Parse<BatteryPlugged>(words[3], true) : null);
                    break;
                case "current":
                    Phone.CurrentNow = int.Parse(words[1]);
                    break;
                case "capacity":
                    Phone.Capacity = int.Parse(words[1]);
                    break;
                case "screen":
                    Phone.SetScreen(words[1] == "on" ? true : words[1] == "off" ? false : throw new ArgumentException("screen on|off"));
                    break;
                case "deepsleep":
                    Phone.DeepSleep((long)(double.Parse(words[1]) * 1000));
                    break;
                case "launch":
                    Application.Context.StartActivity(Phone.App.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
                    break;
                case "menu":
                    Phone.Top.OnMenuItemSelected(0, Phone.Top.OptionsMenu.Items.Single(i => i.TitleFormatted.ToString() == rest));
                    break;
                case "tap":
                    // The row is clicked with no view and with its position as the id; on Android
                    // a tap passes the row's view, so a handler reading e.View gets null here.
                    Views(Phone.Top.ContentView).OfType<ListView>().Single().PerformItemClick(null, int.Parse(words[1]), int.Parse(words[1]));
                    break;
                case "press":
                    Phone.Dialog.ContentViews.SelectMany(Views).OfType<Button>().Single(b => b.Text == rest).PerformClick();
                    break;
                case "set":
                    Set(((PreferenceActivity)Phone.Top).FindPreference(words[1]), string.Join(" ", words.Skip(2)));
                    break;
                case "back":
                    if (Phone.Dialog != null)
                        Phone.Dialog.Dismiss();
                    else
                        Phone.Top.OnBackPressed();
                    break;
                case "widget":
                    Widget(words[1]);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        static void Set(Preference preference, string value)
        {
            switch (preference)
            {
                case CheckBoxPreference checkBox:
                    checkBox.Checked = bool.Parse(value);
                    break;
                case EditTextPreference editText:
                    editText.Enter(value);
                    break;
                case ListPreference list:
                    list.Choose(value);
                    break;
                default:
                    throw new ArgumentException("no such preference");
            }
        }

        /// <summary>
        /// The widget provider is the receiver that names its provider info, as the manifest would.
        /// </summary>
        static void Widget(string action)
        {
            var provider = Phone.App.GetTypes().Single(t => t.GetCustomAttributes<MetaDataAttribute>().Any(m => m.Name == "android.appwidget.provider"));
            var name = Java.Lang.Class.FromType(provider).Name;
            var context = Application.Context;
            var manager = AppWidgetManager.GetInstance(context);
            if (action == "add")
            {
                var id = manager.Add(name);
                if (manager.GetAppWidgetIds(new ComponentName(context, name)).Length == 1)
                    context.SendBroadcast(new Intent(context, provider).SetAction(AppWidgetManager.ActionAppwidgetEnabled));
                context.SendBroadcast(new Intent(context, provider).SetAction(AppWidgetManager.ActionAppwidgetUpdate).PutExtra(AppWidgetManager.ExtraAppwidgetIds, new[] { id }));
            }
            else if (action == "remove")
            {
                var id = manager.Remove(name);
                context.SendBroadcast(new Intent(context, provider).SetAction(AppWidgetManager.ActionAppwidgetDeleted).PutExtra(AppWidgetManager.ExtraAppwidgetIds, new[] { id }));
                if (manager.GetAppWidgetIds(new ComponentName(context, name)).Length == 0)
                    context.SendBroadcast(new Intent(context, provider).SetAction(AppWidgetManager.ActionAppwidgetDisabled));
            }
            else
            {
                throw new ArgumentException("widget add|remove");
            }
        }

        /// <summary>
        /// The view and the views inside it, hidden ones left out.
        /// </summary>
        static IEnumerable<View> Views(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return Enumerable.Empty<View>();
            var group = view as ViewGroup;
            return new[] { view }.Concat(group == null ? Enumerable.Empty<View>() : Enumerable.Range(0, group.ChildCount).SelectMany(i => Views(group.GetChildAt(i))));
        }

        void ShowViews(IEnumerable<View> views)
        {
            foreach (var view in views)
            {
                if (view is ListView list)
                {
                    for (int i = 0; i < list.Adapter.Count; i++)
                    {
                        var texts = Views(list.Adapter.GetView(i, null, list)).OfType<TextView>().ToList();
                        var color = new Android.Graphics.Color(texts[0].CurrentTextColor);
                        _output.WriteLine((color.ToArgb() == Android.Graphics.Color.White.ToArgb() ? "" : "(" + color + ") ") + string.Join(" | ", texts.Select(t => t.Text)));
                    }
                }
                else if (view is TextView text && text.Text.Length > 0)
                {
                    _output.WriteLine(view is Button ? "[" + text.Text + "]" : text.Text);
                }
            }
        }

        void ShowPreferences(Preference preference)
        {
            if (preference is PreferenceGroup group)
            {
                if (group.Title != null)
                    _output.WriteLine("== " + group.Title + " ==");
                for (int i = 0; i < group.PreferenceCount; i++)
                {
                    ShowPreferences(group.GetPreference(i));
                }
            }
            else
            {
                _output.WriteLine(preference.Title + ": " + preference.Summary + (preference is CheckBoxPreference checkBox ? (checkBox.Checked ? " [x]" : " [ ]") : ""));
            }
        }

        static string Drawn(Android.Graphics.Bitmap bitmap) =>
            string.Join(", ", bitmap.DrawnText.Where(t => !t.Outline && t.Text.Length > 0).Select(t => t.Text + " (" + t.Color + ")"));

        /// <summary>
        /// What a person sees: the top screen, the open dialog, new toasts, the notifications and the widgets.
        /// </summary>
        void Show()
        {
            if (Phone.Top is PreferenceActivity settings)
                ShowPreferences(settings.PreferenceScreen);
            else if (Phone.Top != null)
                ShowViews(Views(Phone.Top.ContentView));

            if (Phone.Dialog != null)
            {
                _output.WriteLine("-- dialog" + (Phone.Dialog.WindowTitle != null ? ": " + Phone.Dialog.WindowTitle : "") + " --");
                ShowViews(Phone.Dialog.ContentViews.SelectMany(Views));
            }
            foreach (var toast in Phone.Toasts)
            {
                _output.WriteLine("toast: " + toast);
            }
            Phone.Toasts.Clear();
            foreach (var notification in Phone.Notifications.Posted)
            {
                _output.WriteLine("notification: " + notification.Title + " | " + notification.Text +
                    (notification.SmallIcon != null ? " | icon: " + Drawn(notification.SmallIcon.Bitmap) : ""));
            }
            foreach (var views in Phone.AppWidgets.Views.Values)
            {
                _output.WriteLine("widget: " + string.Join(", ", views.Bitmaps.Values.Select(Drawn)));
            }
        }
    }
}
