/*
 * Shows a dialog with its own title instead of the platform title bar: a centered, bold white
 * TextView sized through Tools.GetPixelSize is placed above the content in a vertical layout.
 * AddContentView wraps the added view with that title, and SetTitle updates both the dialog's
 * title and the text.
 */
using System.Runtime.Versioning;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace MyBatteryMonitor
{
	public class MyDialog : Dialog
	{
        TextView _titleTextView;
		public MyDialog(Context context): base(context)
		{
            // Requested in the constructor, before any content is added, as the window requires.
            RequestWindowFeature((int)WindowFeatures.NoTitle);

            var titleTextView = new TextView(this.Context);
            titleTextView.Gravity = GravityFlags.Center;
            titleTextView.SetTextColor(Color.White);
            titleTextView.SetTypeface(null, TypefaceStyle.Bold);
            
            titleTextView.SetTextSize(Android.Util.ComplexUnitType.Px, Tools.GetPixelSize(60));
            titleTextView.SetPadding(0, Tools.GetPixelSize(5), 0, Tools.GetPixelSize(5));
            _titleTextView = titleTextView;
        }

        public override void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            var mainlayout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            mainlayout.AddView(_titleTextView);
            // The wrapper is attached first and the content is added to it afterwards; the given
            // layout params apply to the wrapper, not to the view.
            base.AddContentView(mainlayout, @params);
            mainlayout.AddView(view);
        }

        public override void SetTitle(ICharSequence title)
        {
            base.SetTitle(title);
            _titleTextView.Text = title.ToString();
        }
    }
}
