/*
 * A tile position. Two points are equal when their X and Y are, so points serve as dictionary keys
 * and == compares values; either side may be null.
 */
namespace DALROVIK.Util
{
    public class DALROVIKPoint
    {
        public int X;
        public int Y;

        public DALROVIKPoint()
        {
        }

        public DALROVIKPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static int ManhattanDistance(DALROVIKPoint a, DALROVIKPoint b)
        {
            return System.Math.Abs(a.X - b.X) + System.Math.Abs(a.Y - b.Y);
        }

        public static bool operator ==(DALROVIKPoint a, DALROVIKPoint b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(DALROVIKPoint a, DALROVIKPoint b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == (obj as DALROVIKPoint);
        }

        public override int GetHashCode()
        {
            return X * 7919 + Y;
        }

        public override string ToString()
        {
            return X + ", " + Y;
        }
    }
}
