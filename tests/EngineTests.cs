/*
 * Engine start-up (settings, data and console from the shipped files) and game-state switching.
 */
using System.IO;
using DALROVIK.GameData;
using Xunit;

namespace DALROVIK.Tests
{
    public class EngineTests
    {
        class CountingState : DALROVIKGameState
        {
            public int CleanUps;

            public CountingState(string name, DALROVIKGame game) : base(name, game) { }

            public override void CleanUp() { CleanUps++; }
        }

        class TwoStateGame : DALROVIKGame
        {
            public TwoStateGame()
            {
                States["One"] = () => new CountingState("One", this);
                States["Two"] = () => new CountingState("Two", this);
            }
        }

        [Fact]
        public void InitLoadsSettingsDataAndConsole()
        {
            TestSupport.Init();

            Assert.Equal(DALROVIKEngine.Settings.ScreenTileWidth, DALROVIKEngine.Console.TilesWide);
            Assert.Equal(DALROVIKEngine.Settings.ScreenTileHeight, DALROVIKEngine.Console.TilesHigh);
            Assert.True(File.Exists(DALROVIKEngine.Settings.TextureAtlasPath));
            // The console starts blank, and the renderer finds that glyph's cell in the 16x16 tileset.
            Assert.InRange(LoadedData.Glyphs[DALROVIKEngine.Console[0, 0].Glyph].Id, 0, 255);
        }

        [Fact]
        public void SwitchStateBuildsAFreshStateCleansUpTheOldOneAndIgnoresTheCurrentName()
        {
            TwoStateGame game = new TwoStateGame();
            game.SwitchState("One");
            CountingState first = (CountingState)game.State;

            game.SwitchState("One");
            Assert.Same(first, game.State);
            Assert.Equal(0, first.CleanUps);

            game.SwitchState("Two");
            game.SwitchState("One");
            Assert.Equal(1, first.CleanUps);
            Assert.NotSame(first, game.State);
            Assert.Equal("One", game.State.Name);
        }
    }
}
