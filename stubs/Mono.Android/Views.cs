// Stand-in for Android's API (Mono.Android): Android.Views and Android.Widget. Views keep what the app
// sets on them; nothing is rendered. The layout inflater reads the app's Resources/layout files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Widget;
using StandIn;

namespace Android.Views
{
    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
        Start = 8388611,
        End = 8388613,
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum DisplayState
    {
        Unknown = 0,
        Off = 1,
        On = 2,
    }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing here, while on Android it sets the window's width and height.
        /// </summary>
        public void SetLayout(int width, int height)
        {
        }
    }

    public interface IWindowManager : Android.Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        public DisplayState State => Phone.ScreenOn ? DisplayState.On : DisplayState.Off;

        public void GetSize(Point outSize)
        {
            outSize.X = Phone.ScreenWidth;
            outSize.Y = Phone.ScreenHeight;
        }
    }

    public interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public interface IMenuItem : Android.Runtime.IJavaObject
    {
        int ItemId { get; }

        Java.Lang.ICharSequence TitleFormatted { get; }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>
        /// Padding and background colour are dropped here, while Android applies them to the view.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public void SetBackgroundColor(Color color)
        {
        }

        public T FindViewById<T>(int id) where T : View => (T)FindView(id);

        internal virtual View FindView(int id) => Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => _children[index];

        public void AddView(View child) => _children.Add(child);

        public void RemoveAllViews() => _children.Clear();

        internal override View FindView(int id) => base.FindView(id) ?? _children.Select(c => c.FindView(id)).FirstOrDefault(v => v != null);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int TopMargin { get; set; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Context _context;

        internal LayoutInflater(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// The inflated view is returned here even when root is given. Android's Inflate(int,
        /// ViewGroup) adds the view to root and then returns root itself.
        /// </summary>
        public View Inflate(int resource, ViewGroup root)
        {
            var view = Create(XDocument.Load(Phone.ResourcePath("layout", Phone.ResourceName("Layout", resource) + ".axml")).Root);
            root?.AddView(view);
            return view;
        }

        /// <summary>
        /// Only the element's type, android:id and a LinearLayout's orientation are read. The other
        /// attributes, which Android applies, are ignored here.
        /// </summary>
        View Create(XElement element)
        {
            var type = typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName) ?? typeof(View).Assembly.GetType("Android.Views." + element.Name.LocalName);
            var view = (View)Activator.CreateInstance(type, _context);
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
                view.Id = Phone.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            if (view is LinearLayout layout)
                layout.Orientation = (string)element.Attribute(AndroidNs + "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Create(child));
            }
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; } = string.Empty;

        public GravityFlags Gravity { get; set; }

        public InputTypes InputType { get; set; }

        /// <summary>
        /// White on the phone's dark theme until the app sets a colour.
        /// </summary>
        public int CurrentTextColor { get; private set; } = Color.White.ToArgb();

        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
        }

        public void SetSingleLine(bool singleLine)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public float Weight { get; set; }
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        public BaseAdapter Adapter { get; set; }
    }

    public class Toast : Java.Lang.Object
    {
        readonly string _text;

        Toast(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The duration is ignored here, and Show only records the text, while Android displays the
        /// toast for a short or long time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Phone.Toasts.Add(_text);
    }

    public class RemoteViews : Java.Lang.Object
    {
        public RemoteViews(string packageName, int layoutId)
        {
        }

        /// <summary>
        /// The bitmaps set on the image views, by view id.
        /// </summary>
        public IDictionary<int, Bitmap> Bitmaps { get; } = new Dictionary<int, Bitmap>();

        public void SetImageViewBitmap(int viewId, Bitmap bitmap) => Bitmaps[viewId] = bitmap;

        /// <summary>
        /// Does nothing here, while on Android a tap on that view sends the pending intent.
        /// </summary>
        public void SetOnClickPendingIntent(int viewId, Android.App.PendingIntent pendingIntent)
        {
        }
    }
}
