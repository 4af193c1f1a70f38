/*
 * Game over: asks whether to submit the score. [y] posts it and opens a new title on the
 * leaderboards with the new entry highlighted (if the post fails, the leaderboards say the server
 * can't be reached); [n] goes back to a new title.
 */
using System;
using DALROVIK.Console.Panels;
using DALROVIK.Input;
using DALROVIK.Probe;
using DALROVIK.Probe.Scoring;
using DALROVIK.Probe.UI;
using DALROVIK.Util;

namespace DALROVIK.GameStates
{
    internal class GameOverState : DALROVIKGameState
    {
        PanelPromptUpload prompt;

        public GameOverState(DALROVIKGame game) : base("GameOver", game)
        {
            DALROVIKEngine.Console.Clear();
            DALROVIKPanelStyle style = new DALROVIKPanelStyle("BORDER_SINGLE", "STATIC", ProbeConsts.PANEL_HIGHLIGHT_COLOR, ProbeConsts.PANEL_TEXT_COLOR, DALROVIKRenderTextStyle.None, .5f);
            prompt = new PanelPromptUpload(DALROVIKEngine.Console, new DALROVIKRect(0, 0, 0, 0), style, "SUBMIT");
            prompt.MarginLeft += 1;
            prompt.MarginRight += 1;
            prompt.SetScore(ProbeConsts.GameScore.Turns, 0);
            prompt.AddTransition("Initial", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 20, DALROVIKEngine.Console.TilesHigh / 2 - 6, 40, 12),
                DALROVIKPopupAnchor.Center,
                DALROVIKPopupStyle.Expand,
                .3f,
                false,
                true,
                DALROVIKTriggerTextEffect.Show,
                true));
            prompt.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
            prompt.Transition("Initial", true);
        }

        public override void Update(byte animationOffset, DALROVIKInput input, float time)
        {
            prompt.Update(input, time);
            prompt.UpdateConsole(animationOffset);
            // Nothing happens until the prompt has an answer and its opening animation has
            // finished, so a key pressed while the box is still expanding cannot end the state
            // early.
            if (!prompt.Done || prompt.PopupState == DALROVIKPopupState.Opening)
                return;

            // The post id stays -1 when the player declines or when PostScore throws, because the
            // exception is swallowed; the leaderboards are opened with -1 in the failed case.
            int postId = -1;
            if (prompt.YesPressed)
            {
                try
                {
                    postId = new HighScoreService().PostScore(ProbeConsts.GameScore);
                }
                catch (Exception)
                {
                }
            }

            // SwitchState has to come first, because the cast reads Game.State, which only holds
            // the new TitleState after the switch.
            Game.SwitchState("Title");
            if (prompt.YesPressed)
                ((TitleState)Game.State).LaunchTopScores(postId);
        }
    }
}
