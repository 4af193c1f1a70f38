/*
 * The leaderboards: fetches the score lists from the score server and shows the diplomats (won
 * without starting a war, fewest turns first) and the warmongers (most threat first), and, when
 * a score was just posted, the player's own entry highlighted. Says so when the server is out of reach.
 */
using System;
using System.Collections.Generic;
using DALROVIK.Console;
using DALROVIK.Console.Panels;
using DALROVIK.Probe.Scoring;
using DALROVIK.Util;

namespace DALROVIK.Probe.UI
{
    class ProbePanelHighScores : DALROVIKPanelText
    {
        int postId;
        HighScoreList scores;

        public ProbePanelHighScores(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style, int postId) : base(parent, bounds, style)
        {
            this.postId = postId;
        }

        public void LoadScores()
        {
            ClearText();
            scores = null;
            try
            {
                scores = new HighScoreService().GetScores("XML", postId);
            }
            catch (Exception)
            {
            }

            if (scores == null)
            {
                AddText("the score server can't be reached.");
                return;
            }

            ListScores(margin.Width, margin.Height);
        }

        //the panel may start partly off the console: lay the lists out for the size it is shown at
        public override void Transition(string state, bool blankConsole = true)
        {
            DALROVIKRect shown = Transitions[state].To;
            if (state == "Show" && scores != null)
                ListScores(shown.Width - marginLeft - marginRight, shown.Height - marginTop - marginBottom);
            base.Transition(state, blankConsole);
        }

        void ListScores(int width, int height)
        {
            ClearText();
            //room for both lists, their titles and the player's own entry
            int rows = (height - 6) / 2;
            AddList("diplomats", "turns", scores.DiploScores, rows, width, false);
            AddText("");
            AddList("war", "threat", scores.WarScores, rows, width, true);

            Score mine = scores.PersoalScoreDiplo ?? scores.PersoalScoreWar;
            if (postId >= 0 && mine != null)
            {
                AddText("");
                AddText("{" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}" + Row("you", mine, width, scores.PersoalScoreWar != null) + "{#}");
            }
        }

        void AddList(string title, string figure, List<Score> list, int rows, int width, bool war)
        {
            AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}" + title + "{#} (" + figure + ")");
            for (int i = 0; i < list.Count && i < rows; i++)
            {
                AddText(Row((i + 1).ToString(), list[i], width, war));
            }
        }

        //rank, probe and planet, and the figure the list ranks by on the right
        string Row(string rank, Score score, int width, bool war)
        {
            string figure = (war ? score.Threat : score.Turns).ToString();
            int room = Math.Max(0, width - 6 - figure.Length);
            string names = score.ProbeName + " of " + score.PlanetName;
            if (names.Length > room)
                names = names.Substring(0, room);
            return rank.PadLeft(3) + " " + names.PadRight(room) + " " + figure;
        }
    }
}
