/*
 * Console panels: transitions move a panel's bounds and hold its text back until the text effect
 * ends, a last act leaves blank the cells the panel gives up, and the map panel draws with no
 * transition at all.
 */
using System.Collections.Generic;
using DALROVIK.Console.Panels;
using DALROVIK.GameData;
using DALROVIK.Mapping;
using DALROVIK.Util;
using Xunit;

namespace DALROVIK.Tests
{
    public class PanelTests
    {
        /// <summary>
        /// Sets up the engine and the UI tiles, and returns a single-bordered, static-filled style
        /// with a text time of 0.5 s.
        /// </summary>
        static DALROVIKPanelStyle Start()
        {
            TestSupport.Init();
            LoadedData.GenerateUITiles(DALROVIKColor.Blue);
            return new DALROVIKPanelStyle("BORDER_SINGLE", "STATIC", DALROVIKColor.Orange, DALROVIKColor.Blue, DALROVIKRenderTextStyle.None, 0.5f);
        }

        [Fact]
        public void TransitionMovesBoundsOverItsTimeThenShowsTextAfterTheEffect()
        {
            DALROVIKPanelStyle style = Start();
            // The panel starts with empty bounds; the transition sets them.
            DALROVIKPanelText panel = new DALROVIKPanelText(DALROVIKEngine.Console, new DALROVIKRect(0, 0, 0, 0), style);
            panel.AddText("hi");
            panel.AddTransition("Show", new DALROVIKPanelTransition(new DALROVIKRect(10, 10, 2, 2), new DALROVIKRect(0, 0, 20, 12),
                DALROVIKPopupAnchor.Top, DALROVIKPopupStyle.Down, 1f, false, true, DALROVIKTriggerTextEffect.Show));

            // Starting the transition puts the panel at the start rectangle straight away.
            panel.Transition("Show");
            Assert.Equal(new DALROVIKRect(10, 10, 2, 2), panel.Bounds);
            panel.Update(0.5f);
            // Halfway through the 1 s transition the bounds lie midway: x and y go 10 → 0 giving
            // 5, width 2 → 20 gives 11, and height 2 → 12 gives 7.
            Assert.Equal(new DALROVIKRect(5, 5, 11, 7), panel.Bounds);
            Assert.Equal(DALROVIKPopupState.Opening, panel.PopupState);

            panel.Update(0.5f);
            Assert.Equal(new DALROVIKRect(0, 0, 20, 12), panel.Bounds);
            Assert.Equal(DALROVIKPopupState.Active, panel.PopupState);
            Assert.Equal(DALROVIKPopupState.Collapsed, panel.PopupState);
            // The bounds are now full, so the border corner is drawn at (0,0), but the text is
            // still held back.
            panel.UpdateConsole(0);
            Assert.Equal("BOX_0110", DALROVIKEngine.Console[0, 0].Glyph);
            Assert.NotEqual("h", DALROVIKEngine.Console[1, 1].Glyph);

            // The text shows once the style's text time has passed.
            panel.Update(0.5f);
            panel.UpdateConsole(0);
            Assert.Equal("h", DALROVIKEngine.Console[1, 1].Glyph);
        }

        [Fact]
        public void LastActBlanksTheCellsThePanelLeaves()
        {
            DALROVIKPanelStyle style = Start();
            DALROVIKPanelText panel = new DALROVIKPanelText(DALROVIKEngine.Console, new DALROVIKRect(0, 0, 0, 0), style);
            // lastAct marks this as the panel's last transition, shrinking it from 10x10 to
            // nothing.
            panel.AddTransition("Go", new DALROVIKPanelTransition(new DALROVIKRect(0, 0, 10, 10), new DALROVIKRect(0, 0, 0, 0),
                DALROVIKPopupAnchor.Top, DALROVIKPopupStyle.Up, 1f, false, false, DALROVIKTriggerTextEffect.NiceFade, lastAct: true));

            panel.Transition("Go", false);
            panel.UpdateConsole(0);
            // Before any time passes the panel still covers (9,9), its bottom-right corner.
            Assert.Equal("BOX_1001", DALROVIKEngine.Console[9, 9].Glyph);

            // After the whole 1 s transition the panel holds no cells, and the cell it gave up
            // shows blank rather than a leftover border.
            panel.Update(1f);
            panel.UpdateConsole(0);
            Assert.Equal("BLANK", DALROVIKEngine.Console[9, 9].Glyph);
        }

        [Fact]
        public void MapPanelWithNoTransitionUpdatesAndDraws()
        {
            DALROVIKPanelStyle style = Start();
            DALROVIKPanelMap panel = new DALROVIKPanelMap(DALROVIKEngine.Console, new DALROVIKRect(0, 0, 10, 10), style, new DALROVIKMap(30, 30));
            panel.UpdateOption = DALROVIKPanelUpdateOption.UpdateWhenChanged;

            // A single update followed by a draw is enough to fill the panel.
            panel.Update(0.1f);
            panel.UpdateConsole(0);

            // Unseen spaces show static; the look cursor sits at the map centre, 15 - 10 = 5.
            Assert.Equal(LoadedData.UI["STATIC"].GetFrame(0).Glyph, DALROVIKEngine.Console[0, 0].Glyph);
            Assert.Equal(LoadedData.UI["CURSOR"].GetFrame(0).Glyph, DALROVIKEngine.Console[5, 5].Glyph);

            // Scrolled near the map's right edge, only the map's own columns are drawn.
            panel.XAnchor = 25;
            // A marker in the panel's last column shows whether the draw wrote over it.
            DALROVIKEngine.Console[9, 0].Glyph = "X";
            panel.Map.Draw(DALROVIKEngine.Console, panel, 0, false);
            // Cell 4 still shows a map column, while cell 9 lies past the map's edge and keeps its
            // X.
            Assert.Equal(LoadedData.UI["STATIC"].GetFrame(0).Glyph, DALROVIKEngine.Console[4, 0].Glyph);
            Assert.Equal("X", DALROVIKEngine.Console[9, 0].Glyph);
        }

        [Fact]
        public void ABakedTemplateIsDrawnFromItsFirstRow()
        {
            DALROVIKPanelStyle style = Start();
            DALROVIKPanelText panel = new DALROVIKPanelText(DALROVIKEngine.Console, new DALROVIKRect(0, 0, 10, 10), style);
            // Row 0 lands at y 2 and row 1 at y 3; the checks below tie # to UI_BAKE and * to
            // UI_BAKE_HIGHLIGHT.
            panel.Bake(2, 2, new List<string> { "#.", "*." }, "UI_BAKE", "UI_BAKE_HIGHLIGHT");

            // Clear must leave the baked cells in place.
            panel.Clear();
            panel.UpdateConsole(0);

            Assert.Equal(LoadedData.UI["UI_BAKE"].GetFrame(0).Glyph, DALROVIKEngine.Console[2, 2].Glyph);
            Assert.Equal(LoadedData.UI["UI_BAKE_HIGHLIGHT"].GetFrame(0).Glyph, DALROVIKEngine.Console[2, 3].Glyph);
        }

        [Fact]
        public void TheLogPanelKeepsShowingTheNewestMessageOnceTheLogIsFull()
        {
            DALROVIKPanelStyle style = Start();
            DALROVIKPanelLog log = new DALROVIKPanelLog(DALROVIKEngine.Console, new DALROVIKRect(0, 0, 30, 5), style);
            // The start and end rectangles are the same, so the transition only shows the panel.
            log.AddTransition("Show", new DALROVIKPanelTransition(new DALROVIKRect(0, 0, 30, 5), new DALROVIKRect(0, 0, 30, 5),
                DALROVIKPopupAnchor.Bottom, DALROVIKPopupStyle.None, 0.1f, true, true, DALROVIKTriggerTextEffect.None));
            log.Transition("Show");
            // 110 messages, each followed by a 1 s update, overfill the log; the newest must still
            // be on screen.
            for (int i = 0; i < 110; i++)
            {
                DALROVIKEngine.TurnTracker.LogAction("m" + i, DALROVIKLogMessageType.Standard);
                log.Update(1f);
            }
            log.UpdateConsole(0);

            Assert.Contains("m109", TitleTests.Screen());
        }
    }
}
