/*
 * The leaderboards against the score-server stand-in (stubs/score_server.py, started on a free
 * port and reached as the game's proxy): the title's [l] panel, the panel after a submit, the
 * panel with no server, and the lists HighScoreList reads from the stand-in.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DALROVIK.GameStates;
using DALROVIK.Probe;
using DALROVIK.Probe.Scoring;
using Xunit;
using static DALROVIK.Input.DALROVIKKey;

namespace DALROVIK.Tests
{
    // Starts the stand-in on a free port and points the game's web requests at it.
    internal sealed class ScoreServer : IDisposable
    {
        /// <summary>
        /// The python3 server process, kept so that Dispose can stop it.
        /// </summary>
        readonly Process process;

        public ScoreServer()
        {
            int port = FreePort();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs one directory at a time from the test output folder until it finds the
            // script, so the server runs from the folder that holds stubs.
            while (!File.Exists(Path.Combine(dir, "stubs", "score_server.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            process = Process.Start(new ProcessStartInfo("python3", "stubs/score_server.py " + port) { WorkingDirectory = dir, UseShellExecute = false });
            // Every WebRequest that uses the default proxy now goes to the local server, whatever
            // host it names.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            // Polls for up to about 5 s (100 tries, 50 ms apart) and returns at the first
            // connection that succeeds, so tests do not post before the server is listening.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); return; }
                catch (SocketException) { System.Threading.Thread.Sleep(50); }
            }
        }

        // A port nothing listens on: the game's requests fail as with the server out of reach.
        public static void Unreachable()
        {
            // FreePort has already released its listener, so connections to this proxy port are
            // refused.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + FreePort());
        }

        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused loopback port; the listener
        /// is stopped at once, leaving the port free for the server or closed.
        /// </summary>
        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Posts through the game's own HighScoreService and returns the value PostScore returns,
        /// which the tests pass on as the post id for the personal entry.
        /// </summary>
        public static int Post(string probe, string planet, bool won, int threat, int turns, bool flagged = false)
        {
            return new HighScoreService().PostScore(new Score { ProbeName = probe, PlanetName = planet, Won = won, Threat = threat, Turns = turns, Flagged = flagged });
        }

        public void Dispose()
        {
            // Killing the server and waiting for it to exit stops it before the next test starts
            // its own on a new port.
            process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// Every test here except the unreachable one runs inside a using block, so its server is
    /// stopped even when an assertion fails.
    /// </summary>
    public class ScoreTests
    {
        [Fact]
        public void LeaderboardsListThePostedScoresRankedAndEscClosesThem()
        {
            using (new ScoreServer())
            {
                ScoreServer.Post("slowpoke", "mud", true, 10, 900);
                ScoreServer.Post("quick", "ice", true, 20, 100);
                DALROVIKProbeGame game = TitleTests.NewGame();

                TitleTests.Frames(game, 20, L);
                string screen = TitleTests.Screen();
                Assert.Contains("diplomats", screen);
                // Fewer turns rank higher: quick, at 100 turns, comes before slowpoke at 900, and
                // both wins show under the diplomats heading.
                Assert.True(screen.IndexOf("1 quick of ice") < screen.IndexOf("2 slowpoke of mud"));

                TitleTests.Frames(game, 20, Escape);
                Assert.Null(((TitleState)game.State).ScorePanel);
            }
        }

        [Fact]
        public void AfterASubmitTheLeaderboardsListTheServersEntriesAndThePlayersOwn()
        {
            using (new ScoreServer())
            {
                int postId = ScoreServer.Post("vo", "zed", true, 0, 1125);
                DALROVIKProbeGame game = TitleTests.NewGame();

                ((TitleState)game.State).LaunchTopScores(postId);
                TitleTests.Frames(game);
                string screen = TitleTests.Screen();
                Assert.Contains("1 vo of zed", screen);
                Assert.Contains("you vo of zed", screen);
            }
        }

        [Fact]
        public void WithTheServerOutOfReachLeaderboardsSaySoAndTheMenuGoesOn()
        {
            ScoreServer.Unreachable();
            DALROVIKProbeGame game = TitleTests.NewGame();

            TitleTests.Frames(game, 20, L);
            Assert.Contains("the score server can't be reached.", TitleTests.Screen());
            // Esc and then [b] still open the backstory, so a failed score request leaves the
            // title menu usable.
            TitleTests.Frames(game, 20, Escape);
            TitleTests.Frames(game, 20, B);
            Assert.NotNull(((TitleState)game.State).StoryPanel);
        }

        [Fact]
        public void TheStandInSendsBothListsThePersonalEntryAndKeepsFlaggedScoresOut()
        {
            using (new ScoreServer())
            {
                ScoreServer.Post("slow & steady", "mud", true, 10, 900);
                ScoreServer.Post("quick", "ice", true, 20, 100);
                ScoreServer.Post("lost", "rock", false, 0, 50);
                ScoreServer.Post("brute", "ash", false, 350, 400);
                ScoreServer.Post("tyrant", "ash", true, 900, 300);
                int rude = ScoreServer.Post("rude", "ash", true, 0, 10, flagged: true);

                // Asks for the lists in the XML format with the flagged post as the personal
                // entry; the name with an ampersand has to come back intact through it.
                HighScoreList scores = new HighScoreService().GetScores("XML", rude);

                // The results put the two low-threat wins on the diplomatic list, fewer turns
                // first, and tyrant (threat 900) above brute (350) on the war list even though
                // tyrant won; lost, a loss with no threat, is on neither, and the flagged rude
                // score stays off the lists but comes back as the personal diplomatic entry.
                Assert.Equal(new[] { "quick", "slow & steady" }, scores.DiploScores.ConvertAll(s => s.ProbeName));
                Assert.Equal(new[] { "tyrant", "brute" }, scores.WarScores.ConvertAll(s => s.ProbeName));
                Assert.Equal("rude", scores.PersoalScoreDiplo.ProbeName);
                Assert.Null(scores.PersoalScoreWar);
            }
        }
    }
}
