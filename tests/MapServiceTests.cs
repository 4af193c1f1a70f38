/*
 * Checks the map services on a small walled map: pathfinding goes around the wall and line paths
 * stop at it, and light-based visibility is blocked by it. It also covers how a space picks the
 * glyph it draws, plus the priority queue and the hex colour forms. WalledMap builds a fresh 12x12
 * map for each test that needs one, so no test sees another's structures or vision sources.
 */
using System.Collections.Generic;
using DALROVIK.GameData;
using DALROVIK.GameData.Objects;
using DALROVIK.Instance;
using DALROVIK.Mapping;
using DALROVIK.Util;
using DALROVIK.Util.Queue;
using Xunit;

namespace DALROVIK.Tests
{
    public class MapServiceTests
    {
        // A 12x12 open map with a solid, opaque wall down column 5 from y = 0 to 9 (a gap at the bottom).
        private static DALROVIKMap WalledMap()
        {
            TestSupport.Init();
            DALROVIKMap map = new DALROVIKMap(12, 12);
            DALROVIKStructureDefinition wall = new DALROVIKStructureDefinition { Solid = true, Transparent = false };
            for (int y = 0; y < 10; y++)
            {
                // Each wall piece is both placed on the map and given its own position.
                map.PlaceStructure(5, y, new DALROVIKInstanceStructure(map, wall, 5, y));
            }
            return map;
        }

        [Fact]
        public void FindPathGoesAroundAWall()
        {
            DALROVIKMap map = WalledMap();
            List<DALROVIKPoint> path = new List<DALROVIKPoint>();

            // FindPath fills the list passed to it rather than returning a new one.
            map.FindPath(new DALROVIKPoint(2, 2), new DALROVIKPoint(8, 2), path);

            Assert.Equal(new DALROVIKPoint(8, 2), path[path.Count - 1]);
            // With the wall on x=5 for y 0 to 9, any route has to cross x=5 through the gap at y
            // 10 or 11.
            Assert.DoesNotContain(path, p => p.X == 5 && p.Y < 10);
            Assert.Contains(path, p => p.X == 5 && p.Y >= 10);

            // A straight line ends before the wall.
            Assert.Equal(new DALROVIKPoint(4, 2), map.GetPathAlongLine(2, 2, 8, 2)[2]);
            // The line from (2,2) holds three points, (2,2), (3,2) and (4,2), and stops before the
            // wall at x=5.
            Assert.Equal(3, map.GetPathAlongLine(2, 2, 8, 2).Count);
        }

        [Fact]
        public void CalcVisibilitySeesWhatTheLightReachesButNotBehindTheWall()
        {
            DALROVIKMap map = WalledMap();
            DALROVIKStructureDefinition lamp = new DALROVIKStructureDefinition { Transparent = true, LightRadius = 8 };
            // The lamp is only added as a vision source; it is not placed on a tile.
            map.VisionSources.Add(new DALROVIKInstanceStructure(map, lamp, 2, 2));

            map.CalcVisibility();

            Assert.True(map.MapTiles[4, 2].Visible);
            Assert.True(map.MapTiles[2, 2].Visible);
            // (7,2) is within the radius of 8 but lies behind the opaque wall.
            Assert.False(map.MapTiles[7, 2].Visible);
            // (2,11) is 9 rows from the lamp, beyond its radius of 8.
            Assert.False(map.MapTiles[2, 11].Lit);
        }

        [Fact]
        public void SpacesDrawTheirStaticInABlackOutAndTheirScanMarkForAMobNeverSeenThere()
        {
            DALROVIKMap map = WalledMap();
            LoadedData.GenerateUITiles(DALROVIKColor.Blue);
            DALROVIKMapSpace space = map.MapTiles[1, 0];

            // The space is scanned and seen before any mob arrives, so it must keep showing its
            // scan mark after the mob is placed and the entities update.
            space.Scan();
            space.Seen = true;
            map.PlaceMob(1, 0, new DALROVIKInstanceMob(map, new DALROVIKMobDefinition(), 1, 0));
            map.Entites.Update(0f);
            Assert.Equal(LoadedData.UI["SCAN_OPEN"].GetFrame(0).Glyph, space.GetSpriteFrame(0).Glyph);

            // Once the map is blacked out, the space draws its DefaultGlyph.
            map.BlackOut = true;
            space.DefaultGlyph = "BLANK";
            Assert.Equal("BLANK", space.GetSpriteFrame(1).Glyph);
        }

        [Fact]
        public void QueueGivesTheLowestPriorityFirstAndKeepsOrderWithinAPriority()
        {
            DALROVIKQueue<string> queue = new DALROVIKQueue<string>();
            // Lower numbers leave first; a and b share priority 1 and leave in the order they went
            // in.
            queue.Enqueue("c", 5);
            queue.Enqueue("a", 1);
            queue.Enqueue("b", 1);

            Assert.Equal("a", queue.Dequeue());
            Assert.Equal("b", queue.Dequeue());
            Assert.Equal("c", queue.Dequeue());
            Assert.Equal(0, queue.Count);
        }

        [Fact]
        public void ColorReadsBothHexFormsAndWritesThemBack()
        {
            // Six hex digits are read as opaque, so ToHex adds an FF alpha; eight digits carry
            // alpha first, so 80 gives 128, and lower-case digits read the same and are written
            // back upper-case.
            DALROVIKColor opaque = new DALROVIKColor("#F63E02");
            DALROVIKColor clear = new DALROVIKColor("#801d394d");

            Assert.Equal("#FFF63E02", opaque.ToHex());
            Assert.Equal("#F63E02", opaque.ToShortHex());
            Assert.Equal("#801D394D", clear.ToHex());
            Assert.Equal(new DALROVIKColor(29, 57, 77, 128), clear);
        }
    }
}
