/*
 * Builds a map layout one call at a time. StepIt moves through Start, Splitting, AssignRooms and
 * GrowRooms, then redraws through BuildMap after every step. Splitting repeats until the root node
 * reports no further splits. Assignment shuffles the leaf rectangles and tags them with layout
 * types. Reset clears the map and cells and returns to Start.
 */
using System.Collections.Generic;
using DALROVIK.Util;
using DALROVIK.GameData;
using DALROVIK.Instance;
namespace DALROVIK.Mapping.MapGeneration.Layout
{
	class LayoutGenerator
	{
		public DALROVIKMap Map;
		LayoutNode rootNode;
		List<LayoutCell> Cells;
		LayoutState layoutState;
		public LayoutGenerator(DALROVIKMap theMap)
		{
			Map = theMap;
			layoutState = LayoutState.Start;
			Cells = new List<LayoutCell> ();
		}
		public void Reset()
		{
			Map.Clear ();
			layoutState = LayoutState.Start;
			rootNode = null;
			Cells.Clear ();
		}
		public void StepIt()
		{
			switch (layoutState) {
			case LayoutState.Start:
				// Create the root Node
				rootNode = new LayoutNode(this ,0,0,Map.Width,Map.Height);
				layoutState = LayoutState.Splitting;
				break;
			case LayoutState.Splitting:
				// While splits remain, split more
				if (rootNode.SplitCells () == 0) {
					layoutState = LayoutState.AssignRooms;
				}
				break;
			case LayoutState.AssignRooms:
				List<DALROVIKRect> AllCells = new List<DALROVIKRect> ();
				rootNode.Get (AllCells);
				DALROVIKRand.Rand.Shuffle (AllCells);
				// Shuffled cells get types 0, 1, 2 and so on in order, and every cell past
				// Hallway's value is also Hallway.
				int layout = 0;
				while (AllCells.Count > 0) {
					Cells.Add (new LayoutCell (AllCells [0], (LayoutType)layout));
					AllCells.RemoveAt (0);
					if (layout < (int)LayoutType.Hallway) {
						layout++;
					}
				}
				layoutState = LayoutState.GrowRooms;

				break;
			case LayoutState.GrowRooms:

				break;
			}
			// Runs after the state change, so the Start step already draws the root rectangle as
			// Splitting.
			BuildMap ();
		}
		public void BuildMap()
		{
			
			// Clearing first means each step's drawing replaces the previous one.
			Map.Clear ();
			switch (layoutState) {
			case LayoutState.Splitting:
			case LayoutState.AssignRooms:
				List<DALROVIKRect> AllCells = new List<DALROVIKRect> ();
				rootNode.Get (AllCells);
				foreach (DALROVIKRect cell in AllCells) {
					for (int x = cell.X; x < cell.Right; x++) {
						for (int y = cell.Y; y < cell.Bottom; y++) {
							// Perimeter cells become walls and interior cells floor, with data 0
							// before rooms are typed.
							if (x == cell.X || y == cell.Y || x == cell.Right - 1 || y == cell.Bottom - 1) {
								SetTileType (x, y, "ROOM_WALL",0);
							} else {
								SetTileType (x, y, "ROOM_FLOOR",0);
							}
						}
					}
				}
				break;
			case LayoutState.GrowRooms:
				foreach (LayoutCell cell in Cells) {
					for (int x = cell.Bounds.X; x < cell.Bounds.Right; x++) {
						for (int y = cell.Bounds.Y; y < cell.Bounds.Bottom; y++) {
							if (x == cell.Bounds.X || y == cell.Bounds.Y || x == cell.Bounds.Right - 1 || y == cell.Bounds.Bottom - 1) {
								// Tile data carries the cell's layout type as a byte.
								SetTileType (x, y, "ROOM_WALL",(byte)cell.LayoutType);
							} else {
								SetTileType (x, y, "ROOM_FLOOR",(byte)cell.LayoutType);
							}
						}
					}
				}
				break;
			}
		}
		private void SetTileType(int x, int y, string type, byte data)
		{
			// Replaces the terrain instance outright, and the data is set on the new instance.
			Map.MapTiles [x, y].TerrainTile= new DALROVIKInstanceTerrain (Map, LoadedData.Terrain [type], x, y);
			Map.MapTiles[x,y].TerrainTile.Data = data;
		}
	}
}
