/*
 * Engine start-up (settings, data and console from the shipped files), game-state switching,
 * sound and key presses.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DALROVIK.Audio;
using DALROVIK.GameData;
using DALROVIK.Input;
using OpenTK.Audio.OpenAL;
using Xunit;

namespace DALROVIK.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// A state that counts its CleanUp calls, so a test can see when the game discards it.
        /// </summary>
        class CountingState : DALROVIKGameState
        {
            public int CleanUps;

            public CountingState(string name, DALROVIKGame game) : base(name, game) { }

            public override void CleanUp() { CleanUps++; }
        }

        /// <summary>
        /// A game with two state factories, each building a new CountingState when called, so
        /// identity checks can tell a reused state from a freshly built one.
        /// </summary>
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
            // The checks below read the engine's Settings and Console, which TestSupport.Init sets
            // up from the shipped files.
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

            // Switching to the name that is already current keeps the same object and runs no
            // clean-up.
            game.SwitchState("One");
            Assert.Same(first, game.State);
            Assert.Equal(0, first.CleanUps);

            // Leaving One cleans it up exactly once, and coming back builds a new One rather than
            // reusing the old object.
            game.SwitchState("Two");
            game.SwitchState("One");
            Assert.Equal(1, first.CleanUps);
            Assert.NotSame(first, game.State);
            Assert.Equal("One", game.State.Name);
        }

        [Fact]
        public void AStoppedLoopingSoundStaysStoppedAndMusicCanBeTurnedOffBeforeItLoads()
        {
            TestSupport.Init();
            // Music is switched off before any sound is created; UpdateSettings passes the change
            // on to the sound player.
            DALROVIKEngine.Settings.PlayMusic = false;
            DALROVIKEngine.SoundPlayer.UpdateSettings();

            string wav = DALROVIKEngine.Settings.CurrentAudioPath + "ambient.wav";
            using (File.OpenRead(wav))
            {
                // The file is open elsewhere; the sound still loads.
                DALROVIKSound sound = new DALROVIKSound(wav);
                // Play(true) starts the sound looping; the Update after Stop must not start the
                // loop again.
                sound.Play(true);
                sound.Stop();
                sound.Update();

                // The OpenAL source handle is private, so it is read by reflection to ask OpenAL
                // for the source's actual state.
                int source = (int)typeof(DALROVIKSound).GetField("source", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sound);
                AL.GetSource(source, ALGetSourcei.SourceState, out int state);
                Assert.NotEqual((int)ALSourceState.Playing, state);
                sound.Dispose();
            }
        }

        [Fact]
        public void APressFindsItsBindingInAHashSetWhateverTheLockKeys()
        {
            HashSet<DALROVIKKeyPress> bindings = new HashSet<DALROVIKKeyPress> { new DALROVIKKeyPress(DALROVIKKey.A, shift: true) };

            // This press carries extra flags beyond the binding's shift, yet it must compare equal
            // and hash alike for Contains to find it; the press without shift is not found, so
            // shift does count.
            Assert.Contains(new DALROVIKKeyPress(DALROVIKKey.A, false, true, false, false, true, true, false), bindings);
            Assert.DoesNotContain(new DALROVIKKeyPress(DALROVIKKey.A), bindings);
        }
    }
}
