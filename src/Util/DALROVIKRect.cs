using System;
using System.Linq;

namespace DALROVIK.Util
{
    /// <summary>
    /// Rectangle utility class
    /// </summary>
    public class DALROVIKRect
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        /// <summary>
        /// Left edge of the rectangle
        /// </summary>
        public int Left
        {
            get
            {
                if (IncludeBorders)
                {
                    return X;
                }
                return X + 1;
            }
        }

        /// <summary>
        /// Right edge of the rectangle
        /// </summary>
        public int Right
        {
            get
            {
                if (IncludeBorders)
                {
                    return X + Width;
                }
                return X + Width - 2;
            }
        }

        /// <summary>
        /// Top edge
        /// </summary>
        public int Top
        {
            get
            {
                if (IncludeBorders)
                {
                    return Y;
                }
                return Y + 1;
            }
        }

        /// <summary>
        /// Bottom edge
        /// </summary>
        public int Bottom
        {
            get
            {
                if (IncludeBorders)
                {
                    return Y + Height;
                }
                return Y + Height - 2;
            }
        }

        /// <summary>
        /// Does the rectangle include the bordering edges
        /// </summary>
        public bool IncludeBorders { get; set; }

        /// <summary>
        /// Center of the rectangle
        /// </summary>
        public DALROVIKPoint Center { get { return new DALROVIKPoint(X + (Width / 2), Y + (Height / 2)); } }

        /// <summary>
        /// Position of the top left corner of the rectangle
        /// </summary>
        public DALROVIKPoint Position { get { return new DALROVIKPoint(X, Y); } }

        /// <summary>
        /// DALROVIK Rect, supports square rectangles in game/screen/DALROVIK space
        /// </summary>
        /// <param name="x">Initial X (left)</param>
        /// <param name="y">Initial Y (top)</param>
        /// <param name="w">Width</param>
        /// <param name="h">Height</param>
        /// <param name="borders">Include borders in calculations</param>
        public DALROVIKRect(int x, int y, int w, int h, bool borders = true)
        {
            this.X = x;
            this.Y = y;
            this.Width = w;
            this.Height = h;
            this.IncludeBorders = borders;
        }

        /// <summary>
        /// Recreate the rectangle specified two points usually calculated from mouse button down and mouse up events
        /// </summary>
        /// <param name="aX">First point X</param>
        /// <param name="aY">First point Y</param>
        /// <param name="bX">Second point X</param>
        /// <param name="bY">Second point Y</param>
        public void Update(int aX, int aY, int bX, int bY)
        {
            if (bX < aX)
            {
                int t = aX;
                aX = bX;
                bX = t;
            }

            if (bY < aY)
            {
                int t = aY;
                aY = bY;
                bY = t;
            }

            X = aX;
            Y = aY;
            Width = bX - aX;
            Height = bY - aY;
        }

        /// <summary>
        /// Null Rectangle
        /// </summary>
        public static DALROVIKRect Empty
        {
            get
            {
                return new DALROVIKRect(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Does this rectangle intersect the other
        /// </summary>
        /// <param name="value">Rectangle to test against</param>
        /// <param name="bordersCount">Do the elements borders factor into the intersection calculation</param>
        /// <returns></returns>
        public bool Intersects(DALROVIKRect value, bool bordersCount = true)
        {
            return value.Left < Right &&
               Left < value.Right &&
               value.Top < Bottom &&
               Top < value.Bottom;
        }

        /// <summary>
        /// Is the point within the rectangle
        /// </summary>
        /// <param name="x">Point X</param>
        /// <param name="y">point Y</param>
        /// <param name="bordersCount">
        ///     should the rectangles borders be checked for inclusion
        /// </param>
        /// <returns></returns>
        public bool Inside(int x, int y, bool bordersCount = true)
        {
            return x < Right && Left < x &&
                y < Bottom && Top < y;
        }

        public override bool Equals(object obj)
        {
            var other = obj as DALROVIKRect;
            return other != null && other.X == X && other.Y == Y && other.Width == Width && other.Height == Height;
        }

        public override string ToString()
        {
            return "(" + X + "," + Y + ")" + "(" + Width + "," + Height + ")";
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Create a clone of this rectangle
        /// </summary>
        /// <returns></returns>
        public DALROVIKRect Clone()
        {
            return new DALROVIKRect(X, Y, Width, Height, IncludeBorders);
        }

        /// <summary>
        /// Combine the given rect with this one
        /// </summary>
        /// <param name="other">Rect to join</param>
        public void Merge(DALROVIKRect other)
        {
            int x = Math.Min(this.X, other.X);
            int r = Math.Max(this.X + this.Width, other.X + other.Width);
            int y = Math.Min(this.Y, other.Y);
            int b = Math.Max(this.Y + this.Height, other.Y + other.Height);

            this.X = x;
            this.Y = y;
            this.Width = r - x;
            this.Height = b - y;
        }
    }
}
