/*
 * Turns a set of room rectangles into a grid of typed squares, then writes matching terrain tiles
 * into a DALROVIKMap. The constructor stamps each room node's rectangle onto the grid.
 * CheckOutSideTiles casts straight rays from every Unchecked square to split squares open to the
 * outside from squares shut in by rooms. WallItOff, PlantGrass, CalcWallData and ConvertToLivingRoom
 * then rewrite square types in place on the shared RoomSquares grid. Draw reads the final square
 * types and wall data, so it gives finished tiles only after the passes it depends on have run.
 */
using DALROVIK.Console;
using DALROVIK.GameData;
using DALROVIK.Instance;
using DALROVIK.Mapping;
using DALROVIK.Util;

using System.Collections.Generic;

namespace DALROVIK.Mapping.MapGeneration.Building
{
    class BuildingMap
    {
        public int Width;
        public int Height;

        /// <summary>
        /// Indexed [x, y] with 0 &lt;= x &lt; Width and 0 &lt;= y &lt; Height; every pass below
        /// reads and rewrites these squares in place.
        /// </summary>
        public RoomMapSquare[,] RoomSquares;

        List<RoomNode> savedNodes;

        /// <summary>
        /// Building-wide room definitions, used by Draw to pick the floor data for each RoomType;
        /// this is not the same thing as the per-square wallData field that CalcWallData writes.
        /// </summary>
        RoomData roomData;

        /// <summary>
        /// Id of the last LivingRoom node passed to the constructor, or 0 if there was none;
        /// ConvertToLivingRoom assigns it to leftover enclosed squares.
        /// </summary>
        int livingRoomId;

        /// <summary>
        /// Every node's Bounds must lie inside w by h, or the stamping loop indexes past the grid;
        /// where nodes overlap, the node that comes later in the list wins.
        /// </summary>
        public BuildingMap(int w, int h, List<RoomNode> nodes, RoomData data)
        {
            roomData = data;
            savedNodes = nodes;
            Width = w;
            Height = h;

            RoomSquares = new RoomMapSquare[Width, Height];
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    RoomSquares[x, y] = new RoomMapSquare(this, x, y);
                    // -1000 marks a square that belongs to no room, so WallItOff sees a RoomId
                    // change wherever a room meets unclaimed ground.
                    RoomSquares[x, y].RoomId = -1000;
                }
            }

            // Only room squares get a SquareType here; the rest keep whatever type RoomMapSquare
            // starts them with.
            foreach (RoomNode node in nodes)
            {
                if (node.RoomType == RoomType.LivingRoom)
                {
                    livingRoomId = node.Id;
                }
                for (int x = node.Bounds.X; x < node.Bounds.X + node.Bounds.Width; x++)
                {
                    for (int y = node.Bounds.Y; y < node.Bounds.Y + node.Bounds.Height; y++)
                    {
                        RoomSquares[x, y].SquareType = SquareType.Room;
                        RoomSquares[x, y].RoomType = node.RoomType;
                        RoomSquares[x, y].RoomId = node.Id;
                    }
                }
            }
        }
        /// <summary>
        /// Returns false when no square is Unchecked, and true after classifying them all. Each
        /// Unchecked square is either turned to Outside along an escaping ray or marked
        /// InsideError.
        /// </summary>
        public bool CheckOutSideTiles()
        {
            // find unchecked squares
            List<DALROVIKPoint> uncheckedSquares = new List<DALROVIKPoint>();
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (RoomSquares[x, y].SquareType == SquareType.Unchecked)
                    {
                        uncheckedSquares.Add(new DALROVIKPoint(x, y));
                    }
                }
            }

            if (uncheckedSquares.Count > 0)
            {
                // check tiles, see if we find outside
                bool hitARoom = false;
                bool outside = false;
                // Holds every square a ray passed over, starting square included, so one escaping
                // ray can mark the whole run as Outside at once.
                List<DALROVIKPoint> savedPoints = new List<DALROVIKPoint>();
                DALROVIKPoint current;
                int x, y, xMod, yMod;
                while (uncheckedSquares.Count > 0)
                {
                    current = uncheckedSquares[0];
                    // An earlier square's ray may already have turned this one Outside; in that
                    // case no rays are cast from it.
                    if (RoomSquares[current.X, current.Y].SquareType == SquareType.Unchecked)
                    {
                        hitARoom = false;
                        outside = false;

                        // east
                        x = current.X;
                        y = current.Y;
                        xMod = 1;
                        yMod = 0;
                        // The ray walks only through Unchecked squares. Leaving the grid or
                        // reaching an Empty square means it escaped to the outside. Any other
                        // type, such as a room, blocks it.
                        while (!hitARoom)
                        {
                            savedPoints.Add(new DALROVIKPoint(x, y));
                            x += xMod;
                            y += yMod;

                            if ((x < 0 || x > Width - 1) || (y < 0 || y > Height - 1))
                            {
                                outside = true;
                                hitARoom = true;
                            }
                            else
                            {
                                if (RoomSquares[x, y].SquareType == SquareType.Empty)
                                {
                                    outside = true;
                                    hitARoom = true;
                                }
                                else if (RoomSquares[x, y].SquareType != SquareType.Unchecked)
                                {
                                    hitARoom = true;
                                    outside = false;
                                }
                            }
                        }
                        // Example: from (2,5) eastward, Unchecked squares at x=3 and x=4 and then
                        // the grid edge give saved points x=2..4, and all three become Outside.
                        if (outside)
                        {
                            foreach (DALROVIKPoint p in savedPoints)
                            {
                                RoomSquares[p.X, p.Y].SquareType = SquareType.Outside;
                            }
                        }
                        // The list must be emptied after every ray, or squares from a blocked ray
                        // would be marked by a later one. The west, south and north rays are tried
                        // only while no earlier ray has escaped.
                        savedPoints.Clear();

                        // west
                        if(!outside)
                        {
                            hitARoom = false;
                            outside = false;
                            x = current.X;
                            y = current.Y;
                            xMod = -1;
                            yMod = 0;
                            while (!hitARoom)
                            {
                                savedPoints.Add(new DALROVIKPoint(x, y));
                                x += xMod;
                                y += yMod;

                                if ((x < 0 || x > Width - 1) || (y < 0 || y > Height - 1))
                                {
                                    outside = true;
                                    hitARoom = true;
                                }
                                else
                                {
                                    if (RoomSquares[x, y].SquareType == SquareType.Empty)
                                    {
                                        outside = true;
                                        hitARoom = true;
                                    }
                                    else if (RoomSquares[x, y].SquareType != SquareType.Unchecked)
                                    {
                                        hitARoom = true;
                                        outside = false;
                                    }
                                }
                            }
                            if (outside)
                            {
                                foreach (DALROVIKPoint p in savedPoints)
                                {
                                    RoomSquares[p.X, p.Y].SquareType = SquareType.Outside;
                                }
                            }
                            savedPoints.Clear();
                        }

                        // south
                        if(!outside)
                        {
                            hitARoom = false;
                            outside = false;
                            x = current.X;
                            y = current.Y;
                            xMod = 0;
                            yMod = 1;
                            while (!hitARoom)
                            {
                                savedPoints.Add(new DALROVIKPoint(x, y));
                                x += xMod;
                                y += yMod;

                                if ((x < 0 || x > Width - 1) || (y < 0 || y > Height - 1))
                                {
                                    outside = true;
                                    hitARoom = true;
                                }
                                else
                                {
                                    if (RoomSquares[x, y].SquareType == SquareType.Empty)
                                    {
                                        outside = true;
                                        hitARoom = true;
                                    }
                                    else if (RoomSquares[x, y].SquareType != SquareType.Unchecked)
                                    {
                                        hitARoom = true;
                                        outside = false;
                                    }
                                }
                            }
                            if (outside)
                            {
                                foreach (DALROVIKPoint p in savedPoints)
                                {
                                    RoomSquares[p.X, p.Y].SquareType = SquareType.Outside;
                                }
                            }
                            savedPoints.Clear();
                        }

                        // north
                        if(!outside)
                        {
                            hitARoom = false;
                            outside = false;
                            x = current.X;
                            y = current.Y;
                            xMod = 0;
                            yMod = -1;
                            while (!hitARoom)
                            {
                                savedPoints.Add(new DALROVIKPoint(x, y));
                                x += xMod;
                                y += yMod;

                                if ((x < 0 || x > Width - 1) || (y < 0 || y > Height - 1))
                                {
                                    outside = true;
                                    hitARoom = true;
                                }
                                else
                                {
                                    if (RoomSquares[x, y].SquareType == SquareType.Empty)
                                    {
                                        outside = true;
                                        hitARoom = true;
                                    }
                                    else if (RoomSquares[x, y].SquareType != SquareType.Unchecked)
                                    {
                                        hitARoom = true;
                                        outside = false;
                                    }
                                }
                            }
                            if (outside)
                            {
                                foreach (DALROVIKPoint p in savedPoints)
                                {
                                    RoomSquares[p.X, p.Y].SquareType = SquareType.Outside;
                                }
                            }
                            savedPoints.Clear();
                        }

                        // All four rays were blocked, so the square is enclosed by non-empty
                        // squares on every side.
                        if(!outside)
                        {
                            RoomSquares[current.X, current.Y].SquareType = SquareType.InsideError;
                        }
                    }

                    // Entries are removed one at a time from the front, so the list shrinks to
                    // empty and ends the loop even for squares that were skipped.
                    uncheckedSquares.RemoveAt(0);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A square becomes a wall when its left or upper neighbour has a different RoomId, unless
        /// the square is a Hallway. Walls therefore sit on the right and lower side of each
        /// boundary, and hallways stay open.
        /// </summary>
        public void WallItOff()
        {
            for (int y = 0; y < Height; y++)
            {
                for (int x = 1; x < Width; x++)
                {
                    // Example: a room with Id 2 spanning x=3..6 on ground marked -1000 gets walls
                    // at x=3, inside the room, and at x=7, just outside it.
                    if(RoomSquares[x-1,y].RoomId != RoomSquares[x,y].RoomId &&
                       RoomSquares[x,y].RoomType != RoomType.Hallway)
                    {
                        RoomSquares[x, y].SquareType = SquareType.Wall;
                    }
                }
            }
            
            for (int x = 0; x < Width; x++)
            {
                for (int y = 1; y < Height; y++)
                {
                    if (RoomSquares[x, y - 1].RoomId != RoomSquares[x, y].RoomId &&
                       RoomSquares[x, y].RoomType != RoomType.Hallway)
                    {
                        RoomSquares[x, y].SquareType = SquareType.Wall;
                    }
                }
            }

            // do diagonals.
            for (int x = 0; x < Width; x++)
            {
                // Only the down-right neighbour is checked, and only from Room squares, to close
                // corners that the horizontal and vertical passes leave open.
                for (int y = 1; y < Height; y++)
                {
                    if (RoomSquares[x, y].SquareType == SquareType.Room &&
                       x + 1 < Width && y + 1 < Height && RoomSquares[x+1, y + 1].RoomId != RoomSquares[x, y].RoomId)
                    {
                        RoomSquares[x + 1, y + 1].SquareType = SquareType.Wall;
                    }
                }
            }

        }

        /// <summary>
        /// Only Empty squares turn to grass; Outside and InsideError squares stay as they are.
        /// </summary>
        public void PlantGrass()
        {
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if(RoomSquares[x,y].SquareType == SquareType.Empty)
                    {
                        RoomSquares[x, y].SquareType = SquareType.Grass;
                    }
                }
            }
        }

        /// <summary>
        /// Must run after WallItOff, since it looks only at squares already typed Wall. Squares
        /// past the grid edge count as non-walls.
        /// </summary>
        public void CalcWallData()
        {
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (RoomSquares[x, y].SquareType == SquareType.Wall)
                    {
                        // Builds one digit per neighbour in the order north, south, east, west,
                        // using 1 for a wall and 0 otherwise; for example, walls only above and
                        // below give "1100".
                        string data = "";
                        if (y-1>=0 && RoomSquares[x, y - 1].SquareType == SquareType.Wall)
                        {
                            data += "1";
                        }
                        else
                        {
                            data += "0";
                        }
                        if (y + 1 < Height && RoomSquares[x, y + 1].SquareType == SquareType.Wall)
                        {
                            data += "1";
                        }
                        else
                        {
                            data += "0";
                        }
                        if (x + 1 < Width && RoomSquares[x + 1, y].SquareType == SquareType.Wall)
                        {
                            data += "1";
                        }
                        else
                        {
                            data += "0";
                        }
                        if (x - 1 >= 0 && RoomSquares[x - 1, y].SquareType == SquareType.Wall)
                        {
                            data += "1";
                        }
                        else
                        {
                            data += "0";
                        }

                        // Draw treats a stored value of 0 as a lone wall and anything else as a
                        // connected wall.
                        RoomSquares[x, y].wallData = DALROVIKMath.FromBase3(data);

                    }
                }
            }
        }

        /// <summary>
        /// Turns every InsideError square into living-room floor with livingRoomId. The walls
        /// already set are left untouched.
        /// </summary>
        public void ConvertToLivingRoom()
        {
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (RoomSquares[x, y].SquareType == SquareType.InsideError)
                    {
                        RoomSquares[x, y].SquareType = SquareType.Room;
                        RoomSquares[x, y].RoomType = RoomType.LivingRoom;
                        RoomSquares[x, y].RoomId = livingRoomId;
                    }
                }
            }
        }

        /// <summary>
        /// Every grid square maps to the tile at the same x and y, so the map must be at least
        /// Width by Height. Square types not listed in the switch, such as Empty, leave the map
        /// tile as it was.
        /// </summary>
        public void Draw(DALROVIKMap map)
        {
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    switch (RoomSquares[x, y].SquareType)
                    {
                        case SquareType.Unchecked:
                            SetTileType(map, x, y, "DEFAULT", 0);
                            break;
                        case SquareType.Wall:
                            if(RoomSquares[x,y].wallData==0)
                                SetTileType(map, x, y, "ROOM_WALL", 0);
                            else
                                SetTileType(map, x, y, "ROOM_WALL_CONNECTED", RoomSquares[x, y].wallData);
                            break;
                        case SquareType.Outside:
                            SetTileType(map, x, y, "OUTSIDE_GOOD", 0);
                            break;
                        case SquareType.InsideError:
                            SetTileType(map, x, y, "INSIDE_BAD", 0);
                            break;
                        case SquareType.Grass:
                            SetTileType(map, x, y, "TERRAIN_GRASS", 0);
                            break;
                        case SquareType.Room:
                            // Floor data comes from the definition for the square's RoomType, so
                            // every RoomType used by a node needs an entry in RoomDefinitions.
                            SetTileType(map, x, y, "ROOM_FLOOR", roomData.RoomDefinitions[RoomSquares[x, y].RoomType].RoomData);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the terrain instance outright with a new one built from the named terrain
        /// definition, then stores the extra data byte on it.
        /// </summary>
        void SetTileType(DALROVIKMap map, int x, int y, string type, byte data)
        {
            map.MapTiles[x, y].TerrainTile = new DALROVIKInstanceTerrain(map, LoadedData.Terrain[type], x, y);
            map.MapTiles[x, y].TerrainTile.Data = data;
        }
    }
}
