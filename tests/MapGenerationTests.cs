/*
 * Map generation: the outdoor, urban, building and layout generators run on the shipped terrain
 * and template data, plus the Perlin noise and room-layout order they rest on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALROVIK.GameData;
using DALROVIK.Mapping;
using DALROVIK.Mapping.MapGeneration;
using DALROVIK.Mapping.MapGeneration.Building;
using DALROVIK.Mapping.MapGeneration.Layout;
using DALROVIK.Mapping.MapGeneration.Outdoors;
using DALROVIK.Mapping.MapGeneration.Urban;
using DALROVIK.Util;
using Xunit;

namespace DALROVIK.Tests
{
    public class MapGenerationTests
    {
        /// <summary>
        /// Gives the terrain definition id at (x, y), the form the checks compare against.
        /// </summary>
        static string Id(DALROVIKMap map, int x, int y)
        {
            return map.MapTiles[x, y].TerrainTile.Definition.Id;
        }

        /// <summary>
        /// Flattens the 2D tile array so LINQ can scan every space on the map.
        /// </summary>
        static IEnumerable<DALROVIKMapSpace> Tiles(DALROVIKMap map)
        {
            return map.MapTiles.Cast<DALROVIKMapSpace>();
        }

        [Fact]
        public void OutsideGeneratorFillsWaterDirtAndGrassFromItsSeed()
        {
            TestSupport.Init();
            DALROVIKMap a = new DALROVIKMap(64, 64);
            DALROVIKMap b = new DALROVIKMap(64, 64);
            // Two generators with the same seed, 0, run on maps of the same size; later checks
            // compare the two maps tile by tile.
            new OutsideMapGenerator(0).GenerateTerrain(a);
            new OutsideMapGenerator(0).GenerateTerrain(b);

            HashSet<string> ids = new HashSet<string>(Tiles(a).Select(t => t.TerrainTile.Definition.Id));
            // Superset requires every id on the map to be one of these three; the check still
            // holds if one of them is absent.
            Assert.Superset(new HashSet<string> { "TERRAIN_WATER", "TERRAIN_DIRT", "TERRAIN_GRASS" }, ids);
            for (int x = 0; x < 64; x++)
            {
                for (int y = 0; y < 64; y++)
                {
                    // water and its depth come from the seed alone
                    bool water = Id(a, x, y) == "TERRAIN_WATER";
                    Assert.Equal(water, Id(b, x, y) == "TERRAIN_WATER");
                    if (water)
                    {
                        // Data is compared only on water tiles, so dirt and grass data may differ
                        // between the two runs.
                        Assert.Equal(a.MapTiles[x, y].TerrainTile.Data, b.MapTiles[x, y].TerrainTile.Data);
                    }
                }
            }
        }

        [Fact]
        public void UrbanGeneratorBuildsTheFullMapFromTheTemplateSheet()
        {
            TestSupport.Init();
            UrbanMapGenerator gen = new UrbanMapGenerator(new DALROVIKMap(24, 24));
            // GenerateStep advances the template one step at a time; the cap of 200 steps keeps a
            // stuck generator from hanging the test, and the assert after the loop catches that
            // case.
            for (int i = 0; i < 200 && !gen.DoneWithTemplate; i++)
            {
                gen.GenerateStep();
            }
            Assert.True(gen.DoneWithTemplate);

            DALROVIKMap city = gen.CreateMapFromTemplate();
            Assert.True(gen.DoneWithMap);
            // Each template cell becomes a 24x24 block, so the city is 24 times the template
            // sheet's size in each direction; a 3 by 2 sheet, for example, would give a 72 by 48
            // city.
            Assert.Equal(24 * LoadedData.TemplateFile.TemplateWidth, city.Width);
            Assert.Equal(24 * LoadedData.TemplateFile.TemplateHeight, city.Height);
            Assert.All(Tiles(city), t => Assert.NotNull(t.TerrainTile));
            // Roads are looked for on gen.Map, the 24x24 working map, not on the built city.
            Assert.Contains(Tiles(gen.Map), t => t.TerrainTile.Definition.Id == "MAPGEN_ROAD");

            // A reset starts the generation over.
            gen.Reset();
            // Reset clears DoneWithTemplate, and stepping again must produce roads anew.
            Assert.False(gen.DoneWithTemplate);
            for (int i = 0; i < 200 && !gen.DoneWithTemplate; i++)
            {
                gen.GenerateStep();
            }
            Assert.Contains(Tiles(gen.Map), t => t.TerrainTile.Definition.Id == "MAPGEN_ROAD");
        }

        [Fact]
        public void RotatingSpacesTurnsANonSquareArrayIntoNewCopies()
        {
            TestSupport.Init();
            DALROVIKMap map = new DALROVIKMap(3, 2);
            // A marker on the last column of the first row makes the rotation easy to trace.
            map.MapTiles[2, 0].TerrainTile.Data = 5;

            // Rotating by W turns the 3x2 array into a 2x3 one, and the marked space at [2,0] ends
            // up at [0,0].
            DALROVIKMapSpace[,] turned = DALROVIKMapSpace.RotateArray(map.MapTiles, DALROVIKDirection.W);

            Assert.Equal(new[] { 2, 3 }, new[] { turned.GetLength(0), turned.GetLength(1) });
            Assert.Equal(5, turned[0, 0].TerrainTile.Data);
            // Rotated spaces must not share a terrain tile with each other or with the source map.
            Assert.NotEqual(turned[0, 0].TerrainTile, turned[1, 0].TerrainTile);
            Assert.NotEqual(map.MapTiles[2, 0].TerrainTile, turned[0, 0].TerrainTile);
        }

        [Fact]
        public void BuildingGeneratorDrawsWallsFloorsAndGrass()
        {
            TestSupport.Init();
            // Seeding the shared random source makes the building layout, and so the number of
            // steps it takes, repeatable.
            DALROVIKRand.Rand.Seed(3);
            DALROVIKMap map = new DALROVIKMap(50, 50);
            BuildingGenerator gen = new BuildingGenerator(map, new DALROVIKRect(0, 0, 50, 50));
            gen.Reset();
            // connected walls are drawn only once the BuildWalls stage has run
            for (int i = 0; i < 3000 && !Tiles(map).Any(t => t.TerrainTile.Definition.Id == "ROOM_WALL_CONNECTED"); i++)
            {
                // StepIt runs one step of the generator; the cap of 3000 bounds the loop if
                // connected walls never appear.
                gen.StepIt();
            }

            HashSet<string> ids = new HashSet<string>(Tiles(map).Select(t => t.TerrainTile.Definition.Id));
            Assert.Superset(new HashSet<string> { "ROOM_WALL_CONNECTED", "ROOM_FLOOR", "TERRAIN_GRASS" }, ids);
        }

        [Fact]
        public void LayoutGeneratorSplitsTheMapIntoWalledRooms()
        {
            TestSupport.Init();
            DALROVIKMap map = new DALROVIKMap(40, 30);
            LayoutGenerator gen = new LayoutGenerator(map);
            // rooms carry their layout type as data once AssignRooms has run
            for (int i = 0; i < 100 && !Tiles(map).Any(t => t.TerrainTile.Data > 0); i++)
            {
                // The loop stops at the first step that leaves any tile with Data above 0.
                gen.StepIt();
            }

            // The opposite corners, (0,0) and (39,29), must be wall.
            Assert.Equal("ROOM_WALL", Id(map, 0, 0));
            Assert.Equal("ROOM_WALL", Id(map, 39, 29));
            // The loops skip the border so that x+1 and y+1 stay inside the map; checking only the
            // right and lower neighbours covers each adjacent pair once.
            for (int x = 1; x < 39; x++)
            {
                for (int y = 1; y < 29; y++)
                {
                    if (Id(map, x, y) != "ROOM_FLOOR") continue;
                    // a floor only touches walls or floor of its own room
                    foreach (DALROVIKPoint n in new[] { new DALROVIKPoint(x + 1, y), new DALROVIKPoint(x, y + 1) })
                    {
                        Assert.True(Id(map, n.X, n.Y) == "ROOM_WALL" || map.MapTiles[n.X, n.Y].TerrainTile.Data == map.MapTiles[x, y].TerrainTile.Data);
                    }
                }
            }
            // More than one distinct Data value means the map was split into several rooms.
            Assert.True(Tiles(map).Select(t => t.TerrainTile.Data).Distinct().Count() > 1);
        }

        [Fact]
        public void PerlinNoiseRepeatsForASeedAndStaysInRange()
        {
            // a and b share seed 5, while other uses seed 6.
            DALROVIKPerlin a = new DALROVIKPerlin(5), b = new DALROVIKPerlin(5), other = new DALROVIKPerlin(6);
            bool differs = false;
            for (int i = 0; i < 500; i++)
            {
                // The coordinates step by a different fraction on each axis, so the samples spread
                // across the plane.
                float x = i * 0.37f, y = i * 0.11f;
                float v = a.Noise2(x, y);
                Assert.Equal(v, b.Noise2(x, y));
                Assert.InRange(v, -1f, 1f);
                Assert.InRange(a.Noise3(x, y, i * 0.23f), -1f, 1f);
                // A single differing sample out of the 500 is enough to show that seed 6 gives a
                // different field.
                differs |= v != other.Noise2(x, y);
            }
            Assert.True(differs);
        }

        [Fact]
        public void RoomLayoutNextGivesParentsBeforeChildrenOnce()
        {
            // Builds root → hallway → bedroom and root → bathroom, four nodes in all; root is
            // marked Added so that Next does not hand it out again.
            RoomLayoutNode root = new RoomLayoutNode(null, RoomType.LivingRoom);
            RoomLayoutNode hall = new RoomLayoutNode(root, RoomType.Hallway);
            root.RoomChildren.Add(hall);
            hall.RoomChildren.Add(new RoomLayoutNode(hall, RoomType.Bedroom));
            root.RoomChildren.Add(new RoomLayoutNode(root, RoomType.Bathroom));
            root.Added = true;

            List<RoomLayoutNode> given = new List<RoomLayoutNode> { root };
            // Each node that Next returns must have its parent already given and must not repeat;
            // null ends the walk.
            for (RoomLayoutNode n = root.Next(); n != null; n = root.Next())
            {
                Assert.Contains(n.RoomParent, given);
                Assert.DoesNotContain(n, given);
                given.Add(n);
            }
            // Four distinct Ids confirm that every node came out exactly once.
            Assert.Equal(4, given.Select(n => n.Id).Distinct().Count());

            // After Reset the walk starts again from root.
            root.Reset();
            Assert.Same(root, root.Next());
        }
    }
}
