/*
 * Helpers for XNA geometry and color: point arithmetic, moving, scaling and centering rectangles,
 * hit tests that round or truncate float positions, placing text centered in a box, and converting
 * between XNA and System.Drawing colors. Point, Rectangle and Vector2 are structs, so each method
 * works on a copy and returns a new value. The one-argument overloads pass a neutral second value
 * to their two-argument forms.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;


namespace BrariTro.Util
{
    public static class Extensions
    {

        /// <summary>
        /// Each product is truncated toward zero, so (7,3) scaled by 0.5 and 0.5 gives (3,1).
        /// </summary>
        public static Point Scale(this Point p, double deltaRatioX, double deltaRatioY)
        {
            return new Point((int)(p.X * deltaRatioX), (int)(p.Y * deltaRatioY));
        }

        /// <summary>
        /// Returns p minus other: (5,8).Delta((2,3)) is (3,5). DeltaPlus below is the sum.
        /// </summary>
        public static Point Delta(this Point p, Point other)
        {
            return new Point(p.X - other.X, p.Y - other.Y);
        }

        public static Point DeltaPlus(this Point p, Point other)
        {
            return new Point(p.X + other.X, p.Y + other.Y);
        }


        public static Rectangle OffsetXY(this Rectangle rect, int deltaX)
        {
            return OffsetXY(rect, deltaX, 0);
        }

        public static Rectangle OffsetXY(this Rectangle rect, int deltaX, int deltaY)
        {
            return new Rectangle(rect.X + deltaX, rect.Y + deltaY, rect.Width, rect.Height);
        }

        /// <summary>
        /// Vector components are truncated before adding, so an offset of 1.9 moves the rectangle
        /// by 1.
        /// </summary>
        public static Rectangle OffsetXY(this Rectangle rect, Vector2 delta)
        {
            return new Rectangle(rect.X + (int)delta.X, rect.Y + (int)delta.Y, rect.Width, rect.Height);
        }

        public static Rectangle ResetX(this Rectangle rect, int X)
        {
            return new Rectangle(X, rect.Y, rect.Width, rect.Height);
        }

        public static Rectangle ResetY(this Rectangle rect, int Y)
        {
            return new Rectangle(rect.X, Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Keeps the size and moves the rectangle so its center sits on the parent's center. With
        /// parent (0,0,100,50) and a 30x11 rect: X = 50 - 15 = 35, Y = 25 - 5 = 20. Integer halving
        /// can leave it one pixel off-center.
        /// </summary>
        public static Rectangle Centralize(this Rectangle rect, Rectangle parent)
        {
            return new Rectangle(parent.X + parent.Width / 2 - rect.Width / 2, parent.Y + parent.Height / 2 - rect.Height / 2, rect.Width, rect.Height);
        }

        public static Rectangle ScaleXY(this Rectangle rect, double deltaX)
        {
            return ScaleXY(rect, deltaX, 1.0);
        }

        /// <summary>
        /// Position is scaled as well as size, so a rectangle away from the origin also moves. Each
        /// value is truncated toward zero.
        /// </summary>
        public static Rectangle ScaleXY(this Rectangle rect, double deltaX, double deltaY)
        {
            return new Rectangle((int)(rect.X * deltaX), (int)(rect.Y * deltaY), (int)(rect.Width * deltaX), (int)(rect.Height * deltaY));
        }

        /// <summary>
        /// Math.Round with no mode rounds midpoints to even, so 2.5 becomes 2. Rectangle.Contains
        /// excludes the right and bottom edges. For a 10-wide rect at 0, X 9.6 rounds to 10 and
        /// misses, but ContainsCropped truncates it to 9 and hits.
        /// </summary>
        public static bool ContainsRounded(this Rectangle rect, Vector2 position)
        {
            return rect.Contains(new Point((int)Math.Round(position.X, 0), (int)Math.Round(position.Y, 0)));
        }

        public static bool ContainsCropped(this Rectangle rect, Vector2 position)
        {
            return rect.Contains(new Point((int)position.X, (int)position.Y));
        }

        public static Vector2 LocationV2(this Rectangle rect)
        {
            return new Vector2(rect.X, rect.Y);
        }

        /// <summary>
        /// The measured text size is scaled by the ratios and rounded up, and the result is the
        /// top-left point that centers text of that size in parent. Example: 40x20 text at 0.5 is
        /// 20x10, and in (0,0,100,50) it gives (40,20). The ratios should match the scale used when
        /// drawing.
        /// </summary>
        public static Vector2 CenterString(this SpriteFont font, string text, Rectangle parent, double ratioX, double ratioY)
        {
            Vector2 result = font.MeasureString(text);
            result.X = (float)Math.Ceiling(ratioX * result.X);
            result.Y = (float)Math.Ceiling(ratioY * result.Y);
            result.X = parent.X + parent.Width / 2 - result.X / 2;
            result.Y = parent.Y + parent.Height / 2 - result.Y / 2;
            return result;
        }

        /// <summary>
        /// Reads the Vector4 as X, Y, width (Z), height (W). Unlike Rectangle.Contains, points on
        /// any edge count as inside.
        /// </summary>
        public static bool Contains(this Vector4 rect, Vector2 point)
        {
            return rect.X <= point.X && rect.Y <= point.Y && rect.X + rect.Z >= point.X && rect.Y + rect.W >= point.Y;
        }

        /// <summary>
        /// FromArgb takes alpha first, while the XNA Color constructor below takes alpha last.
        /// </summary>
        public static System.Drawing.Color ToFormsColor(this Color xcolor) 
        {
            return System.Drawing.Color.FromArgb(xcolor.A, xcolor.R, xcolor.G, xcolor.B);
        }

        public static Color ToXnaColor(this System.Drawing.Color color)
        {
            return new Color(color.R, color.G, color.B, color.A);
        }
    }
}
