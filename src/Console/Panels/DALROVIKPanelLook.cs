/*
 * Text panel that rewrites its single line on each console update with a map space description:
 * the tile under the map cursor while the map panel is in look mode, otherwise the tile the player
 * stands on.
 */
using System;
using DALROVIK.Util;
using DALROVIK.Mapping;
using DALROVIK.GameData;
using DALROVIK.Instance;

namespace DALROVIK.Console.Panels
{
	public class DALROVIKPanelLook : DALROVIKPanelText
	{
		public DALROVIKPanelMap mapPanel;

		public DALROVIKMapCursor Cursor { get; set; }

		public DALROVIKPlayer Player { get; set; }

		private string lookAt = "";

		public DALROVIKPanelLook (DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style, DALROVIKPanelMap map) : base(parent, bounds, style)
		{
			this.mapPanel = map;
		}

		public override void UpdateConsole (byte animationOffset)
		{
			// Look mode reads Cursor without a null check, so Cursor must be set before look mode
			// is turned on.
			if (mapPanel.LookMode) {
				fullText.Clear ();

				this.lookAt = Cursor.MapSpaceName;

				fullText.Add (this.lookAt);

				this.Print ();
			} else if (Player != null) {
				fullText.Clear ();

				this.lookAt = Player.MapSpaceName;

				fullText.Add (this.lookAt);

				this.Print ();
			}

			// The base update runs in every case; when look mode is off and Player is null, the
			// previous text is left in place.
			base.UpdateConsole (animationOffset);
		}
	}
}
