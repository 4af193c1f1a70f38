/*
 * Runs the title screen: a full-screen background panel shows a baked text-art logo with a menu
 * beneath it, and menu keys open or close overlay panels for the backstory, credits, help and high
 * scores, or start the name-entry flow. Each frame, Update dispatches the last key press according
 * to menuState, advances every open panel, drops any panel whose Collapse transition has reached
 * Active, and pushes the background and the open panels to the console. Overlay panels are created
 * on demand, and a null field means the panel is closed, so each Toggle method creates its panel
 * on null and collapses it otherwise. Starting play runs two entry panels in sequence, probe name
 * then planet name, and writes their results into ProbeConsts.GameScore before the background
 * collapses and the game switches to the Play state.
 */
using DALROVIK.Console.Panels;
using DALROVIK.Input;
using DALROVIK.Probe;
using DALROVIK.Probe.UI;
using DALROVIK.Util;
using static DALROVIK.Input.DALROVIKKey;

namespace DALROVIK.GameStates
{
    internal class TitleState : DALROVIKGameState
    {
        bool forceUpdate = true;
        /// <summary>
        /// Set once the background's Initial transition has finished and the first menu has been
        /// built. Until then menuState is still null, so no key press is dispatched.
        /// </summary>
        bool initialUpdate;
        /// <summary>
        /// Speed argument shared by both background transitions; the overlay panels pass their own
        /// literal 0.15f or 0.2f instead.
        /// </summary>
        float panelSpeed = 0.15f;
        string CurrentState;
        /// <summary>
        /// Full-screen panel that holds both the baked logo and the menu text; when its Collapse
        /// transition finishes, control passes to the Play state.
        /// </summary>
        public DALROVIKPanelText BackGroundPanel;
        /// <summary>
        /// The overlay panel fields are null while closed. Each one is created by its Toggle or
        /// Launch method and set back to null by Update once its Collapse transition reaches
        /// Active.
        /// </summary>
        public DALROVIKPanelText CreditPanel;
        public DALROVIKPanelText StoryPanel;
        /// <summary>
        /// Set either by ToggleScorePanel from the menu or by LaunchTopScores. If it is already set
        /// when the first menu is built, the first menuState is Scores instead of Main.
        /// </summary>
        public ProbePanelHighScores ScorePanel;
        /// <summary>
        /// InputPanel and PlanetPanel form the two-step name entry: the first collects the probe
        /// name and the second collects the planet name.
        /// </summary>
        public ProbePanelUser InputPanel;
        public ProbePanelUser PlanetPanel;
        public ProbePanelHelp HelpPanel;
        bool startup;
        /// <summary>
        /// Selects which key-handling branch Update uses (Main, Scores, Help, Credits, Story, Input
        /// or Planet). SwitchState sets it, except for OutBound, which leaves it unchanged.
        /// </summary>
        string menuState;
        /// <summary>
        /// A single style is built in the constructor and passed to every panel this state creates,
        /// so all panels share one border, background and set of colors.
        /// </summary>
        public DALROVIKPanelStyle PanelStyle;

        /// <summary>
        /// Opens the backstory panel if it is closed and otherwise starts its collapse. The field
        /// stays non-null until Update sees that the collapse has finished, so the panel keeps
        /// being updated and drawn while it shrinks.
        /// </summary>
        public void ToggleStoryPanel()
        {
            if (StoryPanel == null)
            {
                StoryPanel = new DALROVIKPanelText(DALROVIKEngine.Console, new DALROVIKRect(5, DALROVIKEngine.Console.TilesHigh - 5, DALROVIKEngine.Console.TilesWide - 10, DALROVIKEngine.Console.TilesHigh - 10), PanelStyle);
                // Each margin is widened by one tile beyond what the constructor set, for the
                // left, right, top and title margins.
                StoryPanel.MarginLeft += 1;
                StoryPanel.MarginRight += 1;
                StoryPanel.MarginTop += 1;
                StoryPanel.MarginTitle += 1;

                StoryPanel.TitleString = "Welcome!";
                StoryPanel.AddText("In the year 2050, the discovery of a new earth like planet in the galaxy" +
                    " was no longer news. There were hundreds, if not thousands discovered with naming rights" +
                    " purchased by the large corporations.");
                // Empty strings add blank lines between paragraphs.
                StoryPanel.AddText("");
                StoryPanel.AddText("However the advancements in propulsion and AI in 2050 were front page" +
                    " news.  This put these planets within reach, uniting the world in an effort to send out" +
                    " probes to visit and study these worlds.");
                StoryPanel.AddText("");
                StoryPanel.AddText("Although the world was united in this endeavor, many scientists and" +
                    " engineers felt a deep resentment over the universal corporate adoption of the Imperial" + 
                    " System of weights and measures and many refused to switch.  Although thousands of these" +
                    " probes were produced and launched, a buggy metric to imperial conversion function" +
                    " meant few were lucky enough to reach their targets and the ones that did crash landed," +
                    " strewing parts all over the alien terrain.");
                StoryPanel.AddText("");
                StoryPanel.AddText("Despite the initial disaster, the actions of some of these AI controlled probes" +
                    " determined the course of humanity’s role in the galaxy.");
                StoryPanel.AddText("");
                StoryPanel.AddText("These are their stories.");
                StoryPanel.AddText("");
                StoryPanel.AddText("");
                // The braced hex code colors the text that follows it, up to {#}. Every shortcut
                // key in this file uses the same markup.
                StoryPanel.AddText("Press {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[ESC]{#} to continue.");
                // Called only after all AddText calls, so it sees the complete text; the credit
                // panel skips this call.
                StoryPanel.SizeStrings();

                // Show grows the panel from a 2x2 rect at the screen center to a rect inset 5
                // tiles on every side. On an 80x50 console that is (39,24,2,2) to (5,5,70,40).
                StoryPanel.AddTransition("Show", new DALROVIKPanelTransition(
                   new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                   new DALROVIKRect(5, 5, DALROVIKEngine.Console.TilesWide - 10, DALROVIKEngine.Console.TilesHigh - 10),
                   DALROVIKPopupAnchor.Top,
                   DALROVIKPopupStyle.Down,
                   0.15f,
                   false,
                   true,
                   DALROVIKTriggerTextEffect.Repeat));

                // Collapse reverses Show, shrinking back to the 2x2 center rect with the NiceFade
                // effect. Update nulls the field once this transition reaches Active.
                StoryPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                    new DALROVIKRect(5, 5, DALROVIKEngine.Console.TilesWide - 10, DALROVIKEngine.Console.TilesHigh - 10),
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                    DALROVIKPopupAnchor.Top,
                    DALROVIKPopupStyle.Up,
                    0.15f,
                    false,
                    false,
                    DALROVIKTriggerTextEffect.NiceFade));
                StoryPanel.Transition("Show");
            }
            else
            {
                // Closing only starts the collapse; the panel stays in its field until Update
                // detects the finished transition.
                StoryPanel.Transition("Collapse", true);
            }
        }

        public void ToggleCreditPanel()
        {
            if (CreditPanel == null)
            {
                // Built the same way as the story panel, except that no SizeStrings call follows
                // the text.
                CreditPanel = new DALROVIKPanelText(DALROVIKEngine.Console, new DALROVIKRect(5, DALROVIKEngine.Console.TilesHigh - 5, DALROVIKEngine.Console.TilesWide - 10, DALROVIKEngine.Console.TilesHigh - 10), PanelStyle);
                CreditPanel.MarginLeft += 1;
                CreditPanel.MarginRight += 1;
                CreditPanel.MarginTop += 1;
                CreditPanel.MarginTitle += 1;

                CreditPanel.TitleString = "credits";
                CreditPanel.AddText("   a game by :  {" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}dana whitlock{#}");
                CreditPanel.AddText("                {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}@dana_games{#}");
                CreditPanel.AddText("                {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}dana-games.example{#}");
                CreditPanel.AddText("");
                CreditPanel.AddText("   tileset by : {" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}lee morrow{#}");
                CreditPanel.AddText("                {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}www.bay12forums.com/smf/{#}");
                CreditPanel.AddText("                {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}index.php?topic=144897.0{#}");
                CreditPanel.AddText("");
                CreditPanel.AddText("");
                CreditPanel.AddText("   made for the 2016 7DRL challenge.");


                // The Show target insets 12 columns on each side, starts at row 20 and is
                // TilesHigh - 40 rows tall, for example (12,20,56,10) on an 80x50 console. The
                // height is positive only on consoles taller than 40 tiles.
                CreditPanel.AddTransition("Show", new DALROVIKPanelTransition(
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                    new DALROVIKRect(12, 20, DALROVIKEngine.Console.TilesWide - 24, DALROVIKEngine.Console.TilesHigh - 40),
                    DALROVIKPopupAnchor.Top,
                    DALROVIKPopupStyle.Down,
                    0.15f,
                    false,
                    true,
                    DALROVIKTriggerTextEffect.Repeat));

                // Collapse mirrors Show back to the center 2x2 rect; Update clears CreditPanel
                // when it completes.
                CreditPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                    new DALROVIKRect(12, 20, DALROVIKEngine.Console.TilesWide - 24, DALROVIKEngine.Console.TilesHigh - 40),
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                    DALROVIKPopupAnchor.Top,
                    DALROVIKPopupStyle.Up,
                    0.15f,
                    false,
                    false,
                    DALROVIKTriggerTextEffect.NiceFade));
                CreditPanel.Transition("Show");
            }
            else
            {
                CreditPanel.Transition("Collapse", true);
            }
        }

        /// <summary>
        /// Opens or collapses the help panel, following the same null-means-closed rule as the
        /// other Toggle methods.
        /// </summary>
        public void ToggleHelpPanel()
        {
            if (HelpPanel == null)
            {
                // Unlike the story and credit panels, no text is added here; this method sets only
                // the title, margins and transitions.
                HelpPanel = new ProbePanelHelp(DALROVIKEngine.Console, new DALROVIKRect(5, DALROVIKEngine.Console.TilesHigh - 5, DALROVIKEngine.Console.TilesWide - 10, DALROVIKEngine.Console.TilesHigh - 10), PanelStyle);
                HelpPanel.TitleString = "Help";
                HelpPanel.MarginLeft += 1;
                HelpPanel.MarginRight += 1;
                HelpPanel.MarginTop += 1;
                HelpPanel.MarginTitle += 1;

                // The Show target is an 8-tile inset, for example (8,8,64,34) on an 80x50 console.
                HelpPanel.AddTransition("Show", new DALROVIKPanelTransition(
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                    new DALROVIKRect(8, 8, DALROVIKEngine.Console.TilesWide - 16, DALROVIKEngine.Console.TilesHigh - 16),
                    DALROVIKPopupAnchor.Top,
                    DALROVIKPopupStyle.Down,
                    0.15f,
                    false,
                    true,
                    DALROVIKTriggerTextEffect.Repeat));

                HelpPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                    new DALROVIKRect(8, 8, DALROVIKEngine.Console.TilesWide - 16, DALROVIKEngine.Console.TilesHigh - 16),
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                    DALROVIKPopupAnchor.Top,
                    DALROVIKPopupStyle.Up,
                    0.15f,
                    false,
                    false,
                    DALROVIKTriggerTextEffect.NiceFade));
                HelpPanel.Transition("Show");
            }
            else
            {
                HelpPanel.Transition("Collapse", true);
            }
        }

        public void ToggleScorePanel()
        {
            if (ScorePanel == null)
            {
                // The panel has a fixed height of 26 rows and is centered vertically: panelTop =
                // TilesHigh / 2 - 13. On a 50-row console it spans rows 12 to 37.
                int panelHeight = 26;
                int panelTop = DALROVIKEngine.Console.TilesHigh / 2 - panelHeight / 2;
                // The trailing -1 sits where LaunchTopScores passes its postId argument.
                ScorePanel = new ProbePanelHighScores(DALROVIKEngine.Console, new DALROVIKRect(4, panelTop, DALROVIKEngine.Console.TilesWide - 8, panelHeight), PanelStyle, -1);
                ScorePanel.TitleString = "High Scores";
                ScorePanel.MarginLeft += 1;
                // The right margin is set to 0 here, while every other panel in this file adds one
                // to it.
                ScorePanel.MarginRight = 0;
                ScorePanel.MarginTop += 1;
                ScorePanel.MarginTitle += 1;
                // Scores are loaded before the transitions are added, so the data is in place when
                // Show starts.
                ScorePanel.LoadScores();
                // PanelAndChildren is also set on the entry panels and the top-score panel; the
                // plain text panels keep their default.
                ScorePanel.UpdateOption = DALROVIKPanelUpdateOption.PanelAndChildren;

                // Show grows the panel from the center 2x2 rect to the full-width centered band
                // computed above, inset 4 columns on each side.
                ScorePanel.AddTransition("Show", new DALROVIKPanelTransition(
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                    new DALROVIKRect(4, panelTop, DALROVIKEngine.Console.TilesWide - 8, panelHeight),
                    DALROVIKPopupAnchor.Top,
                    DALROVIKPopupStyle.Down,
                    0.15f,
                    false,
                    true,
                    DALROVIKTriggerTextEffect.Repeat));

                ScorePanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                    new DALROVIKRect(4, panelTop, DALROVIKEngine.Console.TilesWide - 8, panelHeight),
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                    DALROVIKPopupAnchor.Top,
                    DALROVIKPopupStyle.Up,
                    0.15f,
                    false,
                    false,
                    DALROVIKTriggerTextEffect.NiceFade));
            
                ScorePanel.Transition("Show");
            }
            else
            {
                ScorePanel.Transition("Collapse", true);
            }
        }

        /// <summary>
        /// Creates the planet-name entry panel unconditionally, overwriting PlanetPanel. Update
        /// calls it right after the probe-name panel has finished collapsing.
        /// </summary>
        public void LaunchPlanetNaming()
        {
            // The "PLANET" argument is the only construction difference from the probe-name panel
            // built in LaunchEnterUI.
            PlanetPanel = new ProbePanelUser(DALROVIKEngine.Console, new DALROVIKRect(0, 0, 0, 0), PanelStyle, "PLANET");
            PlanetPanel.MarginLeft += 1;
            PlanetPanel.MarginRight += 1;
            // Unlike the overlay panels, MarginTop is left unchanged here.
            PlanetPanel.MarginTitle += 1;
            // Initial runs from a 1x1 rect near the center to a 40x5 box centered on the screen,
            // for example (20,22,40,5) on an 80x50 console. The entry panels are the only ones in
            // this file that pass the extra trailing true.
            PlanetPanel.AddTransition("Initial", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 1, 1),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 20, DALROVIKEngine.Console.TilesHigh / 2 - 3, 40, 5),
                DALROVIKPopupAnchor.Top,
                DALROVIKPopupStyle.None,
                0.2f,
                false,
                true,
                DALROVIKTriggerTextEffect.Repeat,
                true));

            // Collapse mirrors Initial back to the 1x1 rect. Update reads Entry and entryFlagged
            // from the panel only after this transition reaches Active.
            PlanetPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 20, DALROVIKEngine.Console.TilesHigh / 2 - 3, 40, 5),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 1, 1),
                DALROVIKPopupAnchor.Top,
                DALROVIKPopupStyle.None,
                0.2f,
                false,
                true,
                DALROVIKTriggerTextEffect.NiceFade,
                true));
            PlanetPanel.UpdateOption = DALROVIKPanelUpdateOption.PanelAndChildren;
            PlanetPanel.Transition("Initial", true);
        }

        /// <summary>
        /// Builds the probe-name entry panel, which matches the planet panel except for its "USER"
        /// argument. Update opens it when P is pressed in the main menu.
        /// </summary>
        public void LaunchEnterUI()
        {
            InputPanel = new ProbePanelUser(DALROVIKEngine.Console, new DALROVIKRect(0, 0, 0, 0), PanelStyle, "USER");
            InputPanel.MarginLeft += 1;
            InputPanel.MarginRight += 1;
            InputPanel.MarginTitle += 1;
            InputPanel.AddTransition("Initial", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 1, 1),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 20, DALROVIKEngine.Console.TilesHigh / 2 - 3, 40, 5),
                DALROVIKPopupAnchor.Top,
                DALROVIKPopupStyle.None,
                0.2f,
                false,
                true,
                DALROVIKTriggerTextEffect.Repeat,
                true));

            InputPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 20, DALROVIKEngine.Console.TilesHigh / 2 - 3, 40, 5),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 1, 1),
                DALROVIKPopupAnchor.Top,
                DALROVIKPopupStyle.None,
                0.2f,
                false,
                true,
                DALROVIKTriggerTextEffect.NiceFade,
                true));
            InputPanel.UpdateOption = DALROVIKPanelUpdateOption.PanelAndChildren;
            // From here on the panel reads input through its own Update call, which receives the
            // input object each frame.
            InputPanel.Transition("Initial", true);
        }

        /// <summary>
        /// Opens a high-score panel for the given postId without checking for an existing one,
        /// replacing any current ScorePanel. If this runs before the background's Initial
        /// transition completes, the first SwitchState in Update picks Scores, so Escape closes
        /// this panel.
        /// </summary>
        public void LaunchTopScores(int postId)
        {
            // The Show transition below starts from the center 2x2 rect and ends on the 10-tile
            // inset, for example (10,10,60,30) on an 80x50 console.
            ScorePanel = new ProbePanelHighScores(DALROVIKEngine.Console, new DALROVIKRect(10, DALROVIKEngine.Console.TilesHigh - 10, DALROVIKEngine.Console.TilesWide - 20, DALROVIKEngine.Console.TilesHigh - 20), PanelStyle, postId);
            ScorePanel.TitleString = "High Scores";
            ScorePanel.MarginLeft += 1;
            ScorePanel.MarginRight += 1;
            ScorePanel.MarginTop += 1;
            ScorePanel.MarginTitle += 1;
            ScorePanel.LoadScores();
            ScorePanel.UpdateOption = DALROVIKPanelUpdateOption.PanelAndChildren;
            
            ScorePanel.AddTransition("Show", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                new DALROVIKRect(10, 10, DALROVIKEngine.Console.TilesWide - 20, DALROVIKEngine.Console.TilesHigh - 20),
                DALROVIKPopupAnchor.Top,
                DALROVIKPopupStyle.Down,
                0.15f,
                false,
                true,
                DALROVIKTriggerTextEffect.Repeat));

            // Collapse returns to the center rect; Update nulls ScorePanel when it finishes, after
            // which ToggleScorePanel would build the centered 26-row variant instead.
            ScorePanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                new DALROVIKRect(10, 10, DALROVIKEngine.Console.TilesWide - 20, DALROVIKEngine.Console.TilesHigh - 20),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                DALROVIKPopupAnchor.Top,
                DALROVIKPopupStyle.Up,
                0.15f,
                false,
                false,
                DALROVIKTriggerTextEffect.NiceFade));
            ScorePanel.Transition("Show");
        }

        /// <summary>
        /// Builds the shared style, bakes the logo into the background panel, positions the menu
        /// area under the logo and starts the background's Initial transition. The menu text itself
        /// is added only when Update first calls SwitchState.
        /// </summary>
        public TitleState(DALROVIKGame game) : base("Title", game)
        {
            PanelStyle = new DALROVIKPanelStyle(borderName: "BORDER_SINGLE", backName: "STATIC", forceBG:DALROVIKColor.LightBlue, forceFore:DALROVIKColor.LightBlue, titleStyle:DALROVIKRenderTextStyle.Plain, animSpeed:0.5f);
            CurrentState = "Initial";
            //initialize background panel options

            var lines = new System.Collections.Generic.List<string>();
            // The logo art is 17 rows of 53 characters; the centering offsets below (27 columns, 9
            // rows) are about half of these sizes.
            lines.Add(".....................................................");
            lines.Add("...................#############.....................");
            lines.Add("..................##***********##....................");
            lines.Add(".##################***#######***####################.");
            lines.Add("##*******************#########*********************##");
            lines.Add("#***#####****#####***##*****##***######***##****##**#");
            lines.Add("#**#######**#######**##*######**########**##****##**#");
            lines.Add("#**##*******##*******##*######**##********##****##**#");
            lines.Add("#**##*******##*******##*##**##**#######***########**#");
            lines.Add("#**##*******##*******##*##**##***#######**########**#");
            lines.Add("#**##*******##*******##*######********##**##****##**#");
            lines.Add("#**#######**##*******##*######**########**##****##**#");
            lines.Add("#***#####***##*******##**********######***##****##**#");
            lines.Add("##*******************#########*********************##");
            lines.Add(".##################***#######***####################.");
            lines.Add("..................##***********##....................");
            lines.Add("...................#############.....................");

            // Created with a zero-size rect; the Initial transition below grows it to the whole
            // console.
            BackGroundPanel = new DALROVIKPanelText(DALROVIKEngine.Console, new DALROVIKRect(0,0,0,0), PanelStyle);
            // Centers the 53-column logo. On an 80-wide console leftSide = 40 - 27 = 13, so the
            // logo spans columns 13 to 65.
            int leftSide = (DALROVIKEngine.Console.TilesWide / 2) - 27;
            int topSide = (DALROVIKEngine.Console.TilesHigh / 2) - 9;
            int minimumMargin = 12;
            // Moves the logo up until at least 12 rows remain below topSide + 18 (the logo plus
            // one row), stopping at row 0. On 50 rows, topSide = 16 leaves 16 rows and does not
            // move; on 40 rows, topSide = 11 leaves 11, so it moves to 10 and leaves 12.
            while (topSide > 0 && DALROVIKEngine.Console.TilesHigh - (topSide + 18) < minimumMargin) { topSide--; }
            // The baked art is stored on the panel; SwitchState's OutBound case empties it through
            // Baked.
            BackGroundPanel.Bake(leftSide, topSide, lines, "UI_BAKE", "UI_BAKE_HIGHLIGHT");

            // Initial grows from a 2x2 center rect to the whole console. Update waits for this
            // transition to reach Active before it builds the menu.
            BackGroundPanel.AddTransition("Initial", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2),
                new DALROVIKRect(0, 0, DALROVIKEngine.Console.TilesWide, DALROVIKEngine.Console.TilesHigh),
                DALROVIKPopupAnchor.Top,
                DALROVIKPopupStyle.Down,
                panelSpeed,
                false,
                true,
                DALROVIKTriggerTextEffect.Repeat));

            // Collapse shrinks to a 0x0 rect at the center. When it completes, Update switches the
            // game to Play.
            BackGroundPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                new DALROVIKRect(0,0, DALROVIKEngine.Console.TilesWide, DALROVIKEngine.Console.TilesHigh),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 0, 0),
                DALROVIKPopupAnchor.Top,
                DALROVIKPopupStyle.None,
                panelSpeed,
                false,
                false,
                DALROVIKTriggerTextEffect.NiceFade,
                lastAct: true));

            //title panel needs to line itself up under the image.
            BackGroundPanel.MarginTop = topSide + 18;
            // The menu text starts 8 columns left of center, for example column 32 on an 80-wide
            // console.
            BackGroundPanel.MarginLeft = DALROVIKEngine.Console.TilesWide / 2 - 8;
            BackGroundPanel.MarginRight = -1;
            // Margins are applied here and again in Update once Initial finishes.
            BackGroundPanel.UpdateMargin();
            startup = false;

            BackGroundPanel.Transition("Initial", true);
        }

        public void ShutDown()
        {
        }

        /// <summary>
        /// Sets menuState from a state name and rebuilds the menu text. Unknown names fall to the
        /// default and select Main. OutBound instead collapses the background and clears its baked
        /// logo without touching menuState. The menu is rebuilt afterwards in every case, so
        /// SwitchState("Main") after a music or sound toggle refreshes the ON/OFF labels.
        /// </summary>
        public void SwitchState(string state)
        {
            switch (state)
            {
                case "Help":
                    menuState = "Help";
                    break;

                case "Input":
                    menuState = "Input";
                    break;

                case "OutBound":
                    // Starting this collapse leads Update to switch the game to Play once the
                    // transition reaches Active.
                    BackGroundPanel.Transition("Collapse",true);
                    BackGroundPanel.Baked.Clear();
                    break;

                case "Scores":
                    menuState = "Scores";
                    break;

                case "Planet":
                    menuState = "Planet";
                    break;

                case "Credits":
                    menuState = "Credits";
                    break;

                case "Story":
                    menuState = "Story";
                    break;

                default:
                    menuState = "Main";
                    break;
            }

            // The panel is emptied before the eight menu lines are added again, so repeated calls
            // do not pile up text.
            BackGroundPanel.Clear();
            BackGroundPanel.ClearText();
            BackGroundPanel.AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[p]{#}lay");
            BackGroundPanel.AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[b]{#}ackstory");
            BackGroundPanel.AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[l]{#}eaderboards");
            // The ON/OFF labels reflect the settings as they are at rebuild time.
            if (DALROVIKEngine.Settings.PlayMusic)
            {
                BackGroundPanel.AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[a]{#}mbient  : ON");
            }
            else
            {
                BackGroundPanel.AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[a]{#}mbient  : OFF");
            }
            if (DALROVIKEngine.Settings.PlaySound)
            {
                BackGroundPanel.AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[s]{#}ound    : ON");
            }
            else
            {
                BackGroundPanel.AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[s]{#}ound    : OFF");
            }
            BackGroundPanel.AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[h]{#}elp");
            BackGroundPanel.AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[c]{#}redits");
            BackGroundPanel.AddText("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[q]{#}uit");
            // Pads with blank lines so the final two lines land near the bottom of the console.
            // cpt starts 8 rows below MarginTop, past the eight menu lines, and grows until
            // TilesHigh - cpt is 3. With MarginTop 35 on 50 rows, cpt runs from 43 to 47 and adds
            // four blank lines.
            int cpt = BackGroundPanel.MarginTop + 8;
            while (DALROVIKEngine.Console.TilesHigh - cpt > 3)
            {
                cpt++;
                BackGroundPanel.AddText("");
            }
            BackGroundPanel.AddText("  a game by");
            BackGroundPanel.AddText("dana whitlock");

            // Sizing and printing run last, once all text is in place.
            BackGroundPanel.SizeStrings();
            BackGroundPanel.Print();
        }

        public override void Update(byte animationOffset, DALROVIKInput input, float time)
        {
            base.Update(animationOffset, input, time);

            // One-time menu setup: once the background's Initial transition is Active, the margins
            // are reapplied and the first menu is built. ScorePanel is non-null here only if it
            // was opened earlier, for example by LaunchTopScores, and then Scores is chosen so
            // Escape closes it.
            if (!initialUpdate && BackGroundPanel.CurrentState == "Initial" && BackGroundPanel.PopupState == DALROVIKPopupState.Active)
            {
                BackGroundPanel.UpdateMargin();
                SwitchState(ScorePanel == null ? "Main" : "Scores");
                initialUpdate = true;
            }

            // The background advances every frame, before any input is read.
            BackGroundPanel.Update(time);

            //react to user input
            if (input.LastKeyPress != null)
            {
                // menuState is null before the one-time setup above and matches no case, so early
                // key presses are ignored.
                switch (menuState)
                {
                    case "Main":
                        switch (input.LastKeyPress.Key)
                        {
                            // P opens the probe-name panel. In the Input state no keys are
                            // dispatched here, because the panel reads them through its own Update
                            // call below.
                            case P:
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                LaunchEnterUI();
                                SwitchState("Input");
                                break;

                            case B:
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                ToggleStoryPanel();
                                SwitchState("Story");
                                break;

                            // Flips, saves and applies the music setting, then rebuilds the menu
                            // so its label changes.
                            case A:
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                DALROVIKEngine.Settings.PlayMusic = !DALROVIKEngine.Settings.PlayMusic;
                                DALROVIKEngine.Settings.SaveSettings();
                                DALROVIKEngine.SoundPlayer.UpdateSettings();
                                SwitchState("Main");
                                break;

                            case L:
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                ToggleScorePanel();
                                SwitchState("Scores");
                                break;

                            // Same steps as for music, except that UpdateSettings runs before
                            // SaveSettings here.
                            case S:
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                DALROVIKEngine.Settings.PlaySound = !DALROVIKEngine.Settings.PlaySound;
                                DALROVIKEngine.SoundPlayer.UpdateSettings();
                                DALROVIKEngine.Settings.SaveSettings();
                                SwitchState("Main");
                                break;

                            case H:
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                ToggleHelpPanel();
                                SwitchState("Help");
                                break;

                            case C:
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                ToggleCreditPanel();
                                SwitchState("Credits");
                                break;

                            // Quit plays the beep and shuts the engine down without changing
                            // menuState.
                            case Q:
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                DALROVIKEngine.ShutDown();
                                break;
                        }
                        break;

                    case "Scores":
                        switch (input.LastKeyPress.Key)
                        {
                            // Escape starts the score panel's collapse and returns to the main
                            // menu while the panel is still shrinking.
                            case Escape:
                                ToggleScorePanel();
                                SwitchState("Main");
                                break;
                        }
                        break;

                    case "Help":
                        switch (HelpPanel.HelpState)
                        {
                            case "Main":
                                switch (input.LastKeyPress.Key)
                                {
                                    case C:
                                        DALROVIKEngine.SoundPlayer.Play("BEEP");
                                        HelpPanel.SetState("Controls");
                                        break;

                                    case Escape:
                                        ToggleHelpPanel();
                                        SwitchState("Main");
                                        break;

                                    case P:
                                        DALROVIKEngine.SoundPlayer.Play("BEEP");
                                        HelpPanel.SetState("Play");
                                        break;

                                    case H:
                                        DALROVIKEngine.SoundPlayer.Play("BEEP");
                                        HelpPanel.SetState("Guide");
                                        break;

                                    case I:
                                        DALROVIKEngine.SoundPlayer.Play("BEEP");
                                        HelpPanel.SetState("Items");
                                        break;
                                }
                                break;

                            default:
                                if (input.LastKeyPress.Key == Escape)
                                {
                                    HelpPanel.SetState("Main");
                                }
                                break;
                        }
                        break;

                    case "Credits":
                        // Escape both starts the collapse and returns to the main menu, so menu
                        // keys work again while the panel is still shrinking.
                        if (input.LastKeyPress.Key == Escape)
                        {
                            ToggleCreditPanel();
                            SwitchState("Main");
                        }
                    break;

                    case "Story":
                        if (input.LastKeyPress.Key == Escape)
                        {
                            ToggleStoryPanel();
                            SwitchState("Main");
                        }
                        break;

                    // The entry panels consume keys themselves in their Update calls below, so
                    // nothing is dispatched here.
                    case "Input":
                        break;
                    case "Planet":
                        break;
                }
            }

            // Each overlay advances every frame. A Collapse transition that has reached Active
            // means the panel has finished closing, so the field is nulled and the next Toggle
            // call builds a new panel.
            if (HelpPanel!=null)
            {
                HelpPanel.Update(time);
                if (HelpPanel.CurrentState == "Collapse" && HelpPanel.PopupState == DALROVIKPopupState.Active)
                {
                    HelpPanel = null;
                }
            }

            if (CreditPanel != null)
            {
                CreditPanel.Update(time);
                if (CreditPanel.CurrentState == "Collapse" && CreditPanel.PopupState == DALROVIKPopupState.Active)
                {
                    CreditPanel = null;
                }
            }

            if (StoryPanel != null)
            {
                StoryPanel.Update(time);
                if (StoryPanel.CurrentState == "Collapse" && StoryPanel.PopupState == DALROVIKPopupState.Active)
                {
                    StoryPanel = null;
                }
            }
            if (InputPanel != null)
            {
                // Entry panels receive the input along with the time.
                InputPanel.Update(input, time);
                // When entry is Done while the panel is fully open, the collapse starts; the
                // result is read only after the collapse completes, in the next check.
                if (InputPanel.CurrentState == "Initial" && InputPanel.PopupState == DALROVIKPopupState.Active && InputPanel.Done)
                {
                    InputPanel.Transition("Collapse", true);
                }
                if (InputPanel.CurrentState == "Collapse" && InputPanel.PopupState == DALROVIKPopupState.Active)
                {
                    // The score is reset before the probe name is stored, so GameScore starts
                    // fresh for this run, and entryFlagged sets the initial flag.
                    ProbeConsts.ResetScore();
                    ProbeConsts.GameScore.ProbeName = InputPanel.Entry;
                    ProbeConsts.GameScore.Flagged = InputPanel.entryFlagged;
                    // Nulling the field before the planet panel opens keeps this branch from
                    // running again on the next frame.
                    InputPanel = null;
                    LaunchPlanetNaming();
                    SwitchState("Planet");
                }
            }
            if (PlanetPanel != null)
            {
                PlanetPanel.Update(input, time);
                if (PlanetPanel.CurrentState == "Initial" && PlanetPanel.PopupState == DALROVIKPopupState.Active && PlanetPanel.Done)
                {
                    PlanetPanel.Transition("Collapse", true);
                }
                if (PlanetPanel.CurrentState == "Collapse" && PlanetPanel.PopupState == DALROVIKPopupState.Active)
                {
                    ProbeConsts.GameScore.PlanetName = PlanetPanel.Entry;
                    // The flag is OR-ed, so a flag raised by the probe-name entry is kept.
                    ProbeConsts.GameScore.Flagged = ProbeConsts.GameScore.Flagged || PlanetPanel.entryFlagged;
                    PlanetPanel = null;
                    // OutBound starts the background collapse. menuState stays Planet, so no keys
                    // are dispatched until Play begins.
                    SwitchState("OutBound");
                }
            }
            // Covers both the menu-opened panel and one opened by LaunchTopScores.
            if (ScorePanel != null)
            {
                ScorePanel.Update(time);
                if (ScorePanel.CurrentState == "Collapse" && ScorePanel.PopupState == DALROVIKPopupState.Active)
                {
                    ScorePanel = null;
                }
            }

            // Each panel pushes its content to the console in this order, background first and
            // then the open overlays.
            BackGroundPanel.UpdateConsole(animationOffset);
            if (HelpPanel != null) HelpPanel.UpdateConsole(animationOffset);
            if (InputPanel != null) InputPanel.UpdateConsole(animationOffset);
            if (PlanetPanel != null) PlanetPanel.UpdateConsole(animationOffset);
            if (ScorePanel != null) ScorePanel.UpdateConsole(animationOffset);
            if (CreditPanel != null) CreditPanel.UpdateConsole(animationOffset);
            if (StoryPanel != null) StoryPanel.UpdateConsole(animationOffset);
            // Checked last each frame: when the background's Collapse transition, started by
            // OutBound, reaches Active, control passes to the Play state.
            if (BackGroundPanel.CurrentState == "Collapse" && BackGroundPanel.PopupState == DALROVIKPopupState.Active)
            {
                Game.SwitchState("Play");
            }
        }
    }
}
