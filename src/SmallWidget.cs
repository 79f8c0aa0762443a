/*
 * An app widget that draws battery current, hourly percent flow and temperature as text on a 40dp
 * square bitmap and sends it through RemoteViews. OnUpdate rebuilds the view for every instance of
 * this provider, while enabling and disabling the widget start and stop a MonitorService timer.
 * Text colour follows the current's sign, and tapping the widget background opens MainActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace MyBatteryMonitor
{
    [BroadcastReceiver(Label = "Current Flow Widget")]
    [IntentFilter(new [] {"android.appwidget.action.APPWIDGET_UPDATE"})]
    [MetaData("android.appwidget.provider", Resource = ("@xml/appwidgetprovider"))]
    public class SmallWidget : Android.Appwidget.AppWidgetProvider
    {
        public override void OnUpdate(Context context, Android.Appwidget.AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            base.OnUpdate(context, appWidgetManager, appWidgetIds);

            // Push updates to all widgets with this provider
            ComponentName thisWidget = new ComponentName(context, Java.Lang.Class.FromType(typeof(SmallWidget)).Name);
            // Updating by component name applies the same views to every instance of this
            // provider, not only the ids passed in.
            appWidgetManager.UpdateAppWidget(thisWidget, BuildRemoteViews(context, appWidgetIds));
        }

        // Android calls OnDisabled when the last instance is removed and OnEnabled when the first
        // is placed, so the timer runs only while a widget exists.
        public override void OnDisabled(Context context)
        {
            base.OnDisabled(context);
            MonitorService.StopWidgetUpdateTimer();
        }

        public override void OnEnabled(Context context)
        {
            base.OnEnabled(context);
            MonitorService.StartWidgetUpdateTimer();
        }
        
        // Draws text centred in a band of the given width, shifted down by y; Save and Restore
        // confine the translation to this call. TextSize is set on the caller's shared paint, so
        // each call sets it again. With outline, a black 1px stroked copy is drawn over the fill.
        private void DrawText(Canvas c, int textSize, String text, float x, float y, int width, TextPaint p, bool outline)
        {
            p.TextSize = textSize;
            c.Save();

            c.Translate(0, y);
            var layout = new StaticLayout(text, p, width, Android.Text.Layout.Alignment.AlignCenter, 0, 0, false);
            layout.Draw(c);
            if (outline)
            {
               var o = new TextPaint(p);
               o.SetStyle(Paint.Style.Stroke);
               o.Color = Color.Black;
               o.StrokeWidth = 1;
               var outlineL = new StaticLayout(text, o, ActivityBase.DpToPx(40), Android.Text.Layout.Alignment.AlignCenter, 0, 0, false);
               outlineL.Draw(c);
            }
            c.Restore();
        }

        private void SetWidgetImage(RemoteViews widgetView)
        {
             var batteryManager = (Android.OS.BatteryManager)Application.Context.GetSystemService(Context.BatteryService);
                int batteryCurrent = BatteryTools.GetBatteryCurrent(batteryManager.GetIntProperty((int)Android.OS.BatteryProperty.CurrentNow));
                // Without a known capacity (zero or less) the flow text is empty, leaving the top
                // row blank.
                var batteryFlowInPercentPerHour = AppSettings.Instance.BatteryCapacity > 0 ? BatteryTools.GetBatteryFlowInPercentPerHour(
                    batteryCurrent, "0.0") : string.Empty;

                var greenTextPaint = new TextPaint();
                greenTextPaint.Color = Color.Green;
                greenTextPaint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
                greenTextPaint.AntiAlias = true;

                var redTextPaint = new TextPaint();
                redTextPaint.Color = Color.Red;
                redTextPaint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
                redTextPaint.AntiAlias = true;

                var lightBlueTextPaint = new TextPaint();
                lightBlueTextPaint.Color = Color.Rgb(53, 181, 255); //light blue
                lightBlueTextPaint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
                lightBlueTextPaint.AntiAlias = true;

                // The bitmap is 40dp square, matching the band width every DrawText call is given;
                // the using block disposes it after it is set on the views.
                using (var widgetImage = Bitmap.CreateBitmap(ActivityBase.DpToPx(40), ActivityBase.DpToPx(40), Bitmap.Config.Argb8888))
                {
                    var canvasWidget = new Canvas(widgetImage);
                    // Example: 350 draws green, -420 red and 0 light blue; both current rows share
                    // this paint.
                    var flowPaint = batteryCurrent > 0 ? greenTextPaint : batteryCurrent < 0 ? redTextPaint : lightBlueTextPaint;
                    // Rows sit at 0, 15 and 30dp down, each sized by its own AppSettings font size
                    // converted to pixels.
                    DrawText(canvasWidget, ActivityBase.DpToPx(AppSettings.Instance.WidgetCurrentFlowHourPercentFontSize),
                        batteryFlowInPercentPerHour, 0, ActivityBase.DpToPx(0), ActivityBase.DpToPx(40), flowPaint, true);
                    DrawText(canvasWidget, ActivityBase.DpToPx(AppSettings.Instance.WidgetCurrentFlowFontSize),
                        batteryCurrent.ToString() + " mAh", 0, ActivityBase.DpToPx(15), ActivityBase.DpToPx(40), flowPaint, true);
                    // With no temperature recorded yet, the third row is left out.
                    if (BatteryStateReceiver.LastBatteryTemperature != null)
                    {
                         var tempText = BatteryTools.FormatBatteryTemperature(BatteryStateReceiver.LastBatteryTemperature.Value, true);
                         // Readings above 400 draw red, all others light blue.
                         var temperaturePaint = BatteryStateReceiver.LastBatteryTemperature > 400 ? redTextPaint : lightBlueTextPaint;
                         DrawText(canvasWidget, ActivityBase.DpToPx(AppSettings.Instance.WidgetBatteryTempFontSize),
                            tempText, 0, ActivityBase.DpToPx(30), ActivityBase.DpToPx(40), temperaturePaint, true);
                    }

                    widgetView.SetImageViewBitmap(Resource.Id.widgetImageView, widgetImage);
                }
        }

        private RemoteViews BuildRemoteViews(Context context, int[] appWidgetIds)
        {
            // Build the RemoteViews object
            var widgetView = new RemoteViews(context.PackageName, Resource.Layout.SmallWidget);

            SetWidgetImage(widgetView);
     
            Intent activityIntent = new Intent(context, typeof(SmallWidget));
            activityIntent.SetAction("android.appwidget.action.APPWIDGET_UPDATE");
            activityIntent.PutExtra("appWidgetIds", appWidgetIds);

            // Request code 0 and no flags; tapping the background launches MainActivity.
            widgetView.SetOnClickPendingIntent(Resource.Id.widgetBackground, 
                PendingIntent.GetActivity(context, 0, new Intent(context, typeof(MainActivity)), 0));

            return widgetView;            
        }
    }
}
