/*
 * The loot panels: the rover's stacks and a storage container's stacks side by side, opening
 * from the menu's left edge, the rover's over the map and the container's over the menu. Each update they read both inventories again and give every stack its hotkeys, the rover's
 * from the keyboard input's inventory keys and the container's from its action keys, so the two
 * never share a key. The keyboard input moves the items; Hide closes both panels, Done follows.
 */
using System.Collections.Generic;
using System.Linq;
using DALROVIK.Console;
using DALROVIK.Console.Panels;
using DALROVIK.GameStates;
using DALROVIK.Input;
using DALROVIK.Probe.Instances;
using DALROVIK.Probe.Instances.Items;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Util;

namespace DALROVIK.Probe.UI
{
    class ProbeLootPanels
    {
        private const int WIDTH = 25;
        private const int HEIGHT = 15;

        public ProbePanelLoot Rover { get; private set; }
        public ProbePanelLoot Container { get; private set; }

        public bool Done
        {
            get { return Closed(Rover) && Closed(Container); }
        }

        public ProbeLootPanels(ProbePlayState state, ProbeRover rover, ProbeInstanceStorage storage)
        {
            ProbeKeyboardInput keys = state.KeyboardInput;
            DALROVIKRect menu = state.MenuPanel.Bounds;

            Rover = new ProbePanelLoot(state, "rover", "store one:", rover.Inventory, null, keys.InventoryKeys, keys.InventoryAlts);
            Container = new ProbePanelLoot(state, "storage", "take all:", storage.Inventory, storage, keys.ActionKeys, keys.ActionAlts);
            Rover.Open(new DALROVIKRect(menu.X - 2, menu.Y, 2, HEIGHT, true), new DALROVIKRect(menu.X - WIDTH, menu.Y, WIDTH, HEIGHT, true));
            Container.Open(new DALROVIKRect(menu.X, menu.Y, 2, HEIGHT, true), new DALROVIKRect(menu.X, menu.Y, WIDTH, HEIGHT, true));
        }

        public void Hide()
        {
            Rover.Transition("Collapse", true);
            Container.Transition("Collapse", true);
        }

        public void Update(float time)
        {
            Rover.Update(time);
            Container.Update(time);
        }

        public void UpdateConsole(byte animationOffset)
        {
            Rover.UpdateConsole(animationOffset);
            Container.UpdateConsole(animationOffset);
        }

        private static bool Closed(ProbePanelLoot panel)
        {
            return panel.CurrentState == "Collapse" && panel.PopupState == DALROVIKPopupState.Collapsed;
        }
    }

    /// <summary>
    /// One side of the loot panels: a list of stacks with their hotkeys. Container is the storage
    /// shown, null on the rover's side.
    /// </summary>
    class ProbePanelLoot : DALROVIKPanelText
    {
        public ProbeInstanceStorage Container { get; private set; }

        private List<ProbeItemStack> stacks;
        private List<DALROVIKKeyPress> keys;
        private List<DALROVIKKeyPress> alts;
        private string heading;
        private List<string> shown = new List<string>();

        public ProbePanelLoot(ProbePlayState state, string title, string heading, List<ProbeItemStack> stacks, ProbeInstanceStorage container,
            List<DALROVIKKeyPress> keys, List<DALROVIKKeyPress> alts)
            : base(DALROVIKEngine.Console, new DALROVIKRect(state.MenuPanel.Bounds.X, state.MenuPanel.Bounds.Y, 2, 2, true), state.PanelStyleNoBG)
        {
            TitleString = title;
            this.heading = heading;
            this.stacks = stacks;
            Container = container;
            this.keys = keys;
            this.alts = alts;
            MarginTitle += 1;
            MarginTop += 1;
            MarginLeft += 1;
            UpdateOption = DALROVIKPanelUpdateOption.AlwaysUpdate;
        }

        //Opens from the closed bounds to the open ones; Collapse goes back
        public void Open(DALROVIKRect closed, DALROVIKRect open)
        {
            AddTransition("Show", new DALROVIKPanelTransition(closed, open,
                DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, .15f, false, true, DALROVIKTriggerTextEffect.Show, false));
            AddTransition("Collapse", new DALROVIKPanelTransition(open, closed,
                DALROVIKPopupAnchor.Right, DALROVIKPopupStyle.Expand, .15f, false, false, DALROVIKTriggerTextEffect.Clear, false));
            Refresh();
            Transition("Show", false);
        }

        public override void Update(float time)
        {
            Refresh();
            base.Update(time);
        }

        //Gives the stacks their hotkeys and prints them again when anything changed
        private void Refresh()
        {
            List<string> lines = new List<string>();
            lines.Add(heading);
            for (int i = 0; i < stacks.Count; i++)
            {
                stacks[i].Hotkey = keys[i % keys.Count];
                stacks[i].AltHotkey = alts[i % alts.Count];
                lines.Add(stacks[i].ToHotkeyString());
            }

            if (!lines.SequenceEqual(shown))
            {
                shown = lines;
                ClearText();
                foreach (string line in lines)
                {
                    AddText(line);
                }
            }
        }
    }
}
