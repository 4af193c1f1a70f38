/*
 * The title screen driven through DALROVIKProbeGame: its menu keys, the help pages, the settings
 * toggles, quitting, and naming the probe and planet to start a game.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using DALROVIK.GameData;
using DALROVIK.GameStates;
using DALROVIK.Input;
using DALROVIK.Probe;
using Xunit;
using static DALROVIK.Input.DALROVIKKey;

namespace DALROVIK.Tests
{
    /// <summary>
    /// Apart from QuitEndsTheProgram, which runs the real program, the tests build a game with
    /// NewGame, drive it only through Update calls with made-up key input, and check the console
    /// text that Screen reads or the panels on the title state.
    /// </summary>
    public class TitleTests
    {
        // Runs the game for `frames` frames of 0.05 s, the first carrying the key (if any).
        internal static void Frames(DALROVIKGame game, int frames = 20, DALROVIKKey? key = null, bool shift = false)
        {
            // Only the first frame carries the key, so a key is pressed once however many frames
            // run; the default 20 frames are one second of game time.
            for (int i = 0; i < frames; i++)
                game.Update(0, i == 0 && key != null ? TestSupport.Press(key.Value, shift) : TestSupport.NoKey(), 0.05f);
        }

        internal static void Type(DALROVIKGame game, params DALROVIKKey[] keys)
        {
            // Each key is its own single-frame press, so every key reaches the game on a separate
            // frame.
            foreach (DALROVIKKey key in keys)
                Frames(game, 1, key);
        }

        // The console as text, read back through the font's glyph table.
        internal static string Screen()
        {
            // The font maps characters to glyphs; this builds the reverse map, and where several
            // characters share a glyph the first one listed is kept.
            Dictionary<string, string> chars = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> glyph in LoadedData.Font.Glyphs)
                if (!chars.ContainsKey(glyph.Value))
                    chars[glyph.Value] = glyph.Key;
            StringBuilder text = new StringBuilder();
            for (int y = 0; y < DALROVIKEngine.Console.TilesHigh; y++)
            {
                for (int x = 0; x < DALROVIKEngine.Console.TilesWide; x++)
                    text.Append(chars.TryGetValue(DALROVIKEngine.Console[x, y].Glyph, out string c) ? c : " ");
                text.Append('\n');
            }
            return text.ToString();
        }

        internal static DALROVIKProbeGame NewGame()
        {
            // Init gives each game a new temporary documents folder, so settings saved by one test
            // do not carry into the next.
            TestSupport.Init();
            DALROVIKProbeGame game = new DALROVIKProbeGame();
            // A first second of frames lets the title screen draw before a test reads it.
            Frames(game);
            return game;
        }

        // From the title menu: [p], the probe's name, Enter, the planet's name, Enter, then play.
        internal static void StartGame(DALROVIKGame game, DALROVIKKey[] probe, DALROVIKKey[] planet)
        {
            Frames(game, 20, P);
            Type(game, probe);
            Frames(game, 20, Enter);
            Type(game, planet);
            Frames(game, 20, Enter);
        }

        static TitleState Title(DALROVIKGame game)
        {
            return (TitleState)game.State;
        }

        [Fact]
        public void BackstoryAndCreditsOpenAndEscClosesThem()
        {
            DALROVIKProbeGame game = NewGame();
            Assert.Contains("[l]eaderboards", Screen());
            Assert.Contains("a game by", Screen());

            // The Esc checks read the panel properties on the title state: null means the panel is
            // closed.
            Frames(game, 20, B);
            Assert.Contains("These are their stories.", Screen());
            Frames(game, 20, Escape);
            Assert.Null(Title(game).StoryPanel);

            Frames(game, 20, C);
            Assert.Contains("made for the 2016 7DRL challenge.", Screen());
            Frames(game, 20, Escape);
            Assert.Null(Title(game).CreditPanel);
        }

        [Fact]
        public void HelpOpensItsPagesAndEscGoesBackThenCloses()
        {
            DALROVIKProbeGame game = NewGame();
            // [h] opens help on its main page, and [c] and [i] open subpages; the first Esc
            // returns to Main and a second one closes help.
            Frames(game, 20, H);
            Frames(game, 20, C);
            Assert.Equal("Controls", Title(game).HelpPanel.HelpState);
            Assert.Contains("o scores", Screen());
            Frames(game, 20, Escape);
            Assert.Equal("Main", Title(game).HelpPanel.HelpState);

            Frames(game, 20, I);
            Assert.Equal("Items", Title(game).HelpPanel.HelpState);
            Assert.Contains("Battery:", Screen());
            Frames(game, 20, Escape);
            Frames(game, 20, Escape);
            Assert.Null(Title(game).HelpPanel);
        }

        [Fact]
        public void AmbientAndSoundTogglesShowOnTheMenuAndAreKeptInConfig()
        {
            DALROVIKProbeGame game = NewGame();
            // The starting values are read first, so the test holds whichever way the config
            // starts.
            bool music = DALROVIKEngine.Settings.PlayMusic, sound = DALROVIKEngine.Settings.PlaySound;

            Frames(game, 20, A);
            Frames(game, 20, S);
            Assert.Contains("[a]mbient  : " + (music ? "OFF" : "ON"), Screen());
            // A second settings object loaded from the same root and documents paths shows that
            // the toggles were written to disk, not only held in memory.
            DALROVIKSettings reloaded = new DALROVIKSettings(DALROVIKEngine.Settings.RootPath, DALROVIKEngine.Settings.DocPath);
            reloaded.LoadSettings();
            Assert.Equal(!music, reloaded.PlayMusic);
            Assert.Equal(!sound, reloaded.PlaySound);

            // Toggling both again returns the settings to their starting values.
            Frames(game, 20, A);
            Frames(game, 20, S);
            Assert.Equal(music, DALROVIKEngine.Settings.PlayMusic);
        }

        // The program itself, under the test's X display: [q] on the title menu ends it.
        [Fact]
        public void QuitEndsTheProgram()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Starts the built executable under mono from the test output folder; this needs an X
            // display and the xdotool program.
            using (Process program = Process.Start(new ProcessStartInfo("mono", "DALROVIK.exe") { WorkingDirectory = dir, UseShellExecute = false }))
            {
                try
                {
                    // search --sync waits until a window with that title exists, and the first id
                    // printed is used.
                    string window = Xdotool("search --sync --name \"Probe Game!\"").Split('\n')[0];
                    // Sends [q] to the window up to 20 times with a 500 ms wait after each, so a
                    // slow start still gets the key; the loop stops once the program has exited.
                    for (int i = 0; i < 20 && !program.HasExited; i++)
                    {
                        Xdotool("windowfocus --sync " + window + " key q");
                        program.WaitForExit(500);
                    }
                    Assert.True(program.HasExited);
                    Assert.Equal(0, program.ExitCode);
                }
                finally
                {
                    // A program that never quit is killed here so that it does not outlive the
                    // test.
                    if (!program.HasExited)
                        program.Kill();
                }
            }
        }

        static string Xdotool(string arguments)
        {
            Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            // Waits at most 30 s for xdotool, kills it if it is still running, and returns
            // whatever it printed.
            if (!xdotool.WaitForExit(30000))
                xdotool.Kill();
            return xdotool.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void PlayAsksForNonEmptyProbeAndPlanetNamesThenStartsTheGame()
        {
            DALROVIKProbeGame game = NewGame();
            Frames(game, 20, P);
            // Enter with an empty name leaves the input panel open.
            Frames(game, 20, Enter);
            Assert.NotNull(Title(game).InputPanel);
            // BackSpace removes the x, so the probe is named "vo".
            Type(game, V, O, X, BackSpace);
            Frames(game, 20, Enter);
            Assert.Null(Title(game).InputPanel);
            // The planet name typed here makes the game set the score's Flagged, which is checked
            // below.
            Type(game, S, H, I, T, Space, H, O, L, E);
            Frames(game, 20, Enter);

            Assert.IsType<ProbePlayState>(game.State);
            Assert.Equal("vo", ProbeConsts.GameScore.ProbeName);
            Assert.Equal("shit hole", ProbeConsts.GameScore.PlanetName);
            Assert.True(ProbeConsts.GameScore.Flagged);
        }
    }
}
