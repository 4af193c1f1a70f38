/*
 * Builds an urban map in two passes: first a coarse grid where each tile is road, grass, house,
 * building or a marker, then a full-size map assembled from prefab templates. The constructor and
 * Reset create a root MapGenCell over the grid. GenerateStep is called repeatedly and advances a
 * state machine through these stages: it splits cells and redraws roads and grass, thins roads
 * beside the border, cuts large grass blocks with new roads, fills zoned grass with houses or
 * buildings, and stores a neighbour code in each road tile's Data. The zones dictionary carries
 * each tile's zone from BuildBaseMap to AddHouses. Once DoneWithTemplate is true,
 * CreateMapFromTemplate expands every grid tile into a block of template spaces and returns the
 * new map.
 */
using DALROVIK.GameData;
using DALROVIK.GameData.Objects;
using DALROVIK.Instance;
using DALROVIK.Util;
using System.Collections.Generic;

namespace DALROVIK.Mapping.MapGeneration.Urban
{
    /// <summary>
    /// Edits the passed-in map in place as the coarse grid, one template tile per cell;
    /// CreateMapFromTemplate returns a separate, larger map.
    /// </summary>
    public class UrbanMapGenerator
    {
        /// <summary>
        /// Root of the cell tree. Each Base step calls SplitCells on it, and BuildBaseMap reads the
        /// rectangles that Get collects from it.
        /// </summary>
        private MapGenCell rootCell;
        /// <summary>
        /// Current stage of GenerateStep. The stages run Base, FillRoads, ScanRoads, FixRoads,
        /// ScanBlocks, ScanPause, FixBlocks, AddHouses, BuildRoads, in that order.
        /// </summary>
        private MapGenState currentState;
        /// <summary>
        /// Zone number per grid tile, filled by BuildBaseMap from each rectangle's Zone and read by
        /// AddHouses, where 0 means house, 1 building and 2 grass.
        /// </summary>
        private Dictionary<DALROVIKPoint, int> zones;

        /// <summary>
        /// Set by the BuildRoads stage; from then on GenerateStep does nothing until Reset.
        /// </summary>
        private bool doneWithTemplate;
        /// <summary>
        /// Set only at the end of CreateMapFromTemplate; only Reset and the constructor clear it.
        /// </summary>
        private bool doneWithMap;
        private DALROVIKMap map;

        /// <summary>
        /// Counts ScanPause calls; set to 0 when ScanBlocks finishes.
        /// </summary>
        private int pause;
        public static int MAX_CELL_WIDTH = 10;
        public static int MAX_CELL_HEIGHT = 10;
        public static int MIN_CELL_WIDTH = 4;
        public static int MIN_CELL_HEIGHT = 4;

        public DALROVIKMap Map { get { return map; } }
        public bool DoneWithTemplate { get { return doneWithTemplate; } }
        public bool DoneWithMap { get { return doneWithMap; } }

        /// <summary>
        /// ScanPause moves on only once pause exceeds this value, so with 10 it spends 11
        /// GenerateStep calls in that stage.
        /// </summary>
        int pauseSteps = 10;

        /// <summary>
        /// Starts with an empty zone table and a root cell spanning the whole map. It runs no
        /// stage; the first GenerateStep call does the first split.
        /// </summary>
        public UrbanMapGenerator(DALROVIKMap theMap)
        {
            zones = new Dictionary<DALROVIKPoint, int>();
            map = theMap;
            map.Light();
            rootCell = new MapGenCell(this, 0, 0, map.Width, map.Height, 0);
            currentState = MapGenState.Base;
            doneWithTemplate = false;
            doneWithMap = false;
        }

        /// <summary>
        /// Restarts generation on the same map. It replaces every tile with a fresh space marked
        /// visible, seen and lit, builds a new root cell and runs the first Base step at once, so
        /// the grid already shows road and grass when the call returns.
        /// </summary>
        public void Reset()
        {
            zones.Clear();
            currentState = MapGenState.Base;
            doneWithTemplate = false;
            doneWithMap = false;
            rootCell = new MapGenCell(this, 0, 0, map.Width, map.Height, 0);

            for (int x = 0; x < map.Width; x++)
            {
                for (int y = 0; y < map.Height; y++)
                {
                    map.MapTiles[x, y] = new DALROVIKMapSpace(map, x, y);
                    map.MapTiles[x, y].Visible = true;
                    map.MapTiles[x, y].Seen = true;
                    map.MapTiles[x, y].Lit = true;
                }
            }
            GenerateStep();
        }

        /// <summary>
        /// Advances generation by one stage per call. Base may take many calls and ScanPause takes
        /// eleven, so callers loop until DoneWithTemplate is true. Each stage relies on the grid
        /// left by the one before it, so the order must hold.
        /// </summary>
        public void GenerateStep()
        {
            if (doneWithTemplate) return;

            if (currentState == MapGenState.Base)
            {
                // SplitCells is called on every Base step, and a return of 0 ends this stage.
                // BuildBaseMap still runs afterwards so the latest split is drawn.
                if (rootCell.SplitCells() == 0)
                {
                    currentState = MapGenState.FillRoads;
                }
                BuildBaseMap();
            }
            else if (currentState == MapGenState.FillRoads)
            {
                // Turns the outer ring into road with Data 0. Besides giving the map an edge road,
                // this ring stops the grass walks in ScanBlocks before they leave the grid.
                for (int x = 0; x < map.Width; x++)
                {
                    SetTileType(x, 0, "MAPGEN_ROAD", 0x00);
                    SetTileType(x, map.Height - 1, "MAPGEN_ROAD", 0x00);
                }
                for (int y = 0; y < map.Height; y++)
                {
                    SetTileType(0, y, "MAPGEN_ROAD", 0x00);
                    SetTileType(map.Width - 1, y, "MAPGEN_ROAD", 0x00);
                }
                currentState = MapGenState.ScanRoads;
            }
            else if (currentState == MapGenState.ScanRoads)
            {
                // Marks road tiles in the ring just inside the border that run alongside the
                // border road and have no road leading inward, e.g. (x,1) with road at (x-1,1) and
                // (x+1,1) but not at (x,2). The neighbour on the side already scanned may be ERROR
                // from an earlier iteration, which is why IsUnsetRoadOrError is used there.
                for (int x = 1; x < map.Width - 1; x++)
                {
                    if ((IsUnsetRoad(x, 1)) && (IsUnsetRoadOrError(x + 1, 1)) && (IsUnsetRoadOrError(x - 1, 1)) && (!IsUnsetRoad(x, 2)))
                    {
                        SetTileType(x, 1, "MAPGEN_ERROR", 0x00);
                    }
                    if ((IsUnsetRoad(x, map.Height - 2)) && (IsUnsetRoadOrError(x + 1, map.Height - 2)) && (IsUnsetRoadOrError(x - 1, map.Height - 2)) && (!IsUnsetRoad(x, map.Height - 3)))
                    {
                        SetTileType(x, map.Height - 2, "MAPGEN_ERROR", 0x00);
                    }
                }
                for (int y = 1; y < map.Height - 1; y++)
                {
                    if ((IsUnsetRoad(1, y)) && (IsUnsetRoadOrError(1, y + 1)) && (IsUnsetRoadOrError(1, y - 1)) && (!IsUnsetRoad(2, y)))
                    {
                        SetTileType(1, y, "MAPGEN_ERROR", 0x00);
                    }
                    if ((IsUnsetRoad(map.Width - 2, y)) && (IsUnsetRoadOrError(map.Width - 2, y + 1)) && (IsUnsetRoadOrError(map.Width - 2, y - 1)) && (!IsUnsetRoad(map.Width - 3, y)))
                    {
                        SetTileType(map.Width - 2, y, "MAPGEN_ERROR", 0x00);
                    }
                }
                // FixRoads turns these markers into grass, leaving a single road along each edge.
                currentState = MapGenState.FixRoads;
            }
            else if (currentState == MapGenState.FixRoads)
            {
                // Turns every marker left by ScanRoads into grass. Only the second and
                // second-to-last rows and columns are checked, because ScanRoads marks nothing
                // else.
                for (int x = 1; x < map.Width - 1; x++)
                {
                    if (IsTileType(x, 1, "MAPGEN_ERROR"))
                    {
                        SetTileType(x, 1, "MAPGEN_GRASS", 0x00);
                    }
                    if (IsTileType(x, map.Height - 2, "MAPGEN_ERROR"))
                    {
                        SetTileType(x, map.Height - 2, "MAPGEN_GRASS", 0x00);
                    }
                }
                for (int y = 1; y < map.Height - 1; y++)
                {
                    if (IsTileType(1, y, "MAPGEN_ERROR"))
                    {
                        SetTileType(1, y, "MAPGEN_GRASS", 0x00);
                    }
                    if (IsTileType(map.Width - 2, y, "MAPGEN_ERROR"))
                    {
                        SetTileType(map.Width - 2, y, "MAPGEN_GRASS", 0x00);
                    }
                }
                currentState = MapGenState.ScanBlocks;
            }
            else if (currentState == MapGenState.ScanBlocks)
            {
                // Visits every interior tile once in random order. A tile whose whole 3x3
                // neighbourhood is still grass gets a new road: it and the shortest straight grass
                // run from it are marked ERROR. Later tiles in the same pass then see the cut as
                // non-grass, and FixBlocks turns the markers into road.
                int cX = 0;
                int cY = 0;
                int dirX = 0;
                int dirY = 0;
                List<DALROVIKPoint> points = new List<DALROVIKPoint>();
                for (int x = 1; x < map.Width - 1; x++)
                {
                    for (int y = 1; y < map.Height - 1; y++)
                    {
                        points.Add(new DALROVIKPoint(x, y));
                    }
                }
                // The random order decides which blocks are cut first and so where later cuts can
                // still fit.
                DALROVIKRand.Rand.Shuffle(points);
                while (points.Count > 0)
                {
                    DALROVIKPoint point = points[0];
                    // Interior points run from 1 to Width-2 and Height-2, so all eight neighbours
                    // lie on the grid.
                    if ((IsTileType(point.X, point.Y, "MAPGEN_GRASS")) && (IsTileType(point.X + 1, point.Y, "MAPGEN_GRASS")) && (IsTileType(point.X - 1, point.Y, "MAPGEN_GRASS")) && (IsTileType(point.X, point.Y + 1, "MAPGEN_GRASS")) && (IsTileType(point.X, point.Y - 1, "MAPGEN_GRASS")) && (IsTileType(point.X - 1, point.Y + 1, "MAPGEN_GRASS")) && (IsTileType(point.X + 1, point.Y + 1, "MAPGEN_GRASS")) && (IsTileType(point.X - 1, point.Y - 1, "MAPGEN_GRASS")) && (IsTileType(point.X + 1, point.Y - 1, "MAPGEN_GRASS")))
                    {
                        SetTileType(point.X, point.Y, "MAPGEN_ERROR", 0x00);

                        // Tracks the best run so far. East is measured first and always taken;
                        // west, south and north then replace it when shorter, with a coin flip on
                        // a tie. E.g. with runs of east 3, west 1, south 1 and north 4, west
                        // replaces east, then south ties and wins half the time.
                        int rClear = int.MaxValue;
                        int rDirX = 0;
                        int rDirY = 0;

                        int clear = 0;
                        dirX = 1;
                        dirY = 0;
                        cX = point.X + dirX;
                        cY = point.Y + dirY;
                        // Counts grass tiles with Data 0 beyond the point; the walk stops at the
                        // first other tile, at the latest the border road.
                        while (IsTileType(cX, cY, "MAPGEN_GRASS", 0x00))
                        {
                            clear++;
                            cX += dirX;
                            cY += dirY;
                        }
                        rClear = clear;
                        rDirX = dirX;
                        rDirY = dirY;

                        clear = 0;
                        dirX = -1;
                        dirY = 0;
                        cX = point.X + dirX;
                        cY = point.Y + dirY;
                        while (IsTileType(cX, cY, "MAPGEN_GRASS", 0x00))
                        {
                            clear++;
                            cX += dirX;
                            cY += dirY;
                        }
                        if ((clear < rClear) || ((clear == rClear) && (DALROVIKRand.Rand.CoinFlip())))
                        {
                            rClear = clear;
                            rDirX = dirX;
                            rDirY = dirY;
                        }

                        clear = 0;
                        dirX = 0;
                        dirY = 1;
                        cX = point.X + dirX;
                        cY = point.Y + dirY;
                        while (IsTileType(cX, cY, "MAPGEN_GRASS", 0x00))
                        {
                            clear++;
                            cX += dirX;
                            cY += dirY;
                        }
                        if ((clear < rClear) || ((clear == rClear) && (DALROVIKRand.Rand.CoinFlip())))
                        {
                            rClear = clear;
                            rDirX = dirX;
                            rDirY = dirY;
                        }

                        clear = 0;
                        dirX = 0;
                        dirY = -1;
                        cX = point.X + dirX;
                        cY = point.Y + dirY;
                        while (IsTileType(cX, cY, "MAPGEN_GRASS", 0x00))
                        {
                            clear++;
                            cX += dirX;
                            cY += dirY;
                        }
                        if ((clear < rClear) || ((clear == rClear) && (DALROVIKRand.Rand.CoinFlip())))
                        {
                            rClear = clear;
                            rDirX = dirX;
                            rDirY = dirY;
                        }

                        dirX = rDirX;
                        dirY = rDirY;
                        cX = point.X + dirX;
                        cY = point.Y + dirY;
                        // Paints the chosen run; the walk stops at the same tile that ended its
                        // count.
                        while (IsTileType(cX, cY, "MAPGEN_GRASS", 0x00))
                        {
                            SetTileType(cX, cY, "MAPGEN_ERROR", 0x00);

                            cX += dirX;
                            cY += dirY;
                        }
                    }
                    // Removing from the front keeps the shuffled order; the loop ends once every
                    // point has been tried.
                    points.RemoveAt(0);
                }
                currentState = MapGenState.ScanPause;
                pause = 0;
            }
            else if (currentState == MapGenState.ScanPause)
            {
                // Does nothing else, so the ERROR cuts stay on the grid for these calls before
                // FixBlocks turns them into road.
                pause++;
                if (pause > pauseSteps)
                {
                    currentState = MapGenState.FixBlocks;
                }
            }
            else if (currentState == MapGenState.FixBlocks)
            {
                // Converts every interior ERROR tile into road with Data 0.
                for (int x = 1; x < map.Width - 1; x++)
                {
                    for (int y = 1; y < map.Height - 1; y++)
                    {
                        if (IsTileType(x, y, "MAPGEN_ERROR"))
                        {
                            SetTileType(x, y, "MAPGEN_ROAD", 0x00);
                        }
                    }
                }
                currentState = MapGenState.AddHouses;
            }
            else if (currentState == MapGenState.AddHouses)
            {
                // Gives each grass tile a type from its zone: 0 becomes house, 1 building, and 2
                // stays grass. A grass tile with no zone entry becomes ERROR, and any other zone
                // value leaves the tile as grass.
                for (int x = 1; x < map.Width - 1; x++)
                {
                    for (int y = 1; y < map.Height - 1; y++)
                    {
                        if (IsTileType(x, y, "MAPGEN_GRASS"))
                        {
                            int houseOrCommercial = DALROVIKRand.Rand.Between(0, 100);
                            DALROVIKPoint point = new DALROVIKPoint(x, y);
                            int zone;
                            if (zones.TryGetValue(point, out zone))
                            {
                                if (zone == 0)
                                {
                                    SetTileType(x, y, "MAPGEN_HOUSE", 0x00);
                                }
                                else if (zone == 1)
                                {
                                    SetTileType(x, y, "MAPGEN_BUILDING", 0x00);
                                }
                                else if (zone == 2)
                                {
                                    SetTileType(x, y, "MAPGEN_GRASS", 0x00);
                                }
                            }
                            else
                            {
                                SetTileType(x, y, "MAPGEN_ERROR", 0x00);
                            }
                        }
                    }
                }
                currentState = MapGenState.BuildRoads;
            }
            else if (currentState == MapGenState.BuildRoads)
            {
                // Writes a neighbour code into the Data of each road tile. The code string lists
                // north, south, east and west in that order, with 2 for a road neighbour and 0
                // otherwise; e.g. road above and to the east only gives 2020. The sixteen branches
                // cover every combination, so each visited road tile gets a code that
                // CreateMapFromTemplate later decodes.
                bool clearNorth = false;
                bool clearSouth = false;
                bool clearEast = false;
                bool clearWest = false;
                for (int x = 0; x < map.Width; x++)
                {
                    for (int y = 0; y < map.Height; y++)
                    {
                        // Every road still has Data 0 here, since each SetTileType call passes 0.
                        // The neighbour tests compare only the terrain id, so codes already
                        // written earlier in this loop do not change later results. The bounds
                        // tests short-circuit before any off-grid index.
                        if (IsTileType(x, y, "MAPGEN_ROAD", 0x00))
                        {
                            clearNorth = (y > 0) && IsTileType(x, y - 1, "MAPGEN_ROAD");
                            clearSouth = (y < map.Height - 1) && IsTileType(x, y + 1, "MAPGEN_ROAD");
                            clearWest = (x > 0) && IsTileType(x - 1, y, "MAPGEN_ROAD");
                            clearEast = (x < map.Width - 1) && IsTileType(x + 1, y, "MAPGEN_ROAD");

                            if ((!clearNorth) && (clearSouth) && (clearEast) && (!clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("0220"));
                            }
                            else if ((!clearNorth) && (clearSouth) && (!clearEast) && (clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("0202"));
                            }
                            else if ((clearNorth) && (!clearSouth) && (clearEast) && (clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("2022"));
                            }
                            else if ((!clearNorth) && (clearSouth) && (clearEast) && (clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("0222"));
                            }
                            else if ((!clearNorth) && (!clearSouth) && (clearEast) && (clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("0022"));
                            }
                            else if ((clearNorth) && (clearSouth) && (clearEast) && (clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("2222"));
                            }
                            else if ((!clearNorth) && (clearSouth) && (!clearEast) && (!clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("0200"));
                            }
                            else if ((!clearNorth) && (!clearSouth) && (!clearEast) && (clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("0002"));
                            }
                            else if ((clearNorth) && (!clearSouth) && (clearEast) && (!clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("2020"));
                            }
                            else if ((clearNorth) && (!clearSouth) && (!clearEast) && (clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("2002"));
                            }
                            else if ((clearNorth) && (clearSouth) && (clearEast) && (!clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("2220"));
                            }
                            else if ((clearNorth) && (clearSouth) && (!clearEast) && (clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("2202"));
                            }
                            else if ((clearNorth) && (clearSouth) && (!clearEast) && (!clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("2200"));
                            }
                            else if ((!clearNorth) && (!clearSouth) && (!clearEast) && (!clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("0000"));
                            }
                            else if ((clearNorth) && (!clearSouth) && (!clearEast) && (!clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("2000"));
                            }
                            else if ((!clearNorth) && (!clearSouth) && (clearEast) && (!clearWest))
                            {
                                SetTileData(x, y, DALROVIKMath.FromBase3("0020"));
                            }
                        }
                    }
                }
                // Ends the template; later GenerateStep calls return at once.
                doneWithTemplate = true;
            }
        }
        /// <summary>
        /// A road whose Data is 0; before the BuildRoads stage every road tile matches.
        /// </summary>
        private bool IsUnsetRoad(int x, int y)
        {
            return IsTileType(x, y, "MAPGEN_ROAD", 0x00);
        }
        /// <summary>
        /// Like IsUnsetRoad, but also accepts an ERROR tile with any Data. It has no bounds check;
        /// ScanRoads only passes coordinates on the grid.
        /// </summary>
        private bool IsUnsetRoadOrError(int x, int y)
        {
            return (IsUnsetRoad(x, y)) || (map.MapTiles[x, y].TerrainTile.Definition.Id == "MAPGEN_ERROR");
        }
        /// <summary>
        /// Matches both the terrain id and the Data byte.
        /// </summary>
        private bool IsTileType(int x, int y, string type, byte data)
        {
            return (map.MapTiles[x, y].TerrainTile.Definition.Id == type) && (map.MapTiles[x, y].TerrainTile.Data == data);
        }
        /// <summary>
        /// Matches the terrain id only, whatever the Data.
        /// </summary>
        private bool IsTileType(int x, int y, string type)
        {
            return (map.MapTiles[x, y].TerrainTile.Definition.Id == type);
        }
        /// <summary>
        /// Tests the neighbour one step in the given direction, where north is y-1 and east is x+1.
        /// A neighbour off the grid returns false instead of indexing outside the array.
        /// </summary>
        private bool IsTileType(DALROVIKDirection direction, int x, int y, string type)
        {
            int rx = 0;
            int ry = 0;
            switch (direction)
            {
                case DALROVIKDirection.N:
                    rx = x;
                    ry = y - 1;
                    break;
                case DALROVIKDirection.S:
                    rx = x;
                    ry = y + 1;
                    break;
                case DALROVIKDirection.E:
                    rx = x + 1;
                    ry = y;
                    break;
                case DALROVIKDirection.W:
                    rx = x - 1;
                    ry = y;
                    break;
            }
            if (rx < 0 || ry < 0 || rx > map.Width - 1 || ry > map.Height - 1)
            {
                return false;
            }
            return (map.MapTiles[rx, ry].TerrainTile.Definition.Id == type);
        }
        /// <summary>
        /// Reads a tile's terrain id; CreateMapFromTemplate uses this and GetTileData to choose
        /// each block.
        /// </summary>
        private string GetTileType(int x, int y)
        {
            return map.MapTiles[x, y].TerrainTile.Definition.Id;
        }
        private byte GetTileData(int x, int y)
        {
            return map.MapTiles[x, y].TerrainTile.Data;
        }
        /// <summary>
        /// Replaces the tile's terrain instance with a new one built from the loaded definition for
        /// type, then sets its Data. Every type change in this class goes through here.
        /// </summary>
        private void SetTileType(int x, int y, string type, byte data)
        {
            map.MapTiles[x, y].TerrainTile = new DALROVIKInstanceTerrain(map, LoadedData.Terrain[type], x, y);
            map.MapTiles[x, y].TerrainTile.Data = data;
        }
        /// <summary>
        /// Changes Data but keeps the current terrain instance and type; BuildRoads uses it so
        /// roads stay roads while gaining a code.
        /// </summary>
        private void SetTileData(int x, int y, byte data)
        {
            map.MapTiles[x, y].TerrainTile.Data = data;
        }

        /// <summary>
        /// Runs one split and redraw without touching currentState, so it works outside the
        /// GenerateStep sequence.
        /// </summary>
        public void GenerateBaseMap()
        {
            rootCell.SplitCells();
            BuildBaseMap();
        }

        /// <summary>
        /// Redraws the grid from the cell rectangles. In each rectangle the top row and left column
        /// become road and the rest grass, and every tile records the rectangle's zone; e.g. a
        /// 5-by-4 rectangle at (0,0) gives 8 road tiles and 12 grass tiles. Right and bottom edges
        /// come from a neighbouring rectangle's road or, at the map edge, from FillRoads.
        /// </summary>
        public void BuildBaseMap()
        {
            List<ZoneRect> zoneList = new List<ZoneRect>();
            // Cleared first because Dictionary.Add throws on a duplicate key and this runs on
            // every Base step; for the same reason, the rectangles from Get must not overlap.
            zones.Clear();
            rootCell.Get(zoneList);
            foreach (ZoneRect rect in zoneList)
            {
                for (int x = rect.X; x < rect.X + rect.Width; x++)
                {
                    for (int y = rect.Y; y < rect.Y + rect.Height; y++)
                    {
                        if ((x == rect.X) || (y == rect.Y))
                        {
                            zones.Add(new DALROVIKPoint(x, y), rect.Zone);
                            SetTileType(x, y, "MAPGEN_ROAD", 0x00);
                        }
                        else
                        {
                            zones.Add(new DALROVIKPoint(x, y), rect.Zone);
                            SetTileType(x, y, "MAPGEN_GRASS", 0x00);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands each grid tile into a templateWidth by templateHeight block of a new map. Road
        /// tiles turn their Data code back into a 0/1 string, with 2 becoming 1, and take the road
        /// template of that name. Houses and buildings take a random template rotated toward a
        /// neighbouring road, and every other type, ERROR included, becomes PARK. It reads the
        /// codes from the BuildRoads stage, so it belongs after DoneWithTemplate.
        /// </summary>
        public DALROVIKMap CreateMapFromTemplate()
        {
            // Shared by all house and building tiles and kept between them. The last facing is
            // reused when it also borders a road, and it stays unchanged when no side has a road.
            DALROVIKDirection direction = DALROVIKDirection.N;
            List<DALROVIKDirection> directions = new List<DALROVIKDirection>();
            directions.Add(DALROVIKDirection.N);
            directions.Add(DALROVIKDirection.S);
            directions.Add(DALROVIKDirection.E);
            directions.Add(DALROVIKDirection.W);
            int pX;
            int pY = 0;
            // E.g. a 20-by-15 grid with 8-by-8 templates gives a 160-by-120 map.
            int width = map.Width * LoadedData.TemplateFile.TemplateWidth;
            int height = map.Height * LoadedData.TemplateFile.TemplateHeight;
            int templateWidth = LoadedData.TemplateFile.TemplateWidth;
            int templateHeight = LoadedData.TemplateFile.TemplateHeight;
            DALROVIKMap outMap = new DALROVIKMap(width, height);

            // The same codes BuildRoads writes; each name uses 1 where its code uses 2.
            byte dir0110 = DALROVIKMath.FromBase3("0220");
            byte dir0101 = DALROVIKMath.FromBase3("0202");
            byte dir1011 = DALROVIKMath.FromBase3("2022");
            byte dir0111 = DALROVIKMath.FromBase3("0222");
            byte dir0011 = DALROVIKMath.FromBase3("0022");
            byte dir1111 = DALROVIKMath.FromBase3("2222");
            byte dir0100 = DALROVIKMath.FromBase3("0200");
            byte dir0001 = DALROVIKMath.FromBase3("0002");
            byte dir1010 = DALROVIKMath.FromBase3("2020");
            byte dir1001 = DALROVIKMath.FromBase3("2002");
            byte dir1110 = DALROVIKMath.FromBase3("2220");
            byte dir1101 = DALROVIKMath.FromBase3("2202");
            byte dir1100 = DALROVIKMath.FromBase3("2200");
            byte dir0000 = DALROVIKMath.FromBase3("0000");
            byte dir1000 = DALROVIKMath.FromBase3("2000");
            byte dir0010 = DALROVIKMath.FromBase3("0020");

            DALROVIKTemplate template;
            string type;
            DALROVIKMapSpace[,] spaces;
            for (int x = 0; x < map.Width; x++)
            {
                for (int y = 0; y < map.Height; y++)
                {
                    type = GetTileType(x, y);
                    if (type == "MAPGEN_ROAD")
                    {
                        byte data = GetTileData(x, y);
                        // Fallback for a Data value that matches none of the sixteen codes.
                        string dir = "1111";
                        if (data == dir0110)
                        {
                            dir = "0110";
                        }
                        else if (data == dir0101)
                        {
                            dir = "0101";
                        }
                        else if (data == dir1011)
                        {
                            dir = "1011";
                        }
                        else if (data == dir0111)
                        {
                            dir = "0111";
                        }
                        else if (data == dir0011)
                        {
                            dir = "0011";
                        }
                        else if (data == dir1111)
                        {
                            dir = "1111";
                        }
                        else if (data == dir0100)
                        {
                            dir = "0100";
                        }
                        else if (data == dir0001)
                        {
                            dir = "0001";
                        }
                        else if (data == dir1010)
                        {
                            dir = "1010";
                        }
                        else if (data == dir1001)
                        {
                            dir = "1001";
                        }
                        else if (data == dir1110)
                        {
                            dir = "1110";
                        }
                        else if (data == dir1101)
                        {
                            dir = "1101";
                        }
                        else if (data == dir1100)
                        {
                            dir = "1100";
                        }
                        else if (data == dir0000)
                        {
                            dir = "0000";
                        }
                        else if (data == dir1000)
                        {
                            dir = "1000";
                        }
                        else if (data == dir0010)
                        {
                            dir = "0010";
                        }
                        // The key is ROAD_ plus the decoded string, e.g. ROAD_1010 for a road that
                        // connects north and east.
                        spaces = DALROVIKMapSpace.CopyArray(LoadedData.TemplateFile.Roads["ROAD_" + dir].MapSpaces);
                    }
                    else if (type == "MAPGEN_HOUSE")
                    {
                        template = LoadedData.TemplateFile.GetRandomHouse();
                        // Keeps the previous facing if it also borders a road; otherwise it tries
                        // the four directions in random order and takes the first that has a road.
                        if (!IsTileType(direction, x, y, "MAPGEN_ROAD"))
                        {
                            DALROVIKRand.Rand.Shuffle(directions);
                            for (int i = 0; i < directions.Count; i++)
                            {
                                if (IsTileType(directions[i], x, y, "MAPGEN_ROAD"))
                                {
                                    direction = directions[i];
                                    break;
                                }
                            }
                        }
                        spaces = DALROVIKMapSpace.RotateArray(template.MapSpaces, direction);
                    }
                    else if (type == "MAPGEN_BUILDING")
                    {
                        template = LoadedData.TemplateFile.GetRandomCommercial();
                        if (!IsTileType(direction, x, y, "MAPGEN_ROAD"))
                        {
                            DALROVIKRand.Rand.Shuffle(directions);
                            for (int i = 0; i < directions.Count; i++)
                            {
                                if (IsTileType(directions[i], x, y, "MAPGEN_ROAD"))
                                {
                                    direction = directions[i];
                                    break;
                                }
                            }
                        }
                        spaces = DALROVIKMapSpace.RotateArray(template.MapSpaces, direction);
                    }
                    else
                    {
                        // Grass, ERROR and any other type all become the PARK template.
                        template = LoadedData.TemplateFile.Houses["PARK"];
                        spaces = DALROVIKMapSpace.CopyArray(template.MapSpaces);
                    }

                    // Places template cell (i,j) of grid tile (x,y) at (templateWidth*x+i,
                    // templateHeight*y+j); e.g. with 8-wide templates, tile x=2 fills columns 16
                    // to 23.
                    for (int i = 0; i < templateWidth; i++)
                    {
                        pX = (templateWidth * x) + i;
                        for (int j = 0; j < templateHeight; j++)
                        {
                            pY = (templateHeight * y) + j;
                            outMap.MapTiles[pX, pY] = spaces[i, j];
                        }
                    }
                }
            }
            doneWithMap = true;
            // Connect runs only after every block is placed, so it sees the complete map.
            outMap.Connect();
            return outMap;
        }
    }
}
