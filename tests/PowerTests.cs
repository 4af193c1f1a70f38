/*
 * The probe's power network at work in a new game: energy pulses along the conduits, activated
 * parts, the use menu, running out of power, and broken links.
 */
using System.Collections.Generic;
using System.Linq;
using DALROVIK.GameStates;
using DALROVIK.Input;
using DALROVIK.Probe;
using DALROVIK.Probe.Instances;
using DALROVIK.Probe.Instances.Graphing;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Probe.PlanetDefs;
using DALROVIK.Util;
using Xunit;

namespace DALROVIK.Tests
{
    /// <summary>
    /// Apart from the part-placing helper, each test starts from NewGame, so the engine, content
    /// and score are fresh, and most drive the probe directly through TestSupport.Turns and
    /// ProbeEntity.Update rather than through key input.
    /// </summary>
    public class PowerTests
    {
        private static ProbePlayState NewGame()
        {
            return TestSupport.NewGame("Volt", "Ampere");
        }

        /// <summary>
        /// Places the part at the coordinates it was built with and hands it back with its own
        /// type, so a test can set its energy or toggle it in one line.
        /// </summary>
        private static T Add<T>(ProbeEntity probe, T part) where T : ProbeInstanceStructure
        {
            probe.AddPart(part, part.X, part.Y);
            return part;
        }

        [Fact]
        public void CoreSendsEnergyToTheConnectedRoverAsAPulseAlongTheConduits()
        {
            ProbeEntity probe = NewGame().ProbeEntity;
            TestSupport.Lay(probe, 3);
            probe.Rover.Energy = 50;

            // One core cycle makes the core send energy: the core already reads 90 while the rover
            // still reads 50, because the energy travels as a pulse that only Update moves along
            // the three conduit tiles.
            TestSupport.Turns(RoverData.CoreSpeed);
            Assert.Equal(90, probe.Core.Energy);
            Assert.Equal(50, probe.Rover.Energy);
            probe.Update(1f);

            // A full second of Update lets the pulse reach the rover: 50 plus the 10 the core gave
            // up makes 60.
            Assert.Equal(60, probe.Rover.Energy);
        }

        [Fact]
        public void SolarSurplusFillsTheEmptiestBatteryAndBatteriesRefillALowCore()
        {
            ProbeEntity probe = NewGame().ProbeEntity;
            // These are the single conduit tile, the tile two steps out beyond it, and the tile
            // one step sideways from the core; the solar part goes at the conduit's x and the
            // sideways tile's y, next to both.
            DALROVIKPoint end = TestSupport.Lay(probe, 1)[0], a = TestSupport.From(probe, 2), b = TestSupport.From(probe, 1, true);
            Add(probe, new ProbeInstanceSolar(probe.Map, end.X, b.Y));
            ProbeInstanceBattery fuller = Add(probe, new ProbeInstanceBattery(probe.Map, a.X, a.Y));
            ProbeInstanceBattery emptier = Add(probe, new ProbeInstanceBattery(probe.Map, b.X, b.Y));
            fuller.Energy = 80;
            emptier.Energy = 20;

            TestSupport.Turns(RoverData.CoreSpeed);
            probe.Update(1f);
            // The surplus goes only to the battery holding less: 20 becomes 25, and the one at 80
            // is left alone.
            Assert.Equal(new[] { 80, 25 }, new[] { fuller.Energy, emptier.Energy });

            // With the core dropped to 10, the next cycle takes 5 from each battery (80 to 75, 25
            // to 20) and the core ends at 25.
            probe.Core.Energy = 10;
            TestSupport.Turns(RoverData.CoreSpeed);
            probe.Update(1f);
            Assert.Equal(new[] { 75, 20, 25 }, new[] { fuller.Energy, emptier.Energy, probe.Core.Energy });
        }

        [Fact]
        public void PoweredTransmitterCompletesTheMission()
        {
            ProbePlayState state = NewGame();
            ProbeEntity probe = state.ProbeEntity;
            TestSupport.Lay(probe, 1);
            DALROVIKPoint p = TestSupport.From(probe, 2);
            ProbeInstanceComm comm = Add(probe, new ProbeInstanceComm(probe.Map, p.X, p.Y));
            // The transmitter sits two tiles out, past the single conduit tile, and is switched on
            // before any power has reached it.
            comm.ToggleActivation();

            TestSupport.Turns(RoverData.CoreSpeed);
            probe.Update(1f);
            TestSupport.Turns(RoverData.CoreSpeed);
            probe.Update(0.1f);

            Assert.Equal("Mission Complete!", state.EndPanel.TitleString);
        }

        [Fact]
        public void UseMenuRadarScansTheAreaAroundTheRover()
        {
            ProbePlayState state = NewGame();
            ProbeEntity probe = state.ProbeEntity;
            probe.Rover.AddToInventory("PROBE_RADAR", 1);
            probe.Rover.EquipUnequip(probe.Rover.Inventory.Last().Item, true);
            // A tile six steps from the core reads a hit chance of 10 before the scan and 50 after
            // it; that change is how the test tells that the scan happened.
            DALROVIKPoint far = TestSupport.From(probe, 6);
            Assert.Equal(10, probe.Map.GetHitChance(far));

            // [u] opens the use menu and [a] picks the radar's entry; the Update that follows lets
            // the scan take effect on the map.
            state.Update(0, TestSupport.Press(DALROVIKKey.U), 0f);
            state.Update(0, TestSupport.Press(DALROVIKKey.A), 0f);
            probe.Update(1f);

            Assert.Equal(50, probe.Map.GetHitChance(far));
            // Using the radar costs the rover energy, leaving it at 95.
            Assert.Equal(95, probe.Rover.Energy);
        }

        [Fact]
        public void AnEmptyRoverShutsDownAndRestartsWhenThePowerComes()
        {
            ProbePlayState state = NewGame();
            state.ProbeEntity.Rover.Energy = 0;

            // Pressing [s] with the rover at zero energy is what puts the play state into
            // shutdown.
            state.Update(0, TestSupport.Press(DALROVIKKey.S), 0f);
            Assert.True(state.StateShutDown);
            // A core cycle then sends power, and after two short updates the state is back up.
            TestSupport.Turns(RoverData.CoreSpeed);
            state.Update(0, TestSupport.NoKey(), 0.1f);
            state.Update(0, TestSupport.NoKey(), 0.1f);

            Assert.False(state.StateShutDown);
        }

        [Fact]
        public void StayingEmptyEndsWithMissionFailure()
        {
            ProbePlayState state = NewGame();
            // After Drain, four turns follow, each advanced by hand with 0.6 s of frame time,
            // before the end panel is read.
            state.ProbeEntity.Drain();

            state.Update(0, TestSupport.Press(DALROVIKKey.S), 0f);
            for (int i = 0; i < 4; i++)
            {
                DALROVIKEngine.TurnTracker.Advance();
                state.Update(0, TestSupport.NoKey(), 0.6f);
            }

            Assert.Equal("Mission Failure!", state.EndPanel.TitleString);
        }

        [Fact]
        public void ABrokenConduitCutsOffTheRoverAndStopsTheCameraBeyondIt()
        {
            ProbePlayState state = NewGame();
            ProbeEntity probe = state.ProbeEntity;
            List<DALROVIKPoint> tiles = TestSupport.Lay(probe, 2);
            DALROVIKPoint p = TestSupport.From(probe, 3);
            ProbeInstanceCamera camera = Add(probe, new ProbeInstanceCamera(probe.Map, p.X, p.Y));
            camera.ToggleActivation();
            camera.Energy = camera.MaxEnergy;
            // After its structure turns have passed, the powered and filled camera is among the
            // map's vision sources.
            TestSupport.Turns(ProbeConsts.CAMERA_STRUCTURE_TURNS);
            Assert.Contains(camera, probe.Map.VisionSources);

            // Damaging the first conduit tile by 10 breaks the link to everything past it, the
            // camera included; the further turns and the [s] press let the probe act on the cut.
            probe.Map.TakeDamage(tiles[0], 10);
            TestSupport.Turns(ProbeConsts.CAMERA_STRUCTURE_TURNS);
            state.Update(0, TestSupport.Press(DALROVIKKey.S), 0f);

            // Once cut off, the camera leaves the solid structures and gives no vision, the rover
            // reports itself disconnected, and the turn log carries the warning.
            Assert.DoesNotContain(camera, probe.SolidStructures);
            Assert.DoesNotContain(camera, probe.Map.VisionSources);
            Assert.False(probe.Rover.Connected);
            Assert.Contains(DALROVIKEngine.TurnTracker.Log, e => e.Key == "DISCONNECTED FROM CORE!");
        }

        [Fact]
        public void RemovingTheRootPartTakesEveryPartOffTheGraph()
        {
            ProbeEntity probe = NewGame().ProbeEntity;
            TestSupport.Lay(probe, 2);
            ProbeGraph graph = probe.Graph;

            // Removing the core's node alone empties the whole graph, so no part keeps a place on
            // it without the core.
            graph.RemoveSingleNode(probe.Core.InstanceId);

            Assert.Empty(graph.Nodes);
        }

        [Fact]
        public void APulseIsLostWhenTheConduitAheadOfItBreaks()
        {
            ProbeEntity probe = NewGame().ProbeEntity;
            List<DALROVIKPoint> tiles = TestSupport.Lay(probe, 3);
            probe.Rover.Energy = 50;
            TestSupport.Turns(RoverData.CoreSpeed);
            // A 0.03 s update sets the pulse moving; the second conduit tile, still ahead of it,
            // is broken next.
            probe.Update(0.03f);

            probe.Map.TakeDamage(tiles[1], 10);
            probe.Update(1f);

            // The rover still reads 50 and no pulse remains, so the pulse vanished at the gap
            // instead of delivering its energy.
            Assert.Equal(50, probe.Rover.Energy);
            Assert.Empty(probe.Pulses);
        }
    }
}
