// Stand-in for Android's API (Mono.Android): Android.App, run by the stand-in phone through each
// component's lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Java.Lang;
using StandIn;

namespace Android.App
{
    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Icon { get; set; }

        public string Label { get; set; }

        public bool MainLauncher { get; set; }

        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Resource { get; set; }
    }

    public class Activity : Context
    {
        internal bool Resumed;

        public View ContentView { get; private set; }

        /// <summary>
        /// The options menu as the activity filled it, null when it declined one.
        /// </summary>
        public StandIn.Menu OptionsMenu { get; internal set; }

        public Window Window { get; } = new Window();

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        internal void PerformCreate() => OnCreate(null);

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => false;

        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void SetContentView(int layoutResID)
        {
            ContentView = LayoutInflater.Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        /// <summary>
        /// The action runs at once on the calling thread while holding the phone's lock, unlike
        /// Android, which posts it to the UI thread when called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            lock (Phone.Lock)
            {
                action();
            }
        }

        public virtual void Finish() => Phone.Finish(this);

        public virtual void OnBackPressed() => Finish();
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    public abstract class Service : Context
    {
        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual bool OnUnbind(Intent intent) => false;

        public virtual void OnTaskRemoved(Intent rootIntent)
        {
        }

        public virtual void OnDestroy()
        {
        }

        public void StartForeground(int id, Notification notification)
        {
            notification.Foreground = true;
            Phone.Notifications.Notify(id, notification);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
    }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        public Intent Intent { get; }

        /// <summary>
        /// Each call makes a new PendingIntent and ignores the request code and flags, unlike
        /// Android, which returns a matching existing one and, with UpdateCurrent, replaces its
        /// extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    public enum NotificationImportance
    {
        Default = 3,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The name and importance are dropped in this stub; Android's channel keeps both.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public class Notification : Java.Lang.Object
    {
        internal bool Foreground;

        public string Title { get; private set; }

        public string Text { get; private set; }

        public int Icon { get; private set; }

        public Icon SmallIcon { get; private set; }

        public PendingIntent ContentIntent { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly Notification _notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
            }

            public Builder SetContentTitle(string title) => Set(() => _notification.Title = title);

            public Builder SetContentText(string text) => Set(() => _notification.Text = text);

            public Builder SetSmallIcon(int icon) => Set(() => _notification.Icon = icon);

            public Builder SetSmallIcon(Icon icon) => Set(() => _notification.SmallIcon = icon);

            public Builder SetContentIntent(PendingIntent intent) => Set(() => _notification.ContentIntent = intent);

            /// <summary>
            /// Ongoing and only-alert-once are ignored in this stub, unlike Android, which sets the
            /// matching notification flags.
            /// </summary>
            public Builder SetOngoing(bool ongoing) => this;

            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) => this;

            Builder Set(Action set)
            {
                set();
                return this;
            }

            /// <summary>
            /// Build returns the builder's single Notification, so later setters change
            /// notifications already built, unlike Android, which makes a new one on each call.
            /// </summary>
            public Notification Build() => _notification;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly SortedDictionary<int, Notification> _posted = new SortedDictionary<int, Notification>();

        /// <summary>
        /// The posted notifications, by id.
        /// </summary>
        public IList<Notification> Posted
        {
            get
            {
                lock (_posted)
                {
                    return _posted.Values.ToList();
                }
            }
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        public void Notify(int id, Notification notification)
        {
            lock (_posted)
            {
                _posted[id] = notification;
            }
        }

        /// <summary>
        /// A foreground service's notification stays until its service stops.
        /// </summary>
        public void CancelAll()
        {
            lock (_posted)
            {
                foreach (var id in _posted.Where(p => !p.Value.Foreground).Select(p => p.Key).ToList())
                {
                    _posted.Remove(id);
                }
            }
        }
    }

    public class Dialog : Java.Lang.Object
    {
        bool _noTitle;

        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Window Window { get; } = new Window();

        /// <summary>
        /// The title the window shows above the content, null without one.
        /// </summary>
        public string WindowTitle => _noTitle ? null : Title?.ToString();

        public IList<View> ContentViews { get; } = new List<View>();

        ICharSequence Title { get; set; }

        public bool RequestWindowFeature(int featureId)
        {
            _noTitle |= featureId == (int)WindowFeatures.NoTitle;
            return true;
        }

        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params) => ContentViews.Add(view);

        public virtual void SetTitle(ICharSequence title) => Title = title;

        public void SetTitle(string title) => SetTitle(new Java.Lang.String(title));

        /// <summary>
        /// Showing a dialog replaces any dialog already shown, unlike Android, where dialogs stack.
        /// </summary>
        public void Show() => Phone.Dialog = this;

        public void Dismiss()
        {
            if (Phone.Dialog == this)
                Phone.Dialog = null;
        }
    }
}
