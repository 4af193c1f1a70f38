/*
 * Drives the in-game command menu: SetState rebuilds the panel text for a named state and switches
 * the rover, map and look panels into or out of the matching mode. Build, Use and Inventory list
 * items with hotkeys taken from keyboardInput's key arrays. Look and AimItem put the map into look
 * mode with a cursor, and any unrecognised name falls back to the main menu. Probe, keyboardInput,
 * MapPanel, LookPanel and GameState are assigned from outside and read directly by the branches
 * that need them, so they must be set before those states are entered.
 */
using DALROVIK.Console;
using DALROVIK.Console.Panels;
using DALROVIK.GameStates;
using DALROVIK.Instance;
using DALROVIK.Mapping;
using DALROVIK.Probe;
using DALROVIK.Probe.Instances;
using DALROVIK.Probe.Instances.Items;
using DALROVIK.Util;

namespace DALROVIK.Probe.UI
{
    class ProbePanelMenu : DALROVIKPanelMenu
    {
        public ProbePlayState GameState { get; set; }
        public ProbeEntity Probe { get; set; }
        public ProbeKeyboardInput keyboardInput;
        public DALROVIKPanelMap MapPanel { get; set; }
        public DALROVIKPanelLook LookPanel { get; set; }
        
        public ProbePanelMenu(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style) : base(parent, bounds, style)
        {
            
            Map = null;
            // State starts as a name that no branch uses, so the first SetState call, for example
            // SetState("Main"), is not skipped by the same-state check.
            State = "Derp";
            TopState = "Main";
        }

        public override void SetState(string state, bool forceUpdate = false)
        {
            //If the state is the same as before and we aren't forcing the text to update, nothing to do
            if (forceUpdate == false && state == State)
            {
                return;
            }

            //Clear the text for now to start over
            Clear();
            // Both are emptied before any branch runs, so a branch that adds nothing, such as
            // UseItem, ends with an empty panel and leaves State unchanged.
            fullText.Clear();

            if(state == "Build")
            {
                if(Probe != null)
                    Probe.RoverActive(false);
                State = "Build";
                //Add the text options for great justice!
                TitleString = "Build";
                // Hotkeys are handed out in list order from InventoryKeys, counting only buildable
                // stacks and restarting at index 0 after 10; with 12 buildable stacks the 11th and
                // 12th get indices 0 and 1 again.
                int keyInput = 0;
                foreach (ProbeItemStack stack in Probe.Rover.Inventory)
                {
                    if (stack.Item.Buildable)
                    {
                        stack.Hotkey = keyboardInput.InventoryKeys[keyInput];
                        // HotkeyName is set only in this branch, to the digits of the key index.
                        stack.HotkeyName = keyInput.ToString();
                        fullText.Add(stack.ToHotkeyString());
                        ++keyInput;
                        //bodge
                        if(keyInput == 10)
                        {
                            keyInput = 0;
                        }
                    }
                    else
                    {
                        // Stacks that cannot be built lose any hotkey from an earlier listing, so
                        // only the listed stacks keep one.
                        stack.Hotkey = null;
                    }
                    
                }
                // Each branch that changes the text turns the effect on and resets effectElapsed
                // to zero, restarting the panel's effect.
                EffectActive = true;
                effectElapsed = 0.0f;

            }
            else if (state == "BuildItem")
            {
                if (Probe != null)
                    Probe.RoverActive(false);
                // BuildItem replaces the list with a single direction prompt and keeps the Build
                // title.
                State = "BuildItem";
                fullText.Add("Select direction to build item");
                TitleString = "Build";
                EffectActive = true;
                effectElapsed = 0.0f;
            }
            else if(state == "Use")
            {
                if (Probe != null)
                    Probe.RoverActive(false);
                State = "Use";
                //Add the text options for great justice!
                TitleString = "Use Item";
                fullText.Clear();
                // Same hotkey scheme as Build, but over installed items that are usable; unusable
                // ones have their hotkey cleared.
                int keyInput = 0;
                foreach (ProbeInstanceItem item in Probe.Rover.Installed)
                {
                    if (item.Usable)
                    {
                        item.Hotkey = keyboardInput.InventoryKeys[keyInput];
                        fullText.Add(item.ToHotkeyString());
                        ++keyInput;
                        //bodge
                        if (keyInput == 10)
                        {
                            keyInput = 0;
                        }
                    }
                    else
                    {
                        item.Hotkey = null;
                    }

                }
                EffectActive = true;
                effectElapsed = 0.0f;

            }
            else if(state == "UseItem")
            {
                //do nothing, this *should* be left later
            }
            else if(state == "AimItem")
            {
                // Like Look, this stops the rover, puts the map in look mode and starts the cursor
                // on the rover's position, then shows a single fire option.
                State = "AimItem";
                this.Probe.Rover.Active = false;
                MapPanel.LookMode = true;
                MapPanel.Cursor.X = Probe.Rover.X;
                MapPanel.Cursor.Y = Probe.Rover.Y;
                if(LookPanel != null)
                {
                    // LookPanel is given MapPanel's Cursor and its Player is cleared; the
                    // main-menu branch later reverses both.
                    LookPanel.Cursor = MapPanel.Cursor;
                    LookPanel.Player = null;
                }
                EffectActive = true;
                effectElapsed = 0.0f;
                TitleString = "Select Target";
                fullText.Clear();
                fullText.Add("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[f]{#}ire");

            }
            else if(state == "Look")
            {
                State = "Look";
                this.Probe.Rover.Active = false;
                MapPanel.LookMode = true;
                MapPanel.Cursor.X = Probe.Rover.X;
                MapPanel.Cursor.Y = Probe.Rover.Y;
                if(LookPanel != null)
                {
                    LookPanel.Cursor = MapPanel.Cursor;
                    LookPanel.Player = null;
                }
                EffectActive = true;
                effectElapsed = 0.0f;
                TitleString = "Look";
            }
            else if(state == "Inventory")
            {
                State = "Inventory";
                TitleString = "Inventory";

                //Display inventory
                fullText.Clear();
                int keyInput = 0;
              
                fullText.Add("Installed");
                foreach(ProbeInstanceItem item in Probe.Rover.Installed)
                {
                    // Installed items take keys from ActionKeys and inventory stacks from
                    // InventoryKeys, each counter starting at 0; every installed item gets a
                    // hotkey here whether or not it is usable, replacing any set by the Use
                    // listing.
                    item.Hotkey = keyboardInput.ActionKeys[keyInput];
                    fullText.Add(item.ToHotkeyString());
                    ++keyInput;
                    if (keyInput == 10)
                    {
                        keyInput = 0;
                    }

                }

                // The counter is reset so inventory keys start again at index 0, however many
                // installed items were listed.
                keyInput = 0;
                fullText.Add("");
                fullText.Add("Inventory");
                foreach(ProbeItemStack stack in Probe.Rover.Inventory)
                {
                    stack.Hotkey = keyboardInput.InventoryKeys[keyInput];
                    fullText.Add(stack.ToHotkeyString());
                    ++keyInput;
                    if (keyInput == 10)
                    {
                        keyInput = 0;
                    }
                }


                EffectActive = true;
                effectElapsed = 0.0f;
            }
            else
            {
                // Any other state name, including Main, lands here: the rover is re-enabled,
                // LookPanel gets the rover back as Player and loses its cursor, and the map leaves
                // look mode, undoing what Look and AimItem set up.
                if (Probe != null)
                {
                    Probe.Rover.Active = true;
                    if (LookPanel != null)
                        LookPanel.Player = Probe.Rover;
                }
                
                if(MapPanel != null)
                    MapPanel.LookMode = false;
                if(LookPanel != null)
                    LookPanel.Cursor = null;

                State = "Main";
                // After the rover is re-enabled, the inventory view panel is closed through
                // GameState, so GameState must be assigned before this branch runs.
                if (Probe != null)
                    Probe.RoverActive(true);
                //Add the text options for great justice!
                
                GameState.KillInventoryViewPanel();
                

                fullText.Add("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[b]{#}uild");
                fullText.Add("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[u]{#}se");
                fullText.Add("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[i]{#}nventory");
                fullText.Add("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[l]{#}ook");
                
                // Pickup and power both use the [p] shortcut; each line appears only when the
                // rover reports it can pick up or activate, and the power label follows
                // IsActivated.
                if (Probe != null && Probe.Rover.CanPickup)
                {
                    fullText.Add("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[p]{#}ickup");
                }
                if(Probe != null && Probe.Rover.CanActivate)
                {
                    if(Probe.Rover.IsActivated)
                    {
                        fullText.Add("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[p]{#}ower off");
                    }
                    else
                    {
                        fullText.Add("{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[p]{#}ower on");
                    }
                }
                fullText.Add("");
                fullText.Add("quit{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[!]{#}");
                fullText.Add("");
                fullText.Add("help{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[?]{#}");

                TitleString = "Menu";
                EffectActive = true;
                effectElapsed = 0.0f;
            }
            
            //Now size the strings and print the text
            SizeStrings();
            // Every call that gets past the same-state check ends here, sizing and printing
            // whatever fullText now holds.
            Print();
        }

        /// <summary>
        /// Adds nothing to the base console update.
        /// </summary>
        public override void UpdateConsole(byte animationOffset)
        {
            base.UpdateConsole(animationOffset);
            
        }

    }
}
