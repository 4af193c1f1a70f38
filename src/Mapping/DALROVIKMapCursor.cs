/*
 * A map tile position that can be pulled back inside the map's bounds and drawn onto a console as
 * the UI cursor glyph.
 */
using System;
using DALROVIK.Util;
using DALROVIK.GameData;
using DALROVIK.Instance;
using DALROVIK.Mapping.MapGeneration;
using DALROVIK.Mapping.MapGeneration.Urban;

namespace DALROVIK.Mapping {
	class DALROVIKMapNode { public DALROVIKMapNode() { } };
	
	public class DALROVIKMapCursor 
	{
		private DALROVIKMap Map;
		public int X;
		public int Y;
		public DALROVIKMapSpace MapSpace { get { return Map.MapTiles[X, Y]; } }
		public String MapSpaceName { get { return Map.MapTiles[X, Y].GetDescription(); } }

		public DALROVIKMapCursor(DALROVIKMap m, int x, int y)
		{
			Map = m;
			X = x;
			Y = y;
		}
		public void Clamp()
		{
			// The upper bound is the last valid index, Width - 1, so MapSpace and MapSpaceName
			// index a real column and row.
			X = DALROVIKMath.Clamp(X, 0, Map.Width - 1);
			Y = DALROVIKMath.Clamp(Y, 0, Map.Height - 1);
		}
		public void Draw(Console.DALROVIKConsole parentConsole, int xOffset, int yOffset, byte animationOffset)
		{
			// Subtracting the offsets turns map coordinates into console cells, and only the
			// cursor's first frame is drawn.
			parentConsole[X - xOffset, Y - yOffset].Glyph = LoadedData.UI["CURSOR"].GetFrame(0).Glyph;
			parentConsole[X - xOffset, Y - yOffset].ForegroundColor = LoadedData.UI["CURSOR"].GetFrame(0).Color;
		}
	}
}
