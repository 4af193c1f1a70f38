/*
 * Text panel that also builds two one-row status bars, labelled "Health" and "Mana", on the second
 * and third rows of its bounds, inset one cell on each side. Its console update only defers to the
 * text panel's drawing.
 */
using System;
using DALROVIK.Util;
using DALROVIK.Console.UI;
namespace DALROVIK.Console.Panels
{
	public class DALROVIKPanelStatus : DALROVIKPanelText
	{
		private DALROVIKStatusBar powerStatus;
		private DALROVIKStatusBar integrityStatus;
		public DALROVIKPanelStatus(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style)
			: base(parent, bounds, style)
		{
			// Width minus two keeps each bar inside the left and right edge columns.
			powerStatus = new DALROVIKStatusBar(new DALROVIKRect(bounds.X + 1, bounds.Y + 1, bounds.Width - 2, 1, true), DALROVIKColor.Red, DALROVIKColor.DarkRed, DALROVIKColor.Black, "Health");
			integrityStatus = new DALROVIKStatusBar(new DALROVIKRect(bounds.X + 1, bounds.Y + 2, bounds.Width - 2, 1, true), DALROVIKColor.LightBlue, DALROVIKColor.Blue, DALROVIKColor.Black, "Mana");
			// Only the second bar gets a starting value here.
			integrityStatus.CurrentValue = 10;

		}
		public override void UpdateConsole (byte animationOffset)
		{
			base.UpdateConsole (animationOffset);
		}
	}
}
