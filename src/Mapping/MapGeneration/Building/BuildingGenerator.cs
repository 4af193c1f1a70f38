/*
 * Builds a house on the map as a state machine that advances one small step per StepIt call and
 * redraws the map after each step. A random layout is chosen and its root room placed. Each
 * further room starts at a corner of its parent or the root and is flocked apart from the others,
 * and then the whole group slides tile by tile to the map's centre. All rooms are then smooshed
 * diagonally together, centred again and pulled toward the centre. A BuildingMap takes over for
 * the remaining stages, and pauseCounter holds some of them for a fixed number of steps.
 */
using System;
using System.Collections.Generic;
using DALROVIK.GameData;
using DALROVIK.Instance;
using DALROVIK.Util;

namespace DALROVIK.Mapping.MapGeneration.Building
{
    class BuildingGenerator
    {
        /// <summary>
        /// Source of the house layouts and of each room type's MinSize, MaxSize and RoomData byte.
        /// </summary>
        private RoomData roomData;
        /// <summary>
        /// Target map; it is cleared and fully redrawn at the end of every StepIt call.
        /// </summary>
        private DALROVIKMap map;
        /// <summary>
        /// Area the house is built in; the root is placed relative to its size, and centring aims
        /// at its middle.
        /// </summary>
        private DALROVIKRect mapBounds;
        private BuildingGeneratorState generatorState;
        private PlacementState placementState;

        private BuildingDefinition currentDefinition;
        /// <summary>
        /// Rooms placed so far in the order added, so nodes[0] is the root once AddRoot has run.
        /// </summary>
        private List<RoomNode> nodes;

        private RoomNode currentNode;
        private RoomNode rootNode;

        /// <summary>
        /// Maps a layout id to its placed room so a child can find its parent's bounds; Add throws
        /// on a repeated id, so the ids in a layout must be distinct.
        /// </summary>
        public Dictionary<int, RoomNode> NodesLookup;

        /// <summary>
        /// buildingBounds and targetPoint are shared between the step that computes the rooms'
        /// combined box and the steps that then slide it one tile at a time toward targetPoint.
        /// </summary>
        DALROVIKRect buildingBounds;
        DALROVIKPoint targetPoint;
        /// <summary>
        /// Diagonal set once, when the last room has been placed; each component is +1 or -1.
        /// </summary>
        DALROVIKPoint smooshDirection;

        BuildingMap buildingMap;

        /// <summary>
        /// Counts the steps spent in CheckOutsideTiles, WallItOff and PlantGrass; each of these
        /// ends only after more than pauseTime steps, so with 10 they run at least 11 times.
        /// </summary>
        int pauseCounter;
        int pauseTime = 10;

        /// <summary>
        /// generatorState and placementState keep their enum defaults here; Reset sets the starting
        /// states.
        /// </summary>
        public BuildingGenerator(DALROVIKMap theMap, DALROVIKRect bounds)
        {
            roomData = new RoomData();
            nodes = new List<RoomNode>();
            map = theMap;
            mapBounds = bounds;
            NodesLookup = new Dictionary<int, RoomNode>();
            smooshDirection = new DALROVIKPoint(0, 0);
        }

        /// <summary>
        /// Runs one step of the current state and then redraws with BuildMap, so repeated calls
        /// animate the whole build.
        /// </summary>
        public void StepIt()
        {
            switch (generatorState)
            {
                case BuildingGeneratorState.Strategize:
                    // Picks a random house layout and resets its layout tree before use.
                    currentDefinition = roomData.HouseLayouts[DALROVIKRand.Rand.Index(roomData.HouseLayouts.Count)];
                    currentDefinition.RootNode.Reset();

                    nodes.Clear();

                    generatorState = BuildingGeneratorState.AddRoot;
                    // NodesLookup is cleared here rather than in Reset, so the ids of the new
                    // layout can be added without clashing with earlier ones.
                    NodesLookup.Clear();

                    break;
                case BuildingGeneratorState.AddRoot:
                    RoomLayoutNode rootRoomLayout = currentDefinition.RootNode;

                    // Each side is drawn separately from the room type's size range, so rooms are
                    // usually not square.
                    int rootWidth = DALROVIKRand.Rand.Between(roomData.RoomDefinitions[rootRoomLayout.RoomType].MinSize, roomData.RoomDefinitions[rootRoomLayout.RoomType].MaxSize);
                    int rootHeight = DALROVIKRand.Rand.Between(roomData.RoomDefinitions[rootRoomLayout.RoomType].MinSize, roomData.RoomDefinitions[rootRoomLayout.RoomType].MaxSize);
                    // X and Y are drawn from zero so the room fits within mapBounds' width and
                    // height; for a 100-wide map and a 12-wide room, X lies between 0 and 88.
                    int rootX = DALROVIKRand.Rand.Between(0, mapBounds.Width - rootWidth);
                    int rootY = DALROVIKRand.Rand.Between(0, mapBounds.Height - rootHeight);

                    rootNode = new RoomNode(rootRoomLayout.RoomType, new DALROVIKRect(rootX, rootY, rootWidth, rootHeight, true), mapBounds, rootRoomLayout.Id);
                    nodes.Add(rootNode);
                    NodesLookup.Add(rootNode.Id, rootNode);

                    currentDefinition.RootNode.Added = true;

                    generatorState = BuildingGeneratorState.AddingRooms;
                    // Starting at Center rather than Adding slides the lone root to the middle of
                    // the map before any child is placed.
                    placementState = PlacementState.Center;
                    break;

                case BuildingGeneratorState.AddingRooms:
                    switch (placementState)
                    {
                        // One room's cycle is Adding, Spacing, Center, MoveToCenter and back to
                        // Adding, repeated until Next returns null.
                        case PlacementState.Adding:
                            RoomLayoutNode nextRoom = currentDefinition.RootNode.Next();
                            if (nextRoom != null)
                            {
                                // The parent must already be placed or this lookup throws, so Next
                                // has to yield parents before their children.
                                DALROVIKRect parentBounds = NodesLookup[nextRoom.RoomParent.Id].Bounds;

                                int width = DALROVIKRand.Rand.Between(roomData.RoomDefinitions[nextRoom.RoomType].MinSize, roomData.RoomDefinitions[nextRoom.RoomType].MaxSize);
                                int height = DALROVIKRand.Rand.Between(roomData.RoomDefinitions[nextRoom.RoomType].MinSize, roomData.RoomDefinitions[nextRoom.RoomType].MaxSize);
                                // The default position centres the new room on its parent: parent
                                // X 10, width 8 and room width 4 give x = 10 + 4 - 2 = 12.
                                int x = parentBounds.X + parentBounds.Width / 2 - width / 2;
                                int y = parentBounds.Y + parentBounds.Height / 2 - height / 2;


                                // Overrides the centred spot with a corner: case 0 uses the
                                // parent's top-left, while cases 1 to 3 align the right or bottom
                                // edge with the root's rather than the parent's; root X 5, width
                                // 10 and room width 4 give x = 11, so both end at 15. A value
                                // matching no case keeps the centred spot.
                                switch (DALROVIKRand.Rand.Between(0, 3))
                                {
                                    case 0:
                                        x = parentBounds.X;
                                        y = parentBounds.Y;
                                        break;
                                    case 1:
                                        x = rootNode.Bounds.X + rootNode.Bounds.Width - width;
                                        y = parentBounds.Y;
                                        break;
                                    case 2:
                                        x = parentBounds.X;
                                        y = rootNode.Bounds.Y + rootNode.Bounds.Height - height;
                                        break;
                                    case 3:
                                        x = rootNode.Bounds.X + rootNode.Bounds.Width - width;
                                        y = rootNode.Bounds.Y + rootNode.Bounds.Height - height;
                                        break;
                                }

                                RoomNode newRoom = new RoomNode(nextRoom.RoomType, new DALROVIKRect(x, y, width, height, true), mapBounds, nextRoom.Id);

                                currentNode = newRoom;
                                nodes.Add(newRoom);
                                NodesLookup.Add(newRoom.Id, newRoom);

                                // New rooms start overlapping the parent or the root, so spacing
                                // runs next to push them apart.
                                placementState = PlacementState.Spacing;
                            }
                            else
                            {
                                // No rooms are left, so the placement loop ends and one diagonal
                                // is chosen for the whole smoosh stage.
                                generatorState = BuildingGeneratorState.PathingRooms;
                                smooshDirection = new DALROVIKPoint(0, 0);

                                switch (DALROVIKRand.Rand.Between(0, 3))
                                {
                                    case 0:
                                        smooshDirection.X = 1;
                                        smooshDirection.Y = 1;
                                        break;
                                    case 1:
                                        smooshDirection.X = -1;
                                        smooshDirection.Y = 1;
                                        break;
                                    case 2:
                                        smooshDirection.X = 1;
                                        smooshDirection.Y = -1;
                                        break;
                                    case 3:
                                        smooshDirection.X = -1;
                                        smooshDirection.Y = -1;
                                        break;
                                }
                            }
                            break;


                        case PlacementState.Spacing:
                            // Every ordered pair is tested, so each pair flocks in both
                            // directions; a single true from Flock keeps this stage running for
                            // another step.
                            bool doneSpacing = true;
                            foreach (RoomNode nodeOne in nodes)
                            {
                                foreach (RoomNode nodeTwo in nodes)
                                {

                                    if (nodeOne.Id != nodeTwo.Id)
                                    {
                                        if (nodeOne.Flock(nodeTwo))
                                        {
                                            doneSpacing = false;
                                        }
                                    }
                                }
                            }
                            if (doneSpacing)
                            {
                                placementState = PlacementState.Center;
                            }
                            break;

                        case PlacementState.Center:
                            // Combined box of all rooms, started from a clone of the root's bounds
                            // and grown by merging each room.
                            buildingBounds = nodes[0].Bounds.Clone();
                            for (int n = 0; n < nodes.Count; n++)
                            {
                                buildingBounds.Merge(nodes[n].Bounds);
                            }

                            // Top-left corner that centres the box in mapBounds, using integer
                            // division: map X 0 and width 100 with a 30-wide box give X 35.
                            targetPoint = new DALROVIKPoint(mapBounds.X + mapBounds.Width / 2 - buildingBounds.Width / 2, mapBounds.Y + mapBounds.Height / 2 - buildingBounds.Height / 2);

                            placementState = PlacementState.MoveToCenter;
                            break;

                        case PlacementState.MoveToCenter:
                            // Moves the box and every room at most one tile per axis per step, so
                            // each axis reaches its target on its own; going from (30,40) to
                            // (35,38) takes five steps, and Y is done after two.
                            if (targetPoint != buildingBounds.Position)
                            {
                                int mvHor = 0;
                                int mvVer = 0;

                                if (targetPoint.X < buildingBounds.X)
                                {
                                    mvHor = -1;
                                }
                                else if (targetPoint.X > buildingBounds.X)
                                {
                                    mvHor = 1;
                                }

                                if (targetPoint.Y < buildingBounds.Y)
                                {
                                    mvVer = -1;
                                }
                                else if (targetPoint.Y > buildingBounds.Y)
                                {
                                    mvVer = 1;
                                }

                                buildingBounds.X += mvHor;
                                buildingBounds.Y += mvVer;
                                foreach (RoomNode node in nodes)
                                {
                                    node.Bounds.X += mvHor;
                                    node.Bounds.Y += mvVer;
                                }
                            }
                            else
                            {
                                // Centred, so return to Adding for the next room in the layout.
                                placementState = PlacementState.Adding;
                            }
                            break;

                    }


                    break;

                case BuildingGeneratorState.PathingRooms:
                    // Every room gets a Smoosh call each step even after one reports movement; the
                    // stage ends only on a step where none does.
                    bool doneSmooshing = true;
                    foreach (RoomNode node in nodes)
                    {
                        if (node.Smoosh(smooshDirection, nodes))
                        {
                            doneSmooshing = false;
                        }
                    }
                    if (doneSmooshing)
                    {
                        // Smooshing moved the rooms, so the combined box is recomputed and a new
                        // centring target is set.
                        buildingBounds = nodes[0].Bounds.Clone();
                        for (int n = 0; n < nodes.Count; n++)
                        {
                            buildingBounds.Merge(nodes[n].Bounds);
                        }

                        targetPoint = new DALROVIKPoint(mapBounds.X + mapBounds.Width / 2 - buildingBounds.Width / 2, mapBounds.Y + mapBounds.Height / 2 - buildingBounds.Height / 2);
                        generatorState = BuildingGeneratorState.CenterRooms;
                    }
                    break;
                case BuildingGeneratorState.CenterRooms:
                    // The same one-tile-per-axis slide as MoveToCenter, applied to the packed
                    // house.
                    if (targetPoint != buildingBounds.Position)
                    {
                        int mvHor = 0;
                        int mvVer = 0;

                        if (targetPoint.X < buildingBounds.X)
                        {
                            mvHor = -1;
                        }
                        else if (targetPoint.X > buildingBounds.X)
                        {
                            mvHor = 1;
                        }

                        if (targetPoint.Y < buildingBounds.Y)
                        {
                            mvVer = -1;
                        }
                        else if (targetPoint.Y > buildingBounds.Y)
                        {
                            mvVer = 1;
                        }

                        buildingBounds.X += mvHor;
                        buildingBounds.Y += mvVer;
                        foreach (RoomNode node in nodes)
                        {
                            node.Bounds.X += mvHor;
                            node.Bounds.Y += mvVer;
                        }
                    }
                    else
                    {
                        generatorState = BuildingGeneratorState.SmooshToCenter;
                    }

                    break;
                case BuildingGeneratorState.SmooshToCenter:


                    // Each room is pulled toward the map centre by Center, which is also given the
                    // other rooms; the stage repeats until no room reports a change.
                    bool centered = true;
                    foreach (RoomNode node in nodes)
                    {
                        if (node.Center(mapBounds.Center, nodes))
                        {
                            centered = false;
                        }
                    }
                    if (centered)
                    {
                        generatorState = BuildingGeneratorState.BuildMap;
                    }


                    break;
                case BuildingGeneratorState.BuildMap:
                    // StepIt switches state before BuildMap runs, so the BuildingMap draws itself
                    // on this very step in place of the plain room rectangles.
                    buildingMap = new BuildingMap(mapBounds.Width, mapBounds.Height, nodes, roomData);
                    generatorState = BuildingGeneratorState.CheckOutsideTiles;
                    
                    pauseCounter = 0;
                    break;
                case BuildingGeneratorState.CheckOutsideTiles:
                    bool checkedAny = buildingMap.CheckOutSideTiles();

                    pauseCounter++;
                    // Leaves only when CheckOutSideTiles returns false and more than pauseTime
                    // steps have passed; while it keeps returning true the stage does not end.
                    if (!checkedAny && pauseCounter > pauseTime)
                    {
                        generatorState = BuildingGeneratorState.FixInside;
                    }

                    break;
                case BuildingGeneratorState.FixInside:
                    // Runs once, then walling starts with a fresh counter.
                    buildingMap.ConvertToLivingRoom();
                    pauseCounter = 0;
                    generatorState = BuildingGeneratorState.WallItOff;
                    break;
                case BuildingGeneratorState.WallItOff:
                    buildingMap.WallItOff();
                    pauseCounter++;
                    // With pauseTime 10, WallItOff runs on eleven straight steps before grass is
                    // planted.
                    if (pauseCounter > pauseTime)
                    {
                        generatorState = BuildingGeneratorState.PlantGrass;
                        pauseCounter = 0;
                    }
                    break;
                case BuildingGeneratorState.PlantGrass:
                    buildingMap.PlantGrass();
                    pauseCounter++;
                    // PlantGrass likewise runs eleven times; the counter is not reset here, and
                    // BuildWalls does not read it.
                    if (pauseCounter > pauseTime)
                    {
                        generatorState = BuildingGeneratorState.BuildWalls;
                    }
                    break;

                case BuildingGeneratorState.BuildWalls:
                    // BuildWalls never changes state, so every later StepIt recalculates the wall
                    // data until Reset is called.
                    buildingMap.CalcWallData();
                    break;
            }

            BuildMap();
        }

        /// <summary>
        /// Clears the map and rooms and restarts at Strategize with placement at Adding; the layout
        /// and NodesLookup are refreshed by Strategize itself.
        /// </summary>
        public void Reset()
        {
            map.Clear();

            nodes.Clear();
            placementState = PlacementState.Adding;
            generatorState = BuildingGeneratorState.Strategize;
        }

        /// <summary>
        /// Redraws the whole map from scratch: up to the BuildMap state it stamps each room
        /// rectangle, and after that the BuildingMap draws itself.
        /// </summary>
        public void BuildMap()
        {
            map.Clear();

            switch (generatorState)
            {
                case BuildingGeneratorState.Strategize:
                case BuildingGeneratorState.AddRoot:
                case BuildingGeneratorState.MoveRoot:
                case BuildingGeneratorState.AddingRooms:
                case BuildingGeneratorState.PathingRooms:
                case BuildingGeneratorState.CenterRooms:
                case BuildingGeneratorState.SmooshToCenter:
                case BuildingGeneratorState.BuildMap:
                    // Fills each room from X and Y up to but not including Right and Bottom;
                    // border tiles and inner tiles both get ROOM_WALL with the room type's data
                    // byte.
                    foreach (RoomNode node in nodes)
                    {
                        for (int i = node.Bounds.X; i < node.Bounds.Right; i++)
                        {
                            for (int j = node.Bounds.Y; j < node.Bounds.Bottom; j++)
                            {
                                if (i == node.Bounds.X || j == node.Bounds.Y || i == node.Bounds.Right - 1 || j == node.Bounds.Bottom - 1)
                                {
                                    SetTileType(i, j, "ROOM_WALL", roomData.RoomDefinitions[node.RoomType].RoomData);
                                }
                                else
                                {
                                    SetTileType(i, j, "ROOM_WALL", roomData.RoomDefinitions[node.RoomType].RoomData);
                                }
                            }
                        }
                    }
                    break;
                // Reached in the states from CheckOutsideTiles on, and StepIt has already created
                // buildingMap by then.
                default:
                    buildingMap.Draw(map);
                    break;
            }
        }

        /// <summary>
        /// Replaces the terrain at (x, y) with a new instance of the named terrain and stores the
        /// data byte; MapTiles is indexed directly, so the point must lie within the map's array.
        /// </summary>
        private void SetTileType(int x, int y, string type, byte data)
        {
            map.MapTiles[x, y].TerrainTile = new DALROVIKInstanceTerrain(map, LoadedData.Terrain[type], x, y);
            map.MapTiles[x, y].TerrainTile.Data = data;
        }

    }
}
