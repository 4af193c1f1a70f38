/*
 * The aliens of a new game at work through MobManager and the turn tracker: vermin, a herd,
 * children, scientists and soldiers, and the threat that decides how a won game ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DALROVIK.Console.Panels;
using DALROVIK.GameStates;
using DALROVIK.Probe;
using DALROVIK.Probe.Instances;
using DALROVIK.Probe.Instances.Mobs;
using DALROVIK.Probe.PlanetDefs;
using DALROVIK.Util;
using Xunit;

namespace DALROVIK.Tests
{
    public class AlienTests
    {
        /// <summary>
        /// Seeds DALROVIKRand.Rand before each new game, so every test starts from the same seed.
        /// </summary>
        private static ProbePlayState NewGame()
        {
            DALROVIKRand.Rand.Seed(7);
            return TestSupport.NewGame("Curious", "Zorg");
        }

        /// <summary>
        /// Matches a substring of any log entry, so a test can look for a message prefix such as
        /// "Alien Enforcer shoots the ".
        /// </summary>
        private static bool Logged(string text)
        {
            return DALROVIKEngine.TurnTracker.Log.Any(l => l.Key.Contains(text));
        }

        /// <summary>
        /// Returns a new list each call, which lets tests take a list before spawning and use
        /// Except afterwards to keep only the new aliens.
        /// </summary>
        private static List<ProbeInstanceMob> Aliens(ProbeEntity probe, string id)
        {
            return probe.Map.Entites.Mobs.OfType<ProbeInstanceMob>().Where(m => m.Definition.Id == id).ToList();
        }

        private static MobManager Manager(ProbeEntity probe)
        {
            // Reaches the manager through the first vermin's group, so the new game must already
            // hold at least one ALIEN_VERMIN, or indexing throws.
            return Aliens(probe, "ALIEN_VERMIN")[0].Group.Manager;
        }

        // Shoots the alien as the rover's laser does when it hits.
        private static void Shoot(ProbeEntity probe, ProbeInstanceMob alien)
        {
            probe.Map.TakeDamage(new DALROVIKPoint(alien.X, alien.Y), 10);
        }

        [Fact]
        public void VerminBesideAConduitGnawOnItAndTheLogSaysSo()
        {
            ProbeEntity probe = NewGame().ProbeEntity;
            List<DALROVIKPoint> conduits = TestSupport.Lay(probe, 3);
            // Picks the first free tile directly above or below any laid conduit, so the vermin
            // starts next to one; First throws if every such tile is blocked.
            DALROVIKPoint spot = conduits.SelectMany(c => new[] { new DALROVIKPoint(c.X, c.Y - 1), new DALROVIKPoint(c.X, c.Y + 1) })
                .First(p => !probe.Map.Collision(p.X, p.Y));
            Manager(probe).AddVermin(spot.X, spot.Y);

            // Runs up to 20 batches of 500 turns and stops early once the gnawing message is
            // logged.
            for (int i = 0; i < 20 && !Logged("Alien Vermin is gnawing on the conduit!"); i++)
                TestSupport.Turns(500);

            Assert.True(Logged("Alien Vermin is gnawing on the conduit!"));
            // At least one conduit must have lost health.
            Assert.Contains(conduits, c => probe.Map.MapTiles[c.X, c.Y].Structure.HealthPercent < 1);
        }

        [Fact]
        public void AHerdCrossesTheMapAndLeavesByTheFarEdge()
        {
            ProbeEntity probe = NewGame().ProbeEntity;
            List<ProbeInstanceMob> before = Aliens(probe, "ALIEN_BEAST");
            Manager(probe).AddHerd();
            // Maps each newly added beast to its starting tile so the distance it covered can be
            // checked later.
            Dictionary<ProbeInstanceMob, DALROVIKPoint> herd = Aliens(probe, "ALIEN_BEAST").Except(before).ToDictionary(m => m, m => new DALROVIKPoint(m.X, m.Y));

            for (int i = 0; i < 60 && herd.Keys.Any(m => probe.Map.Entites.Mobs.Contains(m)); i++)
                TestSupport.Turns(500);

            // Keeps Assert.All from passing on an empty herd.
            Assert.NotEmpty(herd);
            Assert.All(herd, pair =>
            {
                ProbeInstanceMob beast = pair.Key;
                Assert.DoesNotContain(beast, probe.Map.Entites.Mobs);
                // The last position of each beast must lie on a map edge.
                Assert.True(beast.X == 0 || beast.Y == 0 || beast.X == probe.Map.Width - 1 || beast.Y == probe.Map.Height - 1);
                // Each beast must have moved more than half the map width along either axis, so a
                // beast that only stepped off a nearby edge fails.
                Assert.True(Math.Max(Math.Abs(beast.X - pair.Value.X), Math.Abs(beast.Y - pair.Value.Y)) > probe.Map.Width / 2);
            });
        }

        [Fact]
        public void ChildrenReachAPartMakeMischiefThereAndFleeWhenHurt()
        {
            ProbeEntity probe = NewGame().ProbeEntity;
            TestSupport.Lay(probe, 3);
            List<ProbeInstanceMob> before = Aliens(probe, "ALIEN_CHILD");
            Manager(probe).AddChildren();
            List<ProbeInstanceMob> children = Aliens(probe, "ALIEN_CHILD").Except(before).ToList();

            TestSupport.Turns(5);
            // Runs until at least one child's path is empty, meaning it has arrived, or until 400
            // batches have passed.
            for (int i = 0; i < 400 && children.All(c => c.Path.Count > 0); i++)
                TestSupport.Turns(5);
            ProbeInstanceMob arrived = children.First(c => c.Path.Count == 0);
            // The arrived child must be within one tile, diagonals included, of a probe structure.
            Assert.Contains(probe.Structures, s => Math.Abs(s.X - arrived.X) <= 1 && Math.Abs(s.Y - arrived.Y) <= 1);
            string where = string.Join(";", children.Select(c => c.X + "," + c.Y));
            TestSupport.Turns(25);
            // Every child's position must be unchanged after 25 more turns, since the children
            // stay put at the part.
            Assert.Equal(where, string.Join(";", children.Select(c => c.X + "," + c.Y)));

            Shoot(probe, arrived);
            for (int i = 0; i < 400 && children.Any(c => probe.Map.Entites.Mobs.Contains(c)); i++)
                TestSupport.Turns(5);
            // One shot hurts the child without killing it, and every child then leaves the map.
            Assert.False(arrived.Dead);
            Assert.DoesNotContain(probe.Map.Entites.Mobs, m => children.Contains(m));
        }

        [Fact]
        public void ShootingAliensRaisesThreatSoScientistsAndPast300SoldiersCome()
        {
            ProbeEntity probe = NewGame().ProbeEntity;
            MobManager manager = Manager(probe);
            manager.AddChildren();
            Shoot(probe, Aliens(probe, "ALIEN_CHILD")[0]);
            // One shot at a child raises threat from 0 to 100.
            Assert.Equal(100, manager.Threat);

            TestSupport.Turns(500);
            Assert.NotEmpty(Aliens(probe, "ALIEN_SCIENTIST"));
            // Scientists arrive at 100 threat, but soldiers do not yet.
            Assert.Empty(Aliens(probe, "ALIEN_SOLDIER"));

            ProbeInstanceMob scientist = Aliens(probe, "ALIEN_SCIENTIST")[0];
            Shoot(probe, scientist);
            Shoot(probe, scientist);
            // Two shots at a scientist bring the total to 300, the level at which soldiers follow.
            Assert.Equal(300, manager.Threat);
            TestSupport.Turns(500);
            Assert.NotEmpty(Aliens(probe, "ALIEN_SOLDIER"));
        }

        [Fact]
        public void SoldiersHuntTheProbeAndShootIt()
        {
            ProbeEntity probe = NewGame().ProbeEntity;
            Manager(probe).AddSoldiers();

            // Runs up to 600 batches of 5 turns until a soldier's shot appears in the log.
            for (int i = 0; i < 600 && !Logged("Alien Enforcer shoots the "); i++)
                TestSupport.Turns(5);

            Assert.True(Logged("Alien Enforcer shoots the "));
            Assert.True(probe.Core.HealthPercent < 1 || probe.Rover.HealthPercent < 1);
        }

        // The text of the end panel of a game won with the given threat.
        private static string Ending(int threat)
        {
            ProbePlayState state = NewGame();
            Manager(state.ProbeEntity).UpdateThreat(threat);
            // Runs one update with no key press before the won game is ended.
            state.Update(0, TestSupport.NoKey(), 0f);
            state.CallGameOver(true);
            // fullText is not public, so it is read through reflection; its lines are joined with
            // spaces.
            FieldInfo text = typeof(DALROVIKPanelText).GetField("fullText", BindingFlags.NonPublic | BindingFlags.Instance);
            return string.Join(" ", (List<string>)text.GetValue(state.EndPanel));
        }

        [Fact]
        public void AWonGameEndsInWarFrom300ThreatAndInAllianceBelow()
        {
            // The braces on both sides mean the word sits between colour tags. 300 is the lowest
            // threat that ends in war, and 299 ends in an alliance.
            Assert.Contains("}war{", Ending(300));
            Assert.Contains("}alliance{", Ending(299));
        }
    }
}
