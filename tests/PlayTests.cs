/*
 * The play screen driven by keys: the new planet, moving and laying conduit, look and view, the
 * inventory, building, the loot panels, and the log, power, help and quit keys.
 */
using System.Linq;
using DALROVIK.GameStates;
using DALROVIK.Input;
using DALROVIK.Mapping;
using DALROVIK.Probe;
using DALROVIK.Probe.Instances;
using DALROVIK.Probe.Instances.Mobs;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Probe.PlanetDefs;
using DALROVIK.Util;
using Xunit;
using static DALROVIK.Input.DALROVIKKey;

namespace DALROVIK.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// Starts a game and runs one idle second so it settles before a test presses any keys.
        /// </summary>
        internal static ProbePlayState NewGame()
        {
            ProbePlayState play = TestSupport.NewGame("Tess", "Ampere");
            Key(play, null);
            return play;
        }

        // A second of frames of 0.05 s, the first carrying the key; turns run before each, as in the engine.
        internal static void Key(ProbePlayState play, DALROVIKKey? key, bool shift = false, bool control = false)
        {
            for (int i = 0; i < 20; i++)
            {
                DALROVIKEngine.TurnTracker.Advance();
                // Only the first frame carries the key, so a key is never repeated within the
                // second.
                play.Update(0, i == 0 && key != null ? TestSupport.Press(key.Value, shift, control) : TestSupport.NoKey(), 0.05f);
            }
        }

        private static int Count(ProbeRover rover, string id)
        {
            // Adds up the counts of every stack with this id, so a split stack still counts in
            // full.
            return rover.Inventory.Where(s => s.Item.Definition.Id == id).Sum(s => s.Count);
        }

        [Fact]
        public void ANewGameShowsThePlanetWithTheProbeItsPartsAndVermin()
        {
            ProbePlayState play = NewGame();
            ProbeEntity probe = play.ProbeEntity;
            DALROVIKMapSpace[] tiles = play.MapPanel.Map.MapTiles.Cast<DALROVIKMapSpace>().ToArray();
            var parts = tiles.Select(t => t.Structure).Where(s => s != null).ToList();

            // The planet is made of ALIEN_ terrain and structures.
            Assert.Contains(tiles, t => t.TerrainTile.Definition.Id.StartsWith("ALIEN_"));
            Assert.Contains(parts, s => s.Definition.Id.StartsWith("ALIEN_"));
            Assert.Equal(probe.Core.Position, probe.Rover.Position);
            // The comm part sits at least 32 steps, by Manhattan distance, from the core.
            Assert.True(DALROVIKPoint.ManhattanDistance(probe.Core.Position, parts.OfType<ProbeInstanceComm>().Single().Position) >= 32);
            Assert.Equal(16, parts.OfType<ProbeInstanceSolar>().Count());
            Assert.InRange(parts.OfType<ProbeInstanceStorage>().Count(), 11, 14);
            Assert.InRange(parts.OfType<ProbeInstanceBattery>().Count(), 3, 6);
            Assert.Contains(play.MapPanel.Map.Entites.MobTracker.Values, m => m is ProbeInstanceMob && m.Definition.Id == "ALIEN_VERMIN");
            string screen = TitleTests.Screen();
            Assert.Contains("rover     100/100", screen);
            Assert.Contains("[b]uild", screen);
        }

        [Fact]
        public void TheRoverLaysConduitRidesTheRailsWaitsAndTakesConduitUpEachForEnergyAndTurns()
        {
            ProbePlayState play = NewGame();
            ProbeRover rover = play.ProbeEntity.Rover;
            play.ProbeEntity.Core.Energy = 0;
            int x = rover.X, turn = DALROVIKEngine.TurnTracker.CurrentTurn;

            // Shift+D moves east laying conduit: one conduit is used (20 → 19) along with 2 energy
            // (100 → 98).
            Key(play, D, shift: true);
            Assert.Equal(x + 1, rover.X);
            Assert.True(play.MapPanel.Map.OnRail(x + 1, rover.Y));
            Assert.Equal(19, Count(rover, "PROBE_CONDUIT"));
            Assert.Equal(98, rover.Energy);
            // Riding back with A and waiting with S cost 1 energy between them, and the three
            // actions so far took 15 turns.
            Key(play, A);
            Key(play, S);
            Assert.Equal(x, rover.X);
            Assert.Equal(97, rover.Energy);
            Assert.Equal(turn + 15, DALROVIKEngine.TurnTracker.CurrentTurn);

            Key(play, D);
            // Control+A steps back west taking the conduit up: the conduit count returns to 20 and
            // the rail is gone, and D plus the pickup take energy from 97 down to 95.
            Key(play, A, control: true);
            Assert.Equal(x, rover.X);
            Assert.False(play.MapPanel.Map.OnRail(x + 1, rover.Y));
            Assert.Equal(20, Count(rover, "PROBE_CONDUIT"));
            Assert.Equal(95, rover.Energy);

            rover.Inventory.Clear();
            // With an empty inventory, Shift+D does not move the rover and logs the shortage
            // instead.
            Key(play, D, shift: true);
            Assert.Equal(x, rover.X);
            Assert.Equal("Not enough conduit!", DALROVIKEngine.TurnTracker.Log.Last().Key);

            // Too little energy to lay it: the conduit stays in the inventory.
            rover.AddToInventory("PROBE_CONDUIT", 1);
            // One energy is less than the 2 the earlier laying move took.
            rover.Energy = 1;
            Key(play, D, shift: true);
            Assert.Equal(x, rover.X);
            Assert.Equal(1, Count(rover, "PROBE_CONDUIT"));
        }

        [Fact]
        public void LookMovesTheCursorAndViewShowsWhatIsUnderIt()
        {
            ProbePlayState play = NewGame();
            ProbeRover rover = play.ProbeEntity.Rover;

            // L enters look mode; Shift+D and D move the cursor 6 columns right in all, then
            // Shift+A and A bring it back onto the core under the rover.
            Key(play, L);
            Key(play, D, shift: true);
            Key(play, D);
            Assert.Equal(rover.X + 6, play.MapPanel.Cursor.X);
            Key(play, A, shift: true);
            Key(play, A);
            Key(play, V);
            Assert.Equal("Probe Core", play.ViewPanel.TitleString);
            Assert.Contains("Probe Core", TitleTests.Screen());

            // Escape unwinds one level at a time: first the view panel, then look mode back to the
            // main menu.
            Key(play, Escape);
            Assert.Null(play.ViewPanel);
            Assert.Equal("Look", play.MenuPanel.State);
            Key(play, Escape);
            Assert.Equal("Main", play.MenuPanel.State);
            Assert.False(play.MapPanel.LookMode);
        }

        [Fact]
        public void InventoryHotkeysOpenTheItemAndEnterInstallsOrUninstallsIt()
        {
            ProbePlayState play = NewGame();
            ProbeRover rover = play.ProbeEntity.Rover;
            // The camera is added directly, so the inventory lists it under hotkey b.
            rover.AddToInventory("PROBE_CAMERA", 1);

            Key(play, I);
            Assert.Contains("[b] Camera x1", TitleTests.Screen());
            Key(play, B);
            Assert.Equal("PROBE_CAMERA", play.InventoryViewPanel.TheItem.Definition.Id);
            // Enter on the item installs it, taking it out of the inventory.
            Key(play, Enter);
            Assert.Equal("PROBE_CAMERA", rover.Installed.Single().Definition.Id);
            Assert.Equal(0, Count(rover, "PROBE_CAMERA"));

            // After Shift+A the screen offers uninstall, and Enter moves the camera back to the
            // inventory.
            Key(play, A, shift: true);
            Assert.Contains("uninstall", TitleTests.Screen());
            Key(play, Enter);
            Assert.Empty(rover.Installed);
            Assert.Equal(1, Count(rover, "PROBE_CAMERA"));
            // A further Enter must leave the count unchanged.
            Key(play, Enter);
            Assert.Equal(1, Count(rover, "PROBE_CAMERA"));
        }

        [Fact]
        public void BuildPlacesThePickedItemInAHighlightedDirectionAndItJoinsTheNetwork()
        {
            ProbePlayState play = NewGame();
            ProbeEntity probe = play.ProbeEntity;
            probe.Rover.AddToInventory("PROBE_BATTERY", 1);

            // The first B opens build and the second picks the battery; W is among the offered
            // directions, and A builds west of the core, where the rover stands.
            Key(play, B);
            Key(play, B);
            Assert.Contains(DALROVIKDirection.W, play.KeyboardInput.BuildDirections);
            Key(play, A);

            ProbeInstanceBattery battery = Assert.IsType<ProbeInstanceBattery>(play.MapPanel.Map.MapTiles[probe.Core.X - 1, probe.Core.Y].Structure);
            // The built battery joins the probe's structures.
            Assert.Contains(battery, probe.Structures);
            Assert.Equal(0, Count(probe.Rover, "PROBE_BATTERY"));
            Assert.Equal("Main", play.MenuPanel.State);
        }

        [Fact]
        public void OnAStorageContainerTheLootPanelsMoveOneToStorageOrAllOfAKindToTheRover()
        {
            ProbePlayState play = NewGame();
            ProbeRover rover = play.ProbeEntity.Rover;
            // A storage container right next to the rover, holding 5 conduit and 2 radar.
            ProbeInstanceStorage storage = new ProbeInstanceStorage(play.MapPanel.Map, rover.X + 1, rover.Y);
            storage.AddToInventory("PROBE_CONDUIT", 5);
            storage.AddToInventory("PROBE_RADAR", 2);
            play.MapPanel.Map.PlaceStructure(storage.X, storage.Y, storage);

            // D steps onto the storage and P opens the loot panels, which list the storage's radar
            // under capital B.
            Key(play, D);
            Key(play, P);
            Assert.Contains("[B] Radar x2", TitleTests.Screen());
            // A moves one conduit to storage: the rover goes 20 → 19 and the storage 5 → 6.
            Key(play, A);
            Assert.Equal(19, Count(rover, "PROBE_CONDUIT"));
            Assert.Equal(6, storage.Inventory.Single(s => s.Item.Definition.Id == "PROBE_CONDUIT").Count);
            // Shift+B takes all of the radar to the rover, where the list then shows it under
            // lower-case b.
            Key(play, B, shift: true);
            Assert.Equal(2, Count(rover, "PROBE_RADAR"));
            Assert.Contains("[b] Radar x2", TitleTests.Screen());

            Key(play, Escape);
            Assert.Null(play.LootPanel);
            // Only conduit is left in storage once the radar has gone.
            Assert.Single(storage.Inventory);
        }

        [Fact]
        public void LogPowerHelpAndQuitKeys()
        {
            ProbePlayState play = NewGame();

            // G toggles the log panel between Expand and Collapse, and R expands the status panel.
            Key(play, G);
            Assert.Equal("Expand", play.LogPanel.CurrentState);
            Key(play, G);
            Assert.Equal("Collapse", play.LogPanel.CurrentState);
            Key(play, R);
            Assert.Equal("Expand", play.StatusPanel.CurrentState);
            Assert.Contains("batteries", TitleTests.Screen());
            // Shift+Slash opens help, and H switches it to the guide.
            Key(play, Slash, shift: true);
            Key(play, H);
            Assert.Equal("Guide", play.HelpPanel.HelpState);
            Assert.True(DALROVIKEngine.Settings.PlaySound);
            Key(play, Escape);
            Key(play, Escape);
            Assert.Null(play.HelpPanel);

            // Shift+1 asks to quit and N declines, closing the prompt; Y then ends the game, and
            // an extra idle second runs before the checks.
            Key(play, Number1, shift: true);
            Key(play, N);
            Assert.False(play.GameOver);
            Assert.Null(play.QuitPrompt);
            Key(play, Number1, shift: true);
            Key(play, Y);
            Key(play, null);
            Assert.True(play.GameOver);
            Assert.Equal("Mission Failure!", play.EndPanel.TitleString);
        }
    }
}
