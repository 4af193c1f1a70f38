/*
 * The use menu [u] in a new game: the rover's camera switched on and off, and its laser aimed with
 * the cursor and fired with [f]; [p] on a built camera powers it on.
 */
using System.Linq;
using DALROVIK.GameStates;
using DALROVIK.Instance.Effects;
using DALROVIK.Mapping;
using DALROVIK.Probe.Instances;
using DALROVIK.Probe.Instances.Mobs;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Probe.Map;
using DALROVIK.Util;
using Xunit;
using static DALROVIK.Input.DALROVIKKey;
using static DALROVIK.Tests.PlayTests;

namespace DALROVIK.Tests
{
    public class UseMenuTests
    {
        /// <summary>
        /// Gives the rover one item by id and equips it; the core is emptied first so that the
        /// rover's energy readings follow the item's costs.
        /// </summary>
        private static ProbeEntity Equipped(ProbePlayState play, string id)
        {
            ProbeEntity probe = play.ProbeEntity;
            probe.Core.Energy = 0;
            probe.Rover.AddToInventory(id, 1);
            // The item is taken as the inventory's last entry, the one just added.
            probe.Rover.EquipUnequip(probe.Rover.Inventory.Last().Item, true);
            return probe;
        }

        private static int Lit(PlanetMap map)
        {
            // Counts the map tiles that are visible now; the camera test compares this before and
            // after.
            return map.MapTiles.Cast<DALROVIKMapSpace>().Count(t => t.Visible);
        }

        [Fact]
        public void TheCameraUsedLightsAroundTheRoverAtACostPerMoveAndBuiltPowersOnWithP()
        {
            ProbePlayState play = NewGame();
            ProbeEntity probe = Equipped(play, "PROBE_CAMERA");
            int dark = Lit(probe.Map);

            Key(play, U);
            Key(play, A);
            Assert.True(probe.CameraOn);
            Assert.Contains(probe.Rover, probe.Map.LightSources);
            Assert.True(Lit(probe.Map) > dark);
            // Switching the camera on costs 5 (rover at 95), the [s] move with it on costs another
            // 5, and switching it off costs 5 more, down to 85.
            Assert.Equal(95, probe.Rover.Energy);
            Key(play, S);
            Assert.Equal(90, probe.Rover.Energy);

            Key(play, U);
            Key(play, A);
            Assert.False(probe.CameraOn);
            Assert.DoesNotContain(probe.Rover, probe.Map.LightSources);
            // Once the camera is off, the lit count falls back to exactly the starting figure, not
            // just to something lower.
            Assert.Equal(dark, Lit(probe.Map));
            Assert.Equal(85, probe.Rover.Energy);

            probe.Rover.AddToInventory("PROBE_CAMERA", 1);
            // With a camera in the inventory, the [b], [b], [a], [a] presses build it on the
            // rover's own tile, which the check below reads; [p] then powers it, and the menu
            // offers [p]ower off.
            Key(play, B);
            Key(play, B);
            Key(play, A);
            Key(play, A);
            Key(play, P);
            Assert.True(((ProbeInstanceCamera)probe.Map.MapTiles[probe.Rover.X, probe.Rover.Y].Structure).Activated);
            Assert.Contains("[p]ower off", TitleTests.Screen());
        }

        [Fact]
        public void TheLaserAimsAlongTheCursorLineAndFiresAtWhatIsThere()
        {
            ProbePlayState play = NewGame();
            ProbeEntity probe = Equipped(play, "PROBE_LASER");
            PlanetMap map = probe.Map;
            // Takes the first of right, left, up and down (keys D, A, W, X) whose next three tiles
            // have no collision, so the laser line to the target three tiles away is open.
            var aim = new[] { (key: D, dx: 1, dy: 0), (key: A, dx: -1, dy: 0), (key: W, dx: 0, dy: -1), (key: X, dx: 0, dy: 1) }
                .First(a => Enumerable.Range(1, 3).All(i => !map.Collision(probe.Rover.X + i * a.dx, probe.Rover.Y + i * a.dy)));
            DALROVIKPoint target = new DALROVIKPoint(probe.Rover.X + 3 * aim.dx, probe.Rover.Y + 3 * aim.dy);
            // The first mob's group manager adds a vermin on the target, and the last mob in the
            // list is taken as that vermin.
            map.Entites.Mobs.OfType<ProbeInstanceMob>().First().Group.Manager.AddVermin(target.X, target.Y);
            ProbeInstanceMob alien = map.Entites.Mobs.OfType<ProbeInstanceMob>().Last();

            Key(play, U);
            Key(play, A);
            Assert.Equal("AimItem", play.MenuPanel.State);
            for (int i = 0; i < 3; i++)
                Key(play, aim.key);
            // Three presses in the aim state move the cursor three tiles onto the target, and the
            // tile just before it carries the aim line's highlight.
            Assert.Equal(new[] { target.X, target.Y }, new[] { play.MapPanel.Cursor.X, play.MapPanel.Cursor.Y });
            Assert.IsType<DALROVIKEffectHighlight>(map.MapTiles[target.X - aim.dx, target.Y - aim.dy].Effect);
            // The hit chance is read before firing because the log entry reports that percentage.
            int chance = map.GetHitChance(target);

            play.Update(0, TestSupport.Press(F), 0f);
            Assert.NotEmpty(map.ActiveMissles);
            Key(play, null);
            Assert.Contains(DALROVIKEngine.TurnTracker.Log, l => l.Key == "Firing Laser [" + chance + "%]");
            // Exactly one of the two holds: either the alien took damage or the log says the shot
            // missed.
            Assert.True(alien.HealthPercent < 1 ^ DALROVIKEngine.TurnTracker.Log.Any(l => l.Key == "Shot Missed."));
            Assert.Equal(90, probe.Rover.Energy);
            Assert.Equal("Main", play.MenuPanel.State);
        }
    }
}
