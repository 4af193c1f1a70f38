/*
 * Holds one cell's rectangle, with shared static limits on cell width and height.
 */
using DALROVIK.Util;

namespace DALROVIK.Mapping.MapGeneration.Urban
{
	class MapEatCell
	{
		public DALROVIKRect Bounds;
		public static int MAX_CELL_WIDTH = 5, MAX_CELL_HEIGHT = 5, MIN_CELL_WIDTH = 2, MIN_CELL_HEIGHT = 2;

		public MapEatCell(int x, int y, int w, int h)
		{
			Bounds = new DALROVIKRect (x, y, w, h, true);
		}
	}
}
