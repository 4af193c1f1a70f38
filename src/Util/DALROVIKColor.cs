/*
 * An RGBA colour with channels from 0 to 1. Reads "#RRGGBB" and "#AARRGGBB" strings and writes
 * them back with ToShortHex and ToHex; two colours are equal when their hex forms are.
 */
using System;
using System.Globalization;

namespace DALROVIK.Util
{
    /// <summary>
    /// Channels are public, mutable floats and are not clamped here; values outside 0 to 1 are only
    /// clamped when written out as hex.
    /// </summary>
    public class DALROVIKColor
    {
        public float R;
        public float G;
        public float B;
        public float A;

        /// <summary>
        /// Each named colour builds a new instance on every access, so changing the fields of one
        /// never alters the next one handed out.
        /// </summary>
        public static DALROVIKColor Black { get { return new DALROVIKColor("#000000"); } }
        public static DALROVIKColor White { get { return new DALROVIKColor("#FFFFFF"); } }
        public static DALROVIKColor Grey { get { return new DALROVIKColor("#808080"); } }
        public static DALROVIKColor DarkGrey { get { return new DALROVIKColor("#404040"); } }
        public static DALROVIKColor Red { get { return new DALROVIKColor("#FF0000"); } }
        public static DALROVIKColor DarkRed { get { return new DALROVIKColor("#8B0000"); } }
        public static DALROVIKColor Green { get { return new DALROVIKColor("#00FF00"); } }
        public static DALROVIKColor Blue { get { return new DALROVIKColor("#0000FF"); } }
        public static DALROVIKColor LightBlue { get { return new DALROVIKColor("#ADD8E6"); } }
        public static DALROVIKColor Orange { get { return new DALROVIKColor("#FFA500"); } }
        public static DALROVIKColor Yellow { get { return new DALROVIKColor("#FFFF00"); } }

        public DALROVIKColor(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// Scales byte channels to the 0 to 1 range, so 128 becomes about 0.502 and 255 becomes
        /// exactly 1.
        /// </summary>
        public DALROVIKColor(int r, int g, int b, int a)
            : this(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f)
        {
        }

        public DALROVIKColor(string hex)
        {
            uint value = uint.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
            // A string of six digits or fewer has no alpha byte, so the top byte is set to FF and
            // the colour is opaque; "#808080" becomes 0xFF808080, so A is 1 and R, G and B are
            // each 128/255.
            if (hex.TrimStart('#').Length <= 6)
            {
                value |= 0xFF000000;
            }
            // The byte order is alpha, red, green, blue, matching "#AARRGGBB".
            A = ((value >> 24) & 0xFF) / 255.0f;
            R = ((value >> 16) & 0xFF) / 255.0f;
            G = ((value >> 8) & 0xFF) / 255.0f;
            B = (value & 0xFF) / 255.0f;
        }

        /// <summary>
        /// Blends every channel separately with DALROVIKMath.Lerp, alpha included.
        /// </summary>
        public static DALROVIKColor Lerp(DALROVIKColor from, DALROVIKColor to, float amount)
        {
            return new DALROVIKColor(DALROVIKMath.Lerp(from.R, to.R, amount), DALROVIKMath.Lerp(from.G, to.G, amount),
                DALROVIKMath.Lerp(from.B, to.B, amount), DALROVIKMath.Lerp(from.A, to.A, amount));
        }

        /// <summary>
        /// Clamps before scaling and rounding, so 1.2 writes as FF, -0.1 as 00, and 0.5 gives
        /// 127.5, which rounds to 128, or 80.
        /// </summary>
        private static int Byte(float channel)
        {
            return (int)Math.Round(Math.Max(0.0f, Math.Min(1.0f, channel)) * 255);
        }

        /// <summary>
        /// Alpha comes first, in the same order the string constructor reads, so a colour rebuilt
        /// from ToHex matches the original to the nearest byte.
        /// </summary>
        public string ToHex()
        {
            return "#" + Byte(A).ToString("X2") + ToShortHex().Substring(1);
        }

        /// <summary>
        /// Leaves out alpha; this is the form the panels place inside their "{...}" colour tags.
        /// </summary>
        public string ToShortHex()
        {
            return "#" + Byte(R).ToString("X2") + Byte(G).ToString("X2") + Byte(B).ToString("X2");
        }

        /// <summary>
        /// Colours are compared by their bytes, so 0.5 and 0.501 are equal because both write as
        /// 80, while alpha still counts.
        /// </summary>
        public override bool Equals(object obj)
        {
            DALROVIKColor other = obj as DALROVIKColor;
            return other != null && other.ToHex() == ToHex();
        }

        /// <summary>
        /// The hash comes from the same string as Equals, so equal colours always share a hash and
        /// can serve as dictionary keys.
        /// </summary>
        public override int GetHashCode()
        {
            return ToHex().GetHashCode();
        }
    }
}
