/*
 * Game over: submitting the score to the stand-in and landing on the leaderboards, declining and
 * landing on the title, and the in-game scores key.
 */
using DALROVIK.GameStates;
using DALROVIK.Probe;
using Xunit;
using static DALROVIK.Input.DALROVIKKey;

namespace DALROVIK.Tests
{
    public class GameOverTests
    {
        [Fact]
        public void QuitYesShowsTheEntryOnTheLeaderboardsThenTheTitleStartsANewGame()
        {
            // A ScoreServer is kept alive for the whole block so that submitting the score has
            // somewhere to go.
            using (new ScoreServer())
            {
                DALROVIKProbeGame game = TitleTests.NewGame();
                TitleTests.StartGame(game, new[] { V, O }, new[] { Z, E, D });
                DALROVIKGameState firstGame = game.State;
                // Shift+1 opens the quit prompt, Y confirms it, and Escape leaves the end panel,
                // which reaches the game-over screen.
                TitleTests.Frames(game, 20, Number1, shift: true);
                TitleTests.Frames(game, 20, Y);
                TitleTests.Frames(game, 20, Escape);
                Assert.IsType<GameOverState>(game.State);
                Assert.Contains("submit your score?", TitleTests.Screen());

                // Y submits the score; the leaderboard then shows the entry built from the name
                // and planet typed at the start.
                TitleTests.Frames(game, 20, Y);
                Assert.Contains("you vo of zed", TitleTests.Screen());
                TitleTests.Frames(game, 20, Escape);
                Assert.Null(Assert.IsType<TitleState>(game.State).ScorePanel);

                // A second game started from the same title must be a new play state and must take
                // the new planet name.
                TitleTests.StartGame(game, new[] { V, O }, new[] { M, U, D });
                Assert.IsType<ProbePlayState>(game.State);
                Assert.NotSame(firstGame, game.State);
                Assert.Equal("mud", ProbeConsts.GameScore.PlanetName);
            }
        }

        [Fact]
        public void NoGoesBackToTheTitle()
        {
            DALROVIKProbeGame game = TitleTests.NewGame();
            // The score is reset first because this state is entered directly, without a game
            // being played.
            ProbeConsts.ResetScore();
            game.SwitchState("GameOver");

            TitleTests.Frames(game, 20, N);
            Assert.Null(Assert.IsType<TitleState>(game.State).ScorePanel);
        }

        [Fact]
        public void TheInGameScoresKeyOpensAndClosesTheScoresPanel()
        {
            // The score server is made unreachable here; the scores panel must still open and
            // close.
            ScoreServer.Unreachable();
            DALROVIKProbeGame game = TitleTests.NewGame();
            TitleTests.StartGame(game, new[] { V, O }, new[] { Z, E, D });
            ProbePlayState play = (ProbePlayState)game.State;

            // O toggles the scores panel: the first press opens it and the second closes it.
            TitleTests.Frames(game, 20, O);
            Assert.NotNull(play.ScorePanel);
            TitleTests.Frames(game, 20, O);
            Assert.Null(play.ScorePanel);
        }
    }
}
