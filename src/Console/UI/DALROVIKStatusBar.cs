/*
 * Draws a one-row bar that fills its background in proportion to current/max and overlays a fixed
 * label on the left and the "current/max" numbers on the right.
 */
using System;
using DALROVIK.Util;
using DALROVIK.GameData;

namespace DALROVIK.Console.UI
{
	public class DALROVIKStatusBar
	{
		public int MaxValue { get { return maxValue; } set { maxValue = value; } }
		private int maxValue;
		public int MinValue { get { return minValue; } set { minValue = value; } }
		private int minValue;
		public int CurrentValue { get { return currentValue; } set { currentValue = value; } }
		private int currentValue;
		public DALROVIKColor fillColor, backColor;
		private DALROVIKColor textColor;
		private DALROVIKString label;
		private DALROVIKRect barBounds;

		public DALROVIKStatusBar (DALROVIKRect bounds, DALROVIKColor colorFull, DALROVIKColor colorBack, DALROVIKColor colorText, string text)
		{
			// Starting values show a bar at 7/10 until callers set their own.
			maxValue = 10;
			minValue = 0;
			currentValue = 7;

			barBounds = bounds;

			fillColor = colorFull;
			textColor = colorText;
			backColor = colorBack;

			// The label glyphs are built once here with the text and back colors, so changing the
			// colors later does not restyle the label.
			label = LoadedData.Font.PrintLine (bounds.X, bounds.Y, text, colorText, backColor);
		}

		public void UpdateConsole(DALROVIKConsole parentConsole, byte animationOffset, DALROVIKRect bounds)
		{
			// The row comes from the bounds given at construction, while the columns and width
			// come from the bounds passed to this call.
			int x = 0, y = barBounds.Y;
			DALROVIKString vals = LoadedData.Font.PrintLine (0, 0, currentValue.ToString () + "/" + maxValue.ToString (), textColor, backColor);

			float fillFrac = (float)currentValue / (float)maxValue;
			// Example: current 7, max 10, width 20 gives 0.7 * 20 = 14, so columns 0 to 13 get the
			// fill color and columns 14 to 19 get the back color.
			int lastFilled = (int)(fillFrac * (float)bounds.Width);

			for (int i = 0; i < bounds.Width; i++) {
				x = bounds.X + i;

				if (i < lastFilled) {
					parentConsole [x, y].BackgroundColor = fillColor;
				} else {
					parentConsole [x, y].BackgroundColor = backColor;
				}
			}

			// The label is written from the left edge and cut off at the bar width.
			for (int i = 0; (i < label.Characters.Count) && (i < bounds.Width); i++) {
				x = bounds.X + i;

				parentConsole [x, y].Glyph = label.Characters [i].Glyph;
				parentConsole [x, y].ForegroundColor = label.Characters [i].ForeColor;
			}

			// The numbers are written right to left from the last column, taking characters from
			// the end of the string so they end flush right. The loop stops before column
			// label.Count, which leaves at least that column between the label and the numbers.
			for (int i = 0, k = (bounds.Width - 1); k > label.Characters.Count && (i < vals.Characters.Count && k > 0); i++, k--) {
				x = bounds.X + k;

				parentConsole [x, y].Glyph = vals.Characters [vals.Characters.Count - 1 - i].Glyph;
				parentConsole [x, y].ForegroundColor = vals.Characters [vals.Characters.Count - 1 - i].ForeColor;
			}
		}
	}
}
