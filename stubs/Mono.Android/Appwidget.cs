// Stand-in for Android's API (Mono.Android): Android.Appwidget and Android.Hardware.Display.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;
using StandIn;

namespace Android.Appwidget
{
    public class AppWidgetManager : Java.Lang.Object
    {
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ActionAppwidgetEnabled = "android.appwidget.action.APPWIDGET_ENABLED";
        public const string ActionAppwidgetDeleted = "android.appwidget.action.APPWIDGET_DELETED";
        public const string ActionAppwidgetDisabled = "android.appwidget.action.APPWIDGET_DISABLED";
        public const string ExtraAppwidgetIds = "appWidgetIds";

        readonly Dictionary<string, List<int>> _ids = new Dictionary<string, List<int>>();
        int _lastId;

        /// <summary>
        /// The views each provider last sent, by the provider's class name.
        /// </summary>
        public IDictionary<string, RemoteViews> Views { get; } = new Dictionary<string, RemoteViews>();

        public static AppWidgetManager GetInstance(Context context) => Phone.AppWidgets;

        public int[] GetAppWidgetIds(ComponentName provider)
        {
            lock (_ids)
            {
                return _ids.TryGetValue(provider.ClassName, out var ids) ? ids.ToArray() : new int[0];
            }
        }

        public void UpdateAppWidget(ComponentName provider, RemoteViews views)
        {
            lock (_ids)
            {
                Views[provider.ClassName] = views;
            }
        }

        /// <summary>
        /// Places a widget of the provider and returns its id.
        /// </summary>
        public int Add(string provider)
        {
            lock (_ids)
            {
                if (!_ids.ContainsKey(provider))
                    _ids[provider] = new List<int>();
                _ids[provider].Add(++_lastId);
                return _lastId;
            }
        }

        /// <summary>
        /// Removes the provider's newest widget and returns its id; its views go with the last one.
        /// </summary>
        public int Remove(string provider)
        {
            lock (_ids)
            {
                var ids = _ids[provider];
                var id = ids[ids.Count - 1];
                ids.Remove(id);
                if (ids.Count == 0)
                    Views.Remove(provider);
                return id;
            }
        }
    }

    public class AppWidgetProvider : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var ids = intent.GetIntArrayExtra(AppWidgetManager.ExtraAppwidgetIds);
            // Only the update, enabled, deleted and disabled actions reach a callback in this
            // stub; Android's provider also handles the options-changed and restored actions.
            switch (intent.Action)
            {
                case AppWidgetManager.ActionAppwidgetUpdate:
                    if (ids != null && ids.Length > 0)
                        OnUpdate(context, AppWidgetManager.GetInstance(context), ids);
                    break;
                case AppWidgetManager.ActionAppwidgetEnabled:
                    OnEnabled(context);
                    break;
                case AppWidgetManager.ActionAppwidgetDeleted:
                    OnDeleted(context, ids);
                    break;
                case AppWidgetManager.ActionAppwidgetDisabled:
                    OnDisabled(context);
                    break;
            }
        }

        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
        }

        public virtual void OnDeleted(Context context, int[] appWidgetIds)
        {
        }

        public virtual void OnEnabled(Context context)
        {
        }

        public virtual void OnDisabled(Context context)
        {
        }
    }
}

namespace Android.Hardware.Display
{
    public class DisplayManager : Java.Lang.Object
    {
        public Android.Views.Display[] GetDisplays() => new[] { Phone.Display };
    }
}
