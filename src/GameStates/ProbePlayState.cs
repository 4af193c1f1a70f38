/*
 * Runs the main play screen of the probe game: it lays out the map and side panels, generates a
 * planet from a seeded random source, and drives every frame. The constructor builds the map,
 * status, look, menu and log panels with their named slide transitions, and only then calls
 * GenerateMap, which places the probe, the comm structure, loot, power sources and vermin, and
 * hands the new probe to the panels and input. Each Update copies score fields, reads keyboard
 * input until the game is over, updates and then draws every panel, and drops transient popups
 * once their collapse has finished. ShutDown and StartBackUp slide the side panels away and back,
 * and CallGameOver opens the end panel, whose collapse switches the game to the "GameOver" state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALROVIK;
using DALROVIK.Console;
using DALROVIK.Console.Panels;
using DALROVIK.Instance;
using DALROVIK.Input;
using DALROVIK.Mapping;
using DALROVIK.Probe;
using DALROVIK.Probe.Instances;
using DALROVIK.Probe.Instances.Items;
using DALROVIK.Probe.Instances.Mobs;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Probe.Map;
using DALROVIK.Probe.UI;
using DALROVIK.Util;
using DALROVIK.GameData;
using DALROVIK.Debug;

namespace DALROVIK.GameStates {
    /// <summary>
    /// Normal Gamestate
    /// </summary>
    internal class ProbePlayState : DALROVIKGameState {

        /// <summary>
        /// StateShutDown becomes true as soon as ShutDown starts the side panels sliding away;
        /// AllShutDown is recomputed in Update and is true only once the log and menu panels have
        /// also finished collapsing.
        /// </summary>
        public bool StateShutDown;
        public bool AllShutDown;
        /// <summary>
        /// Exists only from LaunchQuit until its collapse finishes; Update sets it back to null
        /// then, unless quitting was confirmed.
        /// </summary>
        public PanelPromptUpload QuitPrompt;
        public ProbePanelMenu MenuPanel;
        public ProbePanelStatus StatusPanel;
        public DALROVIKPanelLog LogPanel;
        public DALROVIKPanelMap MapPanel;
        public DALROVIKPanelLook LookPanel;
        public ProbePanelHelp HelpPanel;
        public ProbePanelHighScores ScorePanel;
        /// <summary>
        /// The optional popups below stay null while closed. Update sets each back to null when its
        /// "Collapse" transition has finished, so the next Launch or Toggle call builds a fresh
        /// one.
        /// </summary>
        public ProbePanelInventoryView InventoryViewPanel;
        public ProbePanelView ViewPanel;
        public ProbeLootPanels LootPanel;
        public DALROVIKPanelText EndPanel;
        /// <summary>
        /// Chosen in the constructor: true gives all five base panels AlwaysUpdate, false gives
        /// them UpdateWhenChanged.
        /// </summary>
        private bool forceUpdate = true;
        /// <summary>
        /// Layout in console tiles: a 25-wide right-hand column stacks status (4 rows), look (5
        /// rows) and menu (the rest), and the log takes the bottom 11 rows under the map.
        /// </summary>
        private int SIDE_PANEL_WIDTH = 25;
        private int STATUS_PANEL_HEIGHT = 4;
        private int LOOK_PANEL_HEIGHT = 5;
        private int LOG_HEIGHT = 11;
        /// <summary>
        /// Rows that the status panel's "Expand" adds; the look panel's "Expand" and the menu's
        /// "Collapse" shift by the same amount so the three stay stacked without overlap.
        /// </summary>
        private int STATUS_GROW = 12;
        /// <summary>
        /// Speed value given to the side-panel transitions; the popups use .15f.
        /// </summary>
        private float panelSpeed = .3f;
        /// <summary>
        /// Quitting is set once the quit prompt is answered yes; GameOver makes CallGameOver act
        /// only once and stops keyboard input in Update.
        /// </summary>
        public bool Quitting;
        public bool GameOver;
        public bool Won;
        /// <summary>
        /// Replaced on every GenerateMap; the map, menu, look, status panels and the keyboard input
        /// are re-pointed at the new one there.
        /// </summary>
        public ProbeEntity ProbeEntity;
        private PlanetDefinition planetDefinition;
        private MobManager mobManager;
        public ProbeKeyboardInput KeyboardInput;
        /// <summary>
        /// Starts as the hash of the planet name and is incremented before each generation unless
        /// the caller asks to keep it.
        /// </summary>
        private int seed;
        /// <summary>
        /// mapSize is the side of the square planet map; cellSize splits it into a 3 by 3 grid used
        /// to pick start and comm areas.
        /// </summary>
        private int mapSize;
        private int cellSize;
        /// <summary>
        /// The two styles differ only in background: "STATIC" for most panels, "BLANK" for the
        /// status panel and the item view popups.
        /// </summary>
        public DALROVIKPanelStyle PanelStyle;
        public DALROVIKPanelStyle PanelStyleNoBG;

        /// <summary>
        /// Order matters here: every panel and the keyboard input must exist before GenerateMap
        /// runs, because it assigns the new probe into them.
        /// </summary>
        public ProbePlayState(DALROVIKGame game)
            : base("Play", game) {
            GameOver = false;
            Won = false;
            PanelStyle = new DALROVIKPanelStyle(
                "BORDER_SINGLE",
                "STATIC",
                ProbeConsts.PANEL_HIGHLIGHT_COLOR,
                ProbeConsts.PANEL_TEXT_COLOR,
                DALROVIKRenderTextStyle.None,
                .5f);
            PanelStyleNoBG = new DALROVIKPanelStyle(
                "BORDER_SINGLE",
                "BLANK",
                ProbeConsts.PANEL_HIGHLIGHT_COLOR,
                ProbeConsts.PANEL_TEXT_COLOR,
                DALROVIKRenderTextStyle.None,
                .5f);
            // Planet content is loaded before any PlanetDefinition is generated below.
            PlanetData.LoadContent();
            //Do MapPanel
            mapSize = 96;
            // With mapSize 96 this gives 32, so the grid cells start at 0, 32 and 64 on each axis.
            cellSize = mapSize / 3;
            PlanetMap planetMap = new PlanetMap(mapSize, mapSize);
            // The map fills everything left of the side column and above the log; on an 80 by 50
            // console that is 55 columns by 39 rows.
            MapPanel = new DALROVIKPanelMap(DALROVIKEngine.Console, new DALROVIKRect(0, 0, DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, DALROVIKEngine.Console.TilesHigh - LOG_HEIGHT, true), PanelStyle, planetMap);
            MapPanel.LookMode = false;

            //Do StatusPanel
            StatusPanel = new ProbePanelStatus(DALROVIKEngine.Console, new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, 0, SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT, true), PanelStyleNoBG);
            // The markup wraps the bracketed letter in the shortcut color, so the title reads
            // "powe[r]" with the r highlighted; the other titles use the same pattern.
            StatusPanel.TitleString = "powe{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[r]{#}";
            StatusPanel.MarginTitle += 1;
            // "Show" grows the panel from a 2-tile sliver at the right screen edge out to the full
            // 25-column width, anchored on the right.
            StatusPanel.AddTransition("Show", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - 2, 0, 2, STATUS_PANEL_HEIGHT, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, 0, SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT, true),
                DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, panelSpeed, false, true, DALROVIKTriggerTextEffect.Show, false));
            // "ShutDown" shrinks the panel to zero width just past the right screen edge.
            StatusPanel.AddTransition("ShutDown", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, 0, SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide + 2, 0, 0, STATUS_PANEL_HEIGHT, true),
                DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, panelSpeed, false, true, DALROVIKTriggerTextEffect.Show, true));
            // "Expand" grows the status panel downward from 4 to 16 rows (4 + 12) while keeping
            // its top-right corner fixed; "Collapse" is the reverse.
            StatusPanel.AddTransition("Expand", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, 0, SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, 0, SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + STATUS_GROW, true),
                DALROVIKPopupAnchor.TopRight, DALROVIKPopupStyle.Expand, panelSpeed, true, true, DALROVIKTriggerTextEffect.None, false));
            StatusPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, 0, SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + STATUS_GROW, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, 0, SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT, true),
                DALROVIKPopupAnchor.TopRight, DALROVIKPopupStyle.Expand, panelSpeed, true, true, DALROVIKTriggerTextEffect.None, false));

            //Do LookPanel
            LookPanel = new DALROVIKPanelLook(DALROVIKEngine.Console, new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT, SIDE_PANEL_WIDTH, LOOK_PANEL_HEIGHT, true), PanelStyle, MapPanel);
            LookPanel.TitleString = "{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[v]{#}iew";
            LookPanel.Cursor = MapPanel.Cursor;
            LookPanel.MarginTitle += 1;
            LookPanel.MarginLeft += 1;
            LookPanel.MarginTop += 1;
            // The look panel's transitions mirror the status panel's, one panel height lower.
            LookPanel.AddTransition("Show", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - 2, STATUS_PANEL_HEIGHT, 2, LOOK_PANEL_HEIGHT, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT, SIDE_PANEL_WIDTH, LOOK_PANEL_HEIGHT, true),
                DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, panelSpeed, false, true, DALROVIKTriggerTextEffect.Show, false));
            LookPanel.AddTransition("ShutDown", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT, SIDE_PANEL_WIDTH, LOOK_PANEL_HEIGHT, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide, STATUS_PANEL_HEIGHT, 0, LOOK_PANEL_HEIGHT, true),
                DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, panelSpeed, false, true, DALROVIKTriggerTextEffect.Show, true));
            // Moves the look panel down by STATUS_GROW, from row 4 to row 16, so it stays just
            // below the expanded status panel.
            LookPanel.AddTransition("Expand", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT, SIDE_PANEL_WIDTH, LOOK_PANEL_HEIGHT, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + STATUS_GROW, SIDE_PANEL_WIDTH, LOOK_PANEL_HEIGHT, true),
                DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, panelSpeed, true, true, DALROVIKTriggerTextEffect.None, false));
            LookPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + STATUS_GROW, SIDE_PANEL_WIDTH, LOOK_PANEL_HEIGHT, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT, SIDE_PANEL_WIDTH, LOOK_PANEL_HEIGHT, true),
                DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, panelSpeed, true, true, DALROVIKTriggerTextEffect.None, false));

            //Do MenuPanel
            MenuPanel = new ProbePanelMenu(DALROVIKEngine.Console, new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + LOOK_PANEL_HEIGHT, SIDE_PANEL_WIDTH, DALROVIKEngine.Console.TilesHigh - STATUS_PANEL_HEIGHT - LOOK_PANEL_HEIGHT, true), PanelStyle);
            MenuPanel.MarginLeft = 2;
            MenuPanel.MarginRight = 2;
            MenuPanel.MarginTop += 1;
            MenuPanel.MarginTitle += 1;
            MenuPanel.MapPanel = MapPanel;
            MenuPanel.LookPanel = LookPanel;
            MenuPanel.GameState = this;
            MenuPanel.TitleString = "Menu";
            // The menu opens in its "Main" state.
            MenuPanel.SetState("Main", false);
            MenuPanel.AddTransition("Show", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - 2, STATUS_PANEL_HEIGHT + LOOK_PANEL_HEIGHT, 2, DALROVIKEngine.Console.TilesHigh - STATUS_PANEL_HEIGHT - LOOK_PANEL_HEIGHT, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + LOOK_PANEL_HEIGHT, SIDE_PANEL_WIDTH, DALROVIKEngine.Console.TilesHigh - STATUS_PANEL_HEIGHT - LOOK_PANEL_HEIGHT, true),
                DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, panelSpeed, false, true, DALROVIKTriggerTextEffect.Show, false));
            MenuPanel.AddTransition("ShutDown", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + LOOK_PANEL_HEIGHT, SIDE_PANEL_WIDTH, DALROVIKEngine.Console.TilesHigh - STATUS_PANEL_HEIGHT - LOOK_PANEL_HEIGHT, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide, STATUS_PANEL_HEIGHT + LOOK_PANEL_HEIGHT, 0, DALROVIKEngine.Console.TilesHigh - STATUS_PANEL_HEIGHT - LOOK_PANEL_HEIGHT, true),
                DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, panelSpeed, false, true, DALROVIKTriggerTextEffect.Show, true));
            // Here "Collapse" pushes the menu's top down by STATUS_GROW and shortens it by the
            // same 12 rows, making room for the expanded status and look panels; "Expand" restores
            // the original rectangle.
            MenuPanel.AddTransition("Expand", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + LOOK_PANEL_HEIGHT + STATUS_GROW, SIDE_PANEL_WIDTH, DALROVIKEngine.Console.TilesHigh - STATUS_PANEL_HEIGHT - LOOK_PANEL_HEIGHT - STATUS_GROW, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + LOOK_PANEL_HEIGHT, SIDE_PANEL_WIDTH, DALROVIKEngine.Console.TilesHigh - STATUS_PANEL_HEIGHT - LOOK_PANEL_HEIGHT, true),
                DALROVIKPopupAnchor.Bottom, DALROVIKPopupStyle.Expand, panelSpeed, true, true, DALROVIKTriggerTextEffect.None, false));
            MenuPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + LOOK_PANEL_HEIGHT, SIDE_PANEL_WIDTH, DALROVIKEngine.Console.TilesHigh - STATUS_PANEL_HEIGHT - LOOK_PANEL_HEIGHT, true),
                new DALROVIKRect(DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, STATUS_PANEL_HEIGHT + LOOK_PANEL_HEIGHT + STATUS_GROW, SIDE_PANEL_WIDTH, DALROVIKEngine.Console.TilesHigh - STATUS_PANEL_HEIGHT - LOOK_PANEL_HEIGHT - STATUS_GROW, true),
                DALROVIKPopupAnchor.Bottom, DALROVIKPopupStyle.Expand, panelSpeed, true, true, DALROVIKTriggerTextEffect.None, false));

            //Do LogPanel
            LogPanel = new DALROVIKPanelLog(DALROVIKEngine.Console, new DALROVIKRect(0, DALROVIKEngine.Console.TilesHigh - LOG_HEIGHT, DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, LOG_HEIGHT, true), PanelStyle);
            LogPanel.TitleString = "Lo{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[g]{#}";
            LogPanel.MarginLeft += 1;
            LogPanel.MarginRight += 1;
            LogPanel.MarginTop += 1;
            LogPanel.MarginTitle += 1;
            LogPanel.AddTransition("Show", new DALROVIKPanelTransition(
                new DALROVIKRect(0, DALROVIKEngine.Console.TilesHigh - 2, DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, 2, true),
                new DALROVIKRect(0, DALROVIKEngine.Console.TilesHigh - LOG_HEIGHT, DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, LOG_HEIGHT, true),
                DALROVIKPopupAnchor.Bottom, DALROVIKPopupStyle.Expand, panelSpeed, false, true, DALROVIKTriggerTextEffect.Show, false));
            LogPanel.AddTransition("ShutDown", new DALROVIKPanelTransition(
                new DALROVIKRect(0, DALROVIKEngine.Console.TilesHigh - LOG_HEIGHT, DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, LOG_HEIGHT, true),
                new DALROVIKRect(0, DALROVIKEngine.Console.TilesHigh, DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, 0, true),
                DALROVIKPopupAnchor.Bottom, DALROVIKPopupStyle.Expand, panelSpeed, false, true, DALROVIKTriggerTextEffect.Show, true));
            // "Expand" grows the log upward until it covers the whole left column, map included;
            // "Collapse" returns it to the bottom 11 rows.
            LogPanel.AddTransition("Expand", new DALROVIKPanelTransition(
                new DALROVIKRect(0, DALROVIKEngine.Console.TilesHigh - LOG_HEIGHT, DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, LOG_HEIGHT, true),
                new DALROVIKRect(0, 0, DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, DALROVIKEngine.Console.TilesHigh, true),
                DALROVIKPopupAnchor.Bottom, DALROVIKPopupStyle.Expand, panelSpeed, true, true, DALROVIKTriggerTextEffect.None, false));
            LogPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                new DALROVIKRect(0, 0, DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, DALROVIKEngine.Console.TilesHigh, true),
                new DALROVIKRect(0, DALROVIKEngine.Console.TilesHigh - LOG_HEIGHT, DALROVIKEngine.Console.TilesWide - SIDE_PANEL_WIDTH, LOG_HEIGHT, true),
                DALROVIKPopupAnchor.Bottom, DALROVIKPopupStyle.Expand, panelSpeed, true, true, DALROVIKTriggerTextEffect.None, false));


            //Do key Input
            KeyboardInput = new ProbeKeyboardInput();
            KeyboardInput.GameState = this;
            MenuPanel.keyboardInput = KeyboardInput;

            // Only the four side panels slide in; the map panel has no transitions and is shown as
            // built.
            LogPanel.Transition("Show", true);
            MenuPanel.Transition("Show", true);
            LookPanel.Transition("Show", true);
            StatusPanel.Transition("Show", true);

            // forceUpdate is initialised to true, so as declared every base panel redraws each
            // frame.
            if (forceUpdate) {
                LogPanel.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
                MenuPanel.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
                LookPanel.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
                StatusPanel.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
                MapPanel.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
            }
            else {
                LogPanel.UpdateOption = DALROVIKPanelUpdateOption.UpdateWhenChanged;
                MenuPanel.UpdateOption = DALROVIKPanelUpdateOption.UpdateWhenChanged;
                LookPanel.UpdateOption = DALROVIKPanelUpdateOption.UpdateWhenChanged;
                StatusPanel.UpdateOption = DALROVIKPanelUpdateOption.UpdateWhenChanged;
                MapPanel.UpdateOption = DALROVIKPanelUpdateOption.UpdateWhenChanged;
            }

            // The planet name fixes the starting seed; GenerateMap(false) increments it first, so
            // the first planet is built from the hash plus one.
            seed = ProbeConsts.GameScore.PlanetName.GetHashCode();
            GenerateMap(false);
        }

        /// <summary>
        /// Triggered for low power: logs the message, slides the four side panels off screen,
        /// closes any open popups and blacks out the map. Update notices when the log and menu have
        /// finished collapsing and then clears the console.
        /// </summary>
        public void ShutDown() {
            DALROVIKEngine.TurnTracker.LogAction("Low Power.  Shutting Down", DALROVIKLogMessageType.Unimportant);
            LogPanel.Transition("ShutDown", true);
            MenuPanel.Transition("ShutDown", true);
            LookPanel.Transition("ShutDown", true);
            StatusPanel.Transition("ShutDown", true);
            // Popups are collapsed rather than set to null here; Update drops each one after its
            // collapse animation ends.
            if (HelpPanel != null)
                HelpPanel.Transition("Collapse", true);
            if (ScorePanel != null)
                ScorePanel.Transition("Collapse", true);
            if (InventoryViewPanel != null)
                InventoryViewPanel.Transition("Collapse", true);
            if (ViewPanel != null)
                ViewPanel.Transition("Collapse", true);
            if (LootPanel != null)
                LootPanel.Hide();
            // The map panel stays in place but is drawn blacked out until StartBackUp or
            // GenerateMap clears the flag.
            MapPanel.Map.BlackOut = true;
            StateShutDown = true;
        }

        /// <summary>
        /// Reverses ShutDown for the four side panels and the map; popups that ShutDown closed are
        /// not reopened.
        /// </summary>
        public void StartBackUp() {
            LogPanel.Transition("Show", true);
            MenuPanel.Transition("Show", true);
            LookPanel.Transition("Show", true);
            StatusPanel.Transition("Show", true);
            MapPanel.Map.BlackOut = false;
            StateShutDown = false;
        }

        /// <summary>
        /// Hides the loot panel; Update sets the field to null once the panel reports Done.
        /// </summary>
        public void KillLootPanel() {
            if (LootPanel != null)
                LootPanel.Hide();
        }

        /// <summary>
        /// Builds loot panels for the rover and the given storage and keeps them in LootPanel,
        /// where Update runs them until they report Done.
        /// </summary>
        public void LaunchLootPanel(ProbeInstanceStorage storage) {
            LootPanel = new ProbeLootPanels(this, ProbeEntity.Rover, storage);
        }

        public void KillViewPanel() {
            if (ViewPanel != null)
                ViewPanel.Transition("Collapse", true);
        }

        /// <summary>
        /// If the view popup is already open it only swaps in the new name and description;
        /// otherwise it builds one.
        /// </summary>
        public void LaunchViewPanel(string name, string description) {
            if (ViewPanel != null)
                ViewPanel.SetItem(name, description);
            else {
                // Fixed 15-row height shared by both transitions below.
                int height = 15;
                ViewPanel = new ProbePanelView(DALROVIKEngine.Console, new DALROVIKRect(MenuPanel.Bounds.X, MenuPanel.Bounds.Y, SIDE_PANEL_WIDTH, height, true), PanelStyleNoBG, name, description);
                ViewPanel.MarginTitle += 1;
                ViewPanel.MarginTop += 1;
                ViewPanel.MarginLeft += 1;
                ViewPanel.MarginRight += 3;
                // "Show" slides out from a 2-tile sliver at the look panel's left edge to a
                // 25-wide panel sitting just left of the side column, top-aligned with the look
                // panel.
                ViewPanel.AddTransition("Show", new DALROVIKPanelTransition(
                    new DALROVIKRect(LookPanel.Bounds.X - 2, LookPanel.Bounds.Y, 2, height, true),
                    new DALROVIKRect(LookPanel.Bounds.X - SIDE_PANEL_WIDTH, LookPanel.Bounds.Y, SIDE_PANEL_WIDTH, height, true),
                    DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, .15f, false, true, DALROVIKTriggerTextEffect.Show, false));
                // "Collapse" shrinks back to that 2-tile sliver and clears its text; Update then
                // sets ViewPanel to null.
                ViewPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                    new DALROVIKRect(LookPanel.Bounds.X - SIDE_PANEL_WIDTH, LookPanel.Bounds.Y, SIDE_PANEL_WIDTH, height, true),
                    new DALROVIKRect(LookPanel.Bounds.X - 2, LookPanel.Bounds.Y, 2, height, true),
                    DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, .15f, false, false, DALROVIKTriggerTextEffect.Clear, false));
                ViewPanel.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
                ViewPanel.Transition("Show", false);
            }
        }

        public void KillInventoryViewPanel() {
            if (InventoryViewPanel != null)
                InventoryViewPanel.Transition("Collapse", true);
        }

        /// <summary>
        /// Same reuse-or-build pattern as LaunchViewPanel, but the popup is top-aligned with the
        /// menu panel instead of the look panel.
        /// </summary>
        public void LaunchInventoryViewPanel(ProbeInstanceItem item, bool equipped) {
            if (InventoryViewPanel != null)
                InventoryViewPanel.SetItem(item, equipped);
            else {
                int height = 15;
                InventoryViewPanel = new ProbePanelInventoryView(DALROVIKEngine.Console, new DALROVIKRect(MenuPanel.Bounds.X, MenuPanel.Bounds.Y, SIDE_PANEL_WIDTH, height, true), PanelStyleNoBG, item, equipped);
                InventoryViewPanel.MarginTitle += 1;
                InventoryViewPanel.MarginTop += 1;
                InventoryViewPanel.MarginLeft += 1;
                InventoryViewPanel.AddTransition("Show", new DALROVIKPanelTransition(
                    new DALROVIKRect(MenuPanel.Bounds.X - 2, MenuPanel.Bounds.Y, 2, height, true),
                    new DALROVIKRect(MenuPanel.Bounds.X - SIDE_PANEL_WIDTH, MenuPanel.Bounds.Y, SIDE_PANEL_WIDTH, height, true),
                    DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, .15f, false, true, DALROVIKTriggerTextEffect.Show, false));
                InventoryViewPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                    new DALROVIKRect(MenuPanel.Bounds.X - SIDE_PANEL_WIDTH, MenuPanel.Bounds.Y, SIDE_PANEL_WIDTH, height, true),
                    new DALROVIKRect(MenuPanel.Bounds.X - 2, MenuPanel.Bounds.Y, 2, height, true),
                    DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, .15f, false, false, DALROVIKTriggerTextEffect.Clear, false));
                InventoryViewPanel.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
                InventoryViewPanel.Transition("Show", false);
            }
        }

        /// <summary>
        /// The GameOver check makes repeated calls harmless; the quit flow in Update calls this on
        /// every frame after the prompt closes with Quitting set, and only the first call records
        /// the result and opens the end panel.
        /// </summary>
        public void CallGameOver(bool won) {
            if (!GameOver) {
                ProbeConsts.GameScore.Won = won;
                GameOver = true;
                Won = won;
                ToggleEndPanel();
            }
        }

        /// <summary>
        /// First call builds and shows the centred end screen; any later call starts its collapse,
        /// and Update switches to the "GameOver" state once that collapse finishes.
        /// </summary>
        public void ToggleEndPanel() {
            if (EndPanel == null) {
                // Centres a 40 by 20 panel; on an 80 by 50 console, left = 40 - 20 = 20 and top =
                // 25 - 10 = 15.
                int left = (DALROVIKEngine.Console.TilesWide / 2) - 20,
                    top = (DALROVIKEngine.Console.TilesHigh / 2) - 10;
                EndPanel = new DALROVIKPanelText(DALROVIKEngine.Console, new DALROVIKRect(left, top, 40, 20, true), PanelStyle);
                EndPanel.MarginLeft += 1;
                EndPanel.MarginRight += 1;
                EndPanel.MarginTop += 1;
                EndPanel.MarginTitle += 1;
                EndPanel.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
                if (Won) {
                    EndPanel.TitleString = "Mission Complete!";
                    EndPanel.AddText("You have established a connection with Earth!");
                    EndPanel.AddText("");
                    EndPanel.AddText("Communications between Earth and  {" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}" + ProbeConsts.GameScore.PlanetName + "{#} were established.");
                    EndPanel.AddText("");
                    // A final threat of 300 or more gives the war ending, anything lower the
                    // alliance ending; Threat is copied from the mob manager every Update.
                    if (ProbeConsts.GameScore.Threat >= 300) {
                        EndPanel.AddText("{" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}" + ProbeConsts.GameScore.ProbeName + "{#}'s hostile first impressions have helped to foster a state of {" + DALROVIKColor.Red.ToShortHex() + "}war{#} between the two planets.");
                    }
                    else {
                        EndPanel.AddText("{" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}" + ProbeConsts.GameScore.ProbeName + "{#}'s awkward, but harmless first impressions have helped to foster an {" + DALROVIKColor.Green.ToShortHex() + "}alliance{#} between the two planets.");
                    }
                }
                else {
                    EndPanel.TitleString = "Mission Failure!";
                    EndPanel.AddText("You have run out of power.  Your parts are salvaged by the local alien species.");
                    EndPanel.AddText("");
                    EndPanel.AddText("The probe {" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}" + ProbeConsts.GameScore.ProbeName + "{#} is forgotten");
                }
                // Strings are sized after all text has been added and before the transitions are
                // registered.
                EndPanel.SizeStrings();
                // "Show" bounces open from a 2 by 2 box at screen centre to the full 40 by 20
                // rectangle.
                EndPanel.AddTransition("Show", new DALROVIKPanelTransition(
                    new DALROVIKRect((DALROVIKEngine.Console.TilesWide / 2) - 1, (DALROVIKEngine.Console.TilesHigh / 2) - 1, 2, 2, true),
                    new DALROVIKRect(left, top, 40, 20, true),
                    DALROVIKPopupAnchor.Center, DALROVIKPopupStyle.Bounce, .15f, false, true, DALROVIKTriggerTextEffect.Show, false));
                EndPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                    new DALROVIKRect(left, top, 40, 20, true),
                    new DALROVIKRect((DALROVIKEngine.Console.TilesWide / 2) - 1, (DALROVIKEngine.Console.TilesHigh / 2) - 1, 2, 2, true),
                    DALROVIKPopupAnchor.Center, DALROVIKPopupStyle.Expand, .15f, false, false, DALROVIKTriggerTextEffect.Show, false));
                EndPanel.Transition("Show", false);
            }
            else
                EndPanel.Transition("Collapse", true);
        }

        /// <summary>
        /// Same toggle pattern as the end panel, except that Update sets the field back to null
        /// once the collapse ends, so the next toggle rebuilds the panel and reloads the scores.
        /// </summary>
        public void ToggleScorePanel() {
            if (ScorePanel == null) {
                ScorePanel = new ProbePanelHighScores(DALROVIKEngine.Console, new DALROVIKRect(10, DALROVIKEngine.Console.TilesHigh - 10, DALROVIKEngine.Console.TilesWide - 20, DALROVIKEngine.Console.TilesHigh - 20, true), PanelStyle, -1);
                ScorePanel.TitleString = "High Scores";
                ScorePanel.MarginLeft += 1;
                ScorePanel.MarginRight += 1;
                ScorePanel.MarginTop += 1;
                ScorePanel.MarginTitle += 1;
                ScorePanel.LoadScores();
                ScorePanel.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
                // The open panel is inset 10 tiles from every screen edge; on an 80 by 50 console
                // that is 60 by 30 at (10,10).
                ScorePanel.AddTransition("Show", new DALROVIKPanelTransition(
                    new DALROVIKRect((DALROVIKEngine.Console.TilesWide / 2) - 1, (DALROVIKEngine.Console.TilesHigh / 2) - 1, 2, 2, true),
                    new DALROVIKRect(10, 10, DALROVIKEngine.Console.TilesWide - 20, DALROVIKEngine.Console.TilesHigh - 20, true),
                    DALROVIKPopupAnchor.Center, DALROVIKPopupStyle.Bounce, .15f, false, true, DALROVIKTriggerTextEffect.Show, false));
                ScorePanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                    new DALROVIKRect(10, 10, DALROVIKEngine.Console.TilesWide - 20, DALROVIKEngine.Console.TilesHigh - 20, true),
                    new DALROVIKRect((DALROVIKEngine.Console.TilesWide / 2) - 1, (DALROVIKEngine.Console.TilesHigh / 2) - 1, 2, 2, true),
                    DALROVIKPopupAnchor.Center, DALROVIKPopupStyle.Collapse, .15f, false, false, DALROVIKTriggerTextEffect.Clear, false));
                ScorePanel.Transition("Show", false);
            }
            else
                ScorePanel.Transition("Collapse", true);
        }

        public void ToggleHelpPanel() {
            if (HelpPanel == null) {
                HelpPanel = new ProbePanelHelp(DALROVIKEngine.Console, new DALROVIKRect(10, DALROVIKEngine.Console.TilesHigh - 10, DALROVIKEngine.Console.TilesWide - 20, DALROVIKEngine.Console.TilesHigh - 20, true), PanelStyle);
                HelpPanel.TitleString = "Help";
                HelpPanel.MarginLeft += 1;
                HelpPanel.MarginRight += 1;
                HelpPanel.MarginTop += 1;
                HelpPanel.MarginTitle += 1;
                HelpPanel.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
                // The help panel is inset 8 tiles on each side, two tiles larger in every
                // direction than the score panel.
                HelpPanel.AddTransition("Show", new DALROVIKPanelTransition(
                    new DALROVIKRect((DALROVIKEngine.Console.TilesWide / 2) - 1, (DALROVIKEngine.Console.TilesHigh / 2) - 1, 2, 2, true),
                    new DALROVIKRect(8, 8, DALROVIKEngine.Console.TilesWide - 16, DALROVIKEngine.Console.TilesHigh - 16, true),
                    DALROVIKPopupAnchor.Center, DALROVIKPopupStyle.Bounce, .15f, false, true, DALROVIKTriggerTextEffect.Show, false));
                HelpPanel.AddTransition("Collapse", new DALROVIKPanelTransition(
                    new DALROVIKRect(8, 8, DALROVIKEngine.Console.TilesWide - 16, DALROVIKEngine.Console.TilesHigh - 16, true),
                    new DALROVIKRect((DALROVIKEngine.Console.TilesWide / 2) - 1, (DALROVIKEngine.Console.TilesHigh / 2) - 1, 2, 2, true),
                    DALROVIKPopupAnchor.Center, DALROVIKPopupStyle.Collapse, .15f, false, false, DALROVIKTriggerTextEffect.Clear, false));
                HelpPanel.Transition("Show", false);
            }
            else
                HelpPanel.Transition("Collapse", true);
        }

        /// <summary>
        /// Depends on planetDefinition having been set, which the constructor's GenerateMap call
        /// ensures.
        /// </summary>
        public override void CleanUp() {
            planetDefinition.Unload();
        }

        /// <summary>
        /// Builds a whole new planet into the existing map panel and re-creates the probe and mob
        /// manager. Each placement draws from planetDefinition.Rand, so a given seed and the same
        /// call order reproduce the same layout.
        /// </summary>
        public void GenerateMap(bool saveSeed) {
            // saveSeed true regenerates the current seed again; false moves on to the next one.
            if(!saveSeed)
                seed++;

            // Clears any shutdown left from the previous run so the new planet starts visible and
            // powered.
            StateShutDown = false;
            AllShutDown = false;
            MapPanel.Map.BlackOut = false;
            // Resetting the tracker restarts the turn count that Update copies into the score.
            DALROVIKEngine.TurnTracker.Reset();

            if (DALROVIKEngine.DebugMode)
                System.Console.WriteLine(seed.ToString());

            // The previous planet is unloaded before being replaced; on the first call it is still
            // null.
            if (planetDefinition != null)
                planetDefinition.Unload();

            // Entity caches on the map are cleared before new terrain and structures are placed.
            MapPanel.Map.ClearEntityCaches();

            planetDefinition = new PlanetDefinition(seed.ToString());
            planetDefinition.Generate();
            planetDefinition.GenerateTerrain(MapPanel.Map);

            List<DALROVIKRect> startCells = new List<DALROVIKRect>();
            List<DALROVIKRect> commCells = new List<DALROVIKRect>();

            // Picks one of four layouts; in each, the start cells form one edge strip of the 3 by
            // 3 grid and the comm cells the opposite strip, so the probe begins far from the comm
            // structure.
            int r = planetDefinition.Rand.Between(0, 3);
            switch (r) {
                // Case 0: start cells are the left column (x 0) at y 0, 32 and 64, and comm cells
                // are the right column (x 64); case 1 swaps them, and cases 2 and 3 use the top
                // and bottom rows.
                case 0:
                    startCells.Add(new DALROVIKRect(0, 0, cellSize, cellSize, true));
                    startCells.Add(new DALROVIKRect(0, cellSize, cellSize, cellSize, true));
                    startCells.Add(new DALROVIKRect(0, cellSize * 2, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(cellSize * 2, 0, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(cellSize * 2, cellSize, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(cellSize * 2, cellSize * 2, cellSize, cellSize, true));
                    break;
                case 1:
                    commCells.Add(new DALROVIKRect(0, 0, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(0, cellSize, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(0, cellSize * 2, cellSize, cellSize, true));
                    startCells.Add(new DALROVIKRect(cellSize * 2, 0, cellSize, cellSize, true));
                    startCells.Add(new DALROVIKRect(cellSize * 2, cellSize, cellSize, cellSize, true));
                    startCells.Add(new DALROVIKRect(cellSize * 2, cellSize * 2, cellSize, cellSize, true));
                    break;
                case 2:
                    startCells.Add(new DALROVIKRect(0, 0, cellSize, cellSize, true));
                    startCells.Add(new DALROVIKRect(cellSize, 0, cellSize, cellSize, true));
                    startCells.Add(new DALROVIKRect(cellSize * 2, 0, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(0, cellSize * 2, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(cellSize, cellSize * 2, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(cellSize * 2, cellSize * 2, cellSize, cellSize, true));
                    break;
                case 3:
                    startCells.Add(new DALROVIKRect(0, cellSize * 2, cellSize, cellSize, true));
                    startCells.Add(new DALROVIKRect(cellSize, cellSize * 2, cellSize, cellSize, true));
                    startCells.Add(new DALROVIKRect(cellSize * 2, cellSize * 2, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(0, 0, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(cellSize, 0, cellSize, cellSize, true));
                    commCells.Add(new DALROVIKRect(cellSize * 2, 0, cellSize, cellSize, true));
                    break;
            }

            // One of the three strip cells is chosen for each role.
            DALROVIKRect startCell = startCells[planetDefinition.Rand.Index(startCells.Count)];
            // Every case adds three cells to each list, so startCells.Count is also the size of
            // commCells here.
            DALROVIKRect commCell = commCells[planetDefinition.Rand.Index(startCells.Count)];

            // Rejection sampling: random points inside the start cell are redrawn until one has no
            // collision, so the cell must contain at least one free tile.
            DALROVIKPoint p = new DALROVIKPoint(
                planetDefinition.Rand.Between(startCell.X, startCell.X + startCell.Width),
                planetDefinition.Rand.Between(startCell.Y, startCell.Y + startCell.Height));
            while (MapPanel.Map.Collision(p.X, p.Y, false)) {
                p = new DALROVIKPoint(
                    planetDefinition.Rand.Between(startCell.X, startCell.X + startCell.Width),
                    planetDefinition.Rand.Between(startCell.Y, startCell.Y + startCell.Height));
            }

            // The probe must exist before the mob manager, the placements that measure distance to
            // the rover, and the panels that display it.
            ProbeEntity = new ProbeEntity(p, MapPanel, this);
            MapPanel.SetPlayer(ProbeEntity.Rover);
            MenuPanel.Probe = ProbeEntity;
            LookPanel.Player = ProbeEntity.Rover;
            LookPanel.Cursor = MapPanel.Cursor;
            StatusPanel.Probe = ProbeEntity;
            KeyboardInput.ProbeEntity = ProbeEntity;
            ProbeEntity.PlanetDef = planetDefinition;

            // Built after the probe because it receives it, and before the vermin loop, which adds
            // mobs to it.
            mobManager = new MobManager(MapPanel.Map, planetDefinition, ProbeEntity);

            p = new DALROVIKPoint(
                planetDefinition.Rand.Between(commCell.X, commCell.X + commCell.Width),
                planetDefinition.Rand.Between(commCell.Y, commCell.Y + commCell.Height));
            while (MapPanel.Map.Collision(p.X, p.Y, false)) {
                p = new DALROVIKPoint(
                    planetDefinition.Rand.Between(commCell.X, commCell.X + commCell.Width),
                    planetDefinition.Rand.Between(commCell.Y, commCell.Y + commCell.Height));
            }
            // The comm structure is placed on a free tile inside the comm cell picked above.
            MapPanel.Map.PlaceStructure(p.X, p.Y, new ProbeInstanceComm(MapPanel.Map, p.X, p.Y));

            // A square of side 20 around the rover; with the rover at (40,40) it spans 30 to 50 on
            // each axis.
            int radius = 10;
            DALROVIKRect nearRover = new DALROVIKRect(ProbeEntity.Rover.X - radius, ProbeEntity.Rover.Y - radius, radius * 2, radius * 2, true);

            int count = 1;
            for (int i = 0; i < count; i++) {
                p = new DALROVIKPoint(
                    planetDefinition.Rand.Between(nearRover.X, nearRover.X + nearRover.Width),
                    planetDefinition.Rand.Between(nearRover.Y, nearRover.Y + nearRover.Height));
                // Points less than 5 Manhattan steps from the rover are redrawn: (43,42) is 3 + 2
                // = 5 away and accepted, (42,42) is 4 away and rejected.
                while (MapPanel.Map.Collision(p.X, p.Y, false) || DALROVIKPoint.ManhattanDistance(p, ProbeEntity.Rover.Position) < 5) {
                    p = new DALROVIKPoint(
                        planetDefinition.Rand.Between(nearRover.X, nearRover.X + nearRover.Width),
                        planetDefinition.Rand.Between(nearRover.Y, nearRover.Y + nearRover.Height));
                }
                // One solar structure is guaranteed near the start.
                MapPanel.Map.PlaceStructure(p.X, p.Y, new ProbeInstanceSolar(MapPanel.Map, p.X, p.Y));
            }

            count = 1;
            for (int i = 0; i < count; i++) {
                p = new DALROVIKPoint(
                    planetDefinition.Rand.Between(nearRover.X, nearRover.X + nearRover.Width),
                    planetDefinition.Rand.Between(nearRover.Y, nearRover.Y + nearRover.Height));
                while (MapPanel.Map.Collision(p.X, p.Y, false) || DALROVIKPoint.ManhattanDistance(p, ProbeEntity.Rover.Position) < 5) {
                    p = new DALROVIKPoint(
                        planetDefinition.Rand.Between(nearRover.X, nearRover.X + nearRover.Width),
                        planetDefinition.Rand.Between(nearRover.Y, nearRover.Y + nearRover.Height));
                }
                // One filled storage structure is also placed near the start.
                MapPanel.Map.PlaceStructure(p.X, p.Y, FillStorageLoot(p.X, p.Y));
            }

            // Further solar structures anywhere on the map, using the same free-tile and
            // distance-5 rules.
            count = 15;
            for (int i = 0; i < count; i++) {
                p = new DALROVIKPoint(
                    planetDefinition.Rand.Between(0, MapPanel.Map.Width),
                    planetDefinition.Rand.Between(0, MapPanel.Map.Height));
                while (MapPanel.Map.Collision(p.X, p.Y, false) || DALROVIKPoint.ManhattanDistance(p, ProbeEntity.Rover.Position) < 5) {
                    p = new DALROVIKPoint(
                        planetDefinition.Rand.Between(0, MapPanel.Map.Width),
                        planetDefinition.Rand.Between(0, MapPanel.Map.Height));
                }
                MapPanel.Map.PlaceStructure(p.X, p.Y, new ProbeInstanceSolar(MapPanel.Map, p.X, p.Y));
            }

            // Scattered storage structures, each filled by FillStorageLoot.
            count = planetDefinition.Rand.Between(10, 13);
            for (int i = 0; i < count; i++) {
                p = new DALROVIKPoint(
                    planetDefinition.Rand.Between(0, MapPanel.Map.Width),
                    planetDefinition.Rand.Between(0, MapPanel.Map.Height));
                while (MapPanel.Map.Collision(p.X, p.Y, false) || DALROVIKPoint.ManhattanDistance(p, ProbeEntity.Rover.Position) < 5) {
                    p = new DALROVIKPoint(
                        planetDefinition.Rand.Between(0, MapPanel.Map.Width),
                        planetDefinition.Rand.Between(0, MapPanel.Map.Height));
                }
                MapPanel.Map.PlaceStructure(p.X, p.Y, FillStorageLoot(p.X, p.Y));
            }

            // Battery structures placed under the same rules.
            count = planetDefinition.Rand.Between(3, 6);
            for (int i = 0; i < count; i++) {
                p = new DALROVIKPoint(
                    planetDefinition.Rand.Between(0, MapPanel.Map.Width),
                    planetDefinition.Rand.Between(0, MapPanel.Map.Height));
                while (MapPanel.Map.Collision(p.X, p.Y, false) || DALROVIKPoint.ManhattanDistance(p, ProbeEntity.Rover.Position) < 5) {
                    p = new DALROVIKPoint(
                        planetDefinition.Rand.Between(0, MapPanel.Map.Width),
                        planetDefinition.Rand.Between(0, MapPanel.Map.Height));
                }
                MapPanel.Map.PlaceStructure(p.X, p.Y, new ProbeInstanceBattery(MapPanel.Map, p.X, p.Y));
            }

            // Vermin only need a free tile; unlike the structures above they may spawn within 5
            // steps of the rover.
            count = planetDefinition.Rand.Between(20, 30);
            for (int i = 0; i < count; i++) {
                p = new DALROVIKPoint(
                    planetDefinition.Rand.Between(0, MapPanel.Map.Width),
                    planetDefinition.Rand.Between(0, MapPanel.Map.Height));
                while (MapPanel.Map.Collision(p.X, p.Y, false)) {
                    p = new DALROVIKPoint(
                        planetDefinition.Rand.Between(0, MapPanel.Map.Width),
                        planetDefinition.Rand.Between(0, MapPanel.Map.Height));
                }
                mobManager.AddVermin(p.X, p.Y);
            }

            // One mob turn is run right after generation against the freshly reset tracker.
            mobManager.TakeTurn(DALROVIKEngine.TurnTracker);
        }

        /// <summary>
        /// Builds a storage structure at the given tile and fills its inventory from
        /// planetDefinition.Rand, so its contents depend on the seed and on how many draws came
        /// before.
        /// </summary>
        public ProbeInstanceStorage FillStorageLoot(int x, int y) {
            ProbeInstanceStorage s = new ProbeInstanceStorage(MapPanel.Map, x, y);

            // Every storage holds a stack of conduit with a randomly drawn quantity.
            int q = planetDefinition.Rand.Between(40, 60);
            s.Inventory.Add(new ProbeItemStack(new ProbeInstanceItem(null, LoadedData.Items["PROBE_CONDUIT"]), q));

            // The result is not used, but the call still advances planetDefinition.Rand, so
            // removing it would change every later draw for the same seed.
            planetDefinition.Rand.Between(0, 100);

            // One roll sets the stack size shared by the laser, camera and radar: below 10 gives
            // 3, 10 to 29 gives 2, anything else 1.
            int roll = planetDefinition.Rand.Between(0, 100);
            int partCount = 0;
            if (roll < 10)
                partCount = 3;
            else if (roll < 30)
                partCount = 2;
            else
                partCount = 1;

            // Each of the four extra items is rolled separately at one in three, so a storage can
            // hold anything from none to all of them.
            if (planetDefinition.Rand.OneIn(3))
                s.Inventory.Add(new ProbeItemStack(new ProbeInstanceItem(null, LoadedData.Items["PROBE_BATTERY"]), 1));
            if (planetDefinition.Rand.OneIn(3))
                s.Inventory.Add(new ProbeItemStack(new ProbeInstanceItem(null, LoadedData.Items["PROBE_LASER"]), partCount));
            if (planetDefinition.Rand.OneIn(3))
                s.Inventory.Add(new ProbeItemStack(new ProbeInstanceItem(null, LoadedData.Items["PROBE_CAMERA"]), partCount));
            if (planetDefinition.Rand.OneIn(3))
                s.Inventory.Add(new ProbeItemStack(new ProbeInstanceItem(null, LoadedData.Items["PROBE_RADAR"]), partCount));

            return s;
        }

        /// <summary>
        /// Per-frame driver: score sync, input, shutdown check, probe update, panel updates with
        /// popup cleanup, then drawing. Panels are updated before any drawing so each one draws its
        /// latest state.
        /// </summary>
        public override void Update(byte animationOffset, DALROVIKInput input, float time) {
            if (DALROVIKEngine.DebugMode)
                Debugger.Start("GameStateUpdate");

            base.Update(animationOffset, input, time);

            if (DALROVIKEngine.DebugMode)
                Debugger.Stop("GameStateUpdate");

            // Score fields are refreshed every frame, even after the game is over, so the end
            // screen and high-score entry see the final values.
            ProbeConsts.GameScore.Turns = DALROVIKEngine.TurnTracker.CurrentTurn;
            ProbeConsts.GameScore.Threat = mobManager.Threat;
            ProbeConsts.GameScore.ProbeMass = ProbeEntity.Mass;

            // Once GameOver is set, keyboard input, debug keys included, is no longer processed.
            if (!GameOver) {
                if (DALROVIKEngine.DebugMode)
                    Debugger.Start("Input");

                KeyboardInput.Update(input, time);

                if (DALROVIKEngine.DebugMode)
                    Debugger.Stop("Input");

                // Debug-only keys: backslash dumps the debugger timings and A_L calls Drain on the
                // probe.
                if (DALROVIKEngine.DebugMode && input.LastKeyPress != null) {
                    if (input.LastKeyPress.Key == DALROVIKKey.Backslash)
                        Debugger.Dump();
                    if (input.LastKeyPress.Key == DALROVIKKey.A_L)
                        ProbeEntity.Drain();
                }
            }

            if (DALROVIKEngine.DebugMode)
                Debugger.Start("SomeMiscStuff");

            // All is shut down only after ShutDown was called and both the log and menu panels
            // have reached Collapsed.
            AllShutDown = StateShutDown && LogPanel.PopupState == DALROVIKPopupState.Collapsed &&
                MenuPanel.PopupState == DALROVIKPopupState.Collapsed;

            // When everything is shut down the console is cleared each frame, and the drawing
            // block below is skipped.
            if (AllShutDown)
                DALROVIKEngine.Console.Clear();

            if (DALROVIKEngine.DebugMode)
                Debugger.Stop("SomeMiscStuff");

            if (DALROVIKEngine.DebugMode)
                Debugger.Start("ProbeUpdate");
            // The probe keeps updating while shut down and after game over.
            ProbeEntity.Update(time);
            if (DALROVIKEngine.DebugMode)
                Debugger.Stop("ProbeUpdate");

            if (DALROVIKEngine.DebugMode)
                Debugger.Start("PanelUpdates");

            LogPanel.Update(time);
            MenuPanel.Update(time);
            LookPanel.Update(time);
            StatusPanel.Update(time);
            MapPanel.Update(time);

            // Runs the end panel's two-step exit: Esc while it is in "Show" with PopupState
            // Collapsed starts the collapse, and a finished collapse switches the game to the
            // "GameOver" state.
            if (EndPanel != null) {
                EndPanel.Update(time);
                if (EndPanel.CurrentState == "Collapse" && EndPanel.PopupState == DALROVIKPopupState.Collapsed) {
                    Game.SwitchState("GameOver");
                }
                else if (EndPanel.CurrentState == "Show" && EndPanel.PopupState == DALROVIKPopupState.Collapsed &&
                    input.LastKeyPress != null && input.LastKeyPress.Key == DALROVIKKey.Esc) {
                    ToggleEndPanel();
                }
            }

            // Transient popups are set to null once their "Collapse" has finished, so the matching
            // Launch or Toggle call builds a new one next time.
            if (InventoryViewPanel != null) {
                InventoryViewPanel.Update(time);
                if (InventoryViewPanel.CurrentState == "Collapse" && InventoryViewPanel.PopupState == DALROVIKPopupState.Collapsed)
                    InventoryViewPanel = null;
            }

            if (ViewPanel != null) {
                ViewPanel.Update(time);
                if (ViewPanel.CurrentState == "Collapse" && ViewPanel.PopupState == DALROVIKPopupState.Collapsed)
                    ViewPanel = null;
            }

            // The loot panels signal completion through Done instead of a collapse state.
            if (LootPanel != null) {
                LootPanel.Update(time);
                if (LootPanel.Done)
                    LootPanel = null;
            }
            if (HelpPanel != null) {
                HelpPanel.Update(time);
                if (HelpPanel.CurrentState == "Collapse" && HelpPanel.PopupState == DALROVIKPopupState.Collapsed)
                    HelpPanel = null;
            }
            if (ScorePanel != null) {
                ScorePanel.Update(time);
                if (ScorePanel.CurrentState == "Collapse" && ScorePanel.PopupState == DALROVIKPopupState.Collapsed)
                    ScorePanel = null;
            }
            // Once the prompt's "Initial" transition has reached Collapsed, a yes answer marks
            // Quitting and a finished answer without yes just closes it; both start the "Collapse"
            // transition.
            if (QuitPrompt != null) {
                QuitPrompt.Update(input, time);
                if (QuitPrompt.CurrentState == "Initial" && QuitPrompt.PopupState == DALROVIKPopupState.Collapsed) {
                    if (QuitPrompt.YesPressed) {
                        Quitting = true;
                        QuitPrompt.Transition("Collapse", true);
                    }
                    else if (QuitPrompt.Done)
                        QuitPrompt.Transition("Collapse", true);
                }
                // After a confirmed quit the prompt is kept, so this branch runs every following
                // frame; the GameOver guard in CallGameOver turns the repeats into no-ops. A
                // declined prompt is dropped instead.
                if (QuitPrompt.CurrentState == "Collapse" && QuitPrompt.PopupState == DALROVIKPopupState.Collapsed && Quitting) {
                    CallGameOver(false);
                }
                else if (QuitPrompt.CurrentState == "Collapse" && QuitPrompt.PopupState == DALROVIKPopupState.Collapsed)
                    QuitPrompt = null;
            }

            if (DALROVIKEngine.DebugMode)
                Debugger.Stop("PanelUpdates");

            // The map is drawn first so the side panels and popups render over it, with the quit
            // prompt last among them.
            if (!AllShutDown) {
                if (DALROVIKEngine.DebugMode)
                    Debugger.Start("PanelConsoleDraw");

                MapPanel.UpdateConsole(animationOffset);
                StatusPanel.UpdateConsole(animationOffset);
                LookPanel.UpdateConsole(animationOffset);
                MenuPanel.UpdateConsole(animationOffset);
                LogPanel.UpdateConsole(animationOffset);
                if (HelpPanel != null) HelpPanel.UpdateConsole(animationOffset);
                if (ScorePanel != null) ScorePanel.UpdateConsole(animationOffset);
                if (InventoryViewPanel != null) InventoryViewPanel.UpdateConsole(animationOffset);
                if (ViewPanel != null) ViewPanel.UpdateConsole(animationOffset);
                if (LootPanel != null) LootPanel.UpdateConsole(animationOffset);
                if (QuitPrompt != null) QuitPrompt.UpdateConsole(animationOffset);
            }
            // The end panel is drawn even when everything else is shut down, so the failure screen
            // still shows on a cleared console.
            if (EndPanel != null)
                EndPanel.UpdateConsole(animationOffset);

            if (DALROVIKEngine.DebugMode)
                Debugger.Stop("PanelConsoleDraw");
        }

        /// <summary>
        /// The prompt is built with an empty rectangle; its "Initial" transition expands it from a
        /// 2 by 2 box at screen centre to a centred 40 by 10 panel, and Update then watches it for
        /// an answer.
        /// </summary>
        public void LaunchQuit() {
            QuitPrompt = new PanelPromptUpload(DALROVIKEngine.Console, new DALROVIKRect(0, 0, 0, 0, true), PanelStyle, "QUIT");
            QuitPrompt.MarginLeft += 1;
            QuitPrompt.MarginRight += 1;

            QuitPrompt.AddTransition("Initial",
                new DALROVIKPanelTransition(
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 2, 2, true),
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 20, DALROVIKEngine.Console.TilesHigh / 2 - 5, 40, 10, true),
                    DALROVIKPopupAnchor.Center,
                    DALROVIKPopupStyle.Expand,
                    .3f,
                    false,
                    true,
                    DALROVIKTriggerTextEffect.Show,
                    true));
            // "Collapse" shrinks the prompt back to a 1 by 1 box at the centre and clears its
            // text; Update acts on the result once it has finished.
            QuitPrompt.AddTransition("Collapse",
                new DALROVIKPanelTransition(
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 20, DALROVIKEngine.Console.TilesHigh / 2 - 5, 40, 10, true),
                    new DALROVIKRect(DALROVIKEngine.Console.TilesWide / 2 - 1, DALROVIKEngine.Console.TilesHigh / 2 - 1, 1, 1, true),
                    DALROVIKPopupAnchor.Center,
                    DALROVIKPopupStyle.Expand,
                    .3f,
                    false,
                    true,
                    DALROVIKTriggerTextEffect.Clear,
                    true));

            QuitPrompt.UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;

            // Text is set before the opening transition starts.
            QuitPrompt.SetText();
            QuitPrompt.Transition("Initial", true);
        }
    }
}
