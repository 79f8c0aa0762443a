// Stand-in for Android's API (Mono.Android): Android.Graphics and Android.Text, a plain renderer that
// records the text drawn on a bitmap with its colour and size.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Graphics;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public int ToArgb() => _argb;

        public static Color Rgb(int red, int green, int blue) => new Color(unchecked((int)0xFF000000) | red << 16 | green << 8 | blue);

        public static Color Black => Rgb(0, 0, 0);

        public static Color White => Rgb(255, 255, 255);

        public static Color Red => Rgb(255, 0, 0);

        public static Color Green => Rgb(0, 128, 0);

        public static Color Yellow => Rgb(255, 255, 0);

        public static Color Gray => Rgb(128, 128, 128);

        public static Color DarkGray => Rgb(169, 169, 169);

        public static Color Silver => Rgb(192, 192, 192);

        /// <summary>
        /// The colour's name where it has one, else #RRGGBB.
        /// </summary>
        public override string ToString()
        {
            var argb = _argb;
            return typeof(Color).GetProperties(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(p => ((Color)p.GetValue(null))._argb == argb)?.Name
                ?? "#" + (argb & 0xFFFFFF).ToString("X6");
        }
    }

    public class Point : Java.Lang.Object
    {
        public int X;
        public int Y;
    }

    public class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width() => Right - Left;
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();

        /// <summary>
        /// Unlike Android, where Create returns a typeface of the given family and style, this stub
        /// ignores both arguments and returns a new plain Typeface.
        /// </summary>
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface();
    }

    public class Paint : Java.Lang.Object
    {
        public enum Align
        {
            Left,
            Center,
            Right,
        }

        public enum Style
        {
            Fill,
            Stroke,
        }

        public Paint()
        {
        }

        public Paint(Paint paint)
        {
            AntiAlias = paint.AntiAlias;
            Color = paint.Color;
            TextSize = paint.TextSize;
            TextAlign = paint.TextAlign;
            StrokeWidth = paint.StrokeWidth;
            PaintStyle = paint.PaintStyle;
        }

        public bool AntiAlias { get; set; }

        public Color Color { get; set; } = Color.Black;

        public float TextSize { get; set; }

        public Align TextAlign { get; set; }

        public float StrokeWidth { get; set; }

        internal Style PaintStyle { get; private set; }

        public void SetStyle(Style style) => PaintStyle = style;

        /// <summary>
        /// Android stores the typeface on the paint and returns it, but this stub stores nothing
        /// and only hands the argument back, so text size and colour are all a paint records.
        /// </summary>
        public Typeface SetTypeface(Typeface typeface) => typeface;

        /// <summary>
        /// Each character is taken as half the text size wide, and the text as high as its size.
        /// </summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            bounds.Left = 0;
            bounds.Right = (int)Math.Ceiling((end - start) * TextSize / 2);
            bounds.Top = -(int)Math.Ceiling(TextSize);
            bounds.Bottom = 0;
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// The text drawn on the bitmap in order, with its colour and size; Outline for a stroke.
        /// </summary>
        public IList<(string Text, Color Color, float Size, bool Outline)> DrawnText { get; } = new List<(string, Color, float, bool)>();

        /// <summary>
        /// The config is ignored here, whereas Android uses it to choose the pixel format.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public sealed class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
        }
    }

    public class Canvas : Java.Lang.Object
    {
        readonly Bitmap _bitmap;

        public Canvas(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        /// <summary>
        /// Text whose baseline lies below the bitmap is cut off, so it is not recorded.
        /// </summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
            if (y <= _bitmap.Height)
                _bitmap.DrawnText.Add((text, paint.Color, paint.TextSize, paint.PaintStyle == Paint.Style.Stroke));
        }

        /// <summary>
        /// Android returns the current save count and Restore and Translate change the canvas
        /// matrix; in this stub Save always returns 1 and the other two do nothing.
        /// </summary>
        public int Save() => 1;

        public void Restore()
        {
        }

        public void Translate(float dx, float dy)
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Icon : Java.Lang.Object
    {
        Icon(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public static Icon CreateWithBitmap(Bitmap bits) => new Icon(bits);
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
    }

    public class TextPaint : Paint
    {
        public TextPaint()
        {
        }

        public TextPaint(Paint p) : base(p)
        {
        }
    }

    public abstract class Layout : Java.Lang.Object
    {
        public enum Alignment
        {
            AlignNormal,
            AlignOpposite,
            AlignCenter,
        }

        public abstract void Draw(Canvas c);
    }

    public class StaticLayout : Layout
    {
        readonly string _source;
        readonly TextPaint _paint;

        public StaticLayout(string source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
        {
            _source = source;
            _paint = paint;
        }

        /// <summary>
        /// Android's StaticLayout wraps the text to the width and draws it line by line; this stub
        /// ignores width, alignment and spacing and records the whole source as one DrawText call
        /// at the origin.
        /// </summary>
        public override void Draw(Canvas c) => c.DrawText(_source, 0, 0, _paint);
    }
}
