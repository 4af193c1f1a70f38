/*
 * Turns each key press into game actions through a small input state machine. Update sends the
 * press to one handler chosen by CurrentState: Game, Menu, Pickup, View or Help. Those handlers
 * drive the game panels, move or build with the rover, and end the player's turn through
 * PlayerTakeTurn. The handlers share state through fields: CurrentState and LastState, the build
 * directions, the chosen stack or item, the Install flag, and the countdown fields used while the
 * rover is shut down. Construct the object first, which registers every named key binding, then
 * assign GameState and ProbeEntity, then call Update once per frame with the frame time.
 */
using System;
using System.Collections.Generic;

using DALROVIK.Util;
using DALROVIK.Input;
using DALROVIK.Debug;
using DALROVIK.Instance;
using DALROVIK.GameStates;
using DALROVIK.GameData.Objects;
using DALROVIK.Probe.Map;
using DALROVIK.Probe.Instances;
using DALROVIK.Probe.Instances.Items;
using DALROVIK.Probe.Instances.Structures;

namespace DALROVIK.Probe.UI
{
    class ProbeKeyboardInput
    {
        /// <summary>
        /// Builds four ten-entry hotkey lists, then registers the named bindings. In every list,
        /// index i holds the i-th letter: index 0 is A and index 9 is J. Keep the additions in
        /// letter order so the four lists stay aligned by index.
        /// </summary>
        public ProbeKeyboardInput()
        {           
            // Starts empty. Nothing in this class adds to it directly: it is cleared and handed to
            // Rover.PlaceHighlights, and the BuildItem menu later tests it with Contains.
            BuildDirections = new List<DALROVIKDirection>();

            InventoryKeys = new List<DALROVIKKeyPress>();
            // While this is false, Update needs an actual key press before it dispatches.
            // PlayerInput sets it when the rover's energy reaches zero, so that Update keeps
            // running every frame for the shutdown countdown.
            PossibleGameEnd = false;
            InventoryKeys.Add(new DALROVIKKeyPress(DALROVIKKey.A));
            InventoryKeys.Add(new DALROVIKKeyPress(DALROVIKKey.B));
            InventoryKeys.Add(new DALROVIKKeyPress(DALROVIKKey.C));
            InventoryKeys.Add(new DALROVIKKeyPress(DALROVIKKey.D));
            InventoryKeys.Add(new DALROVIKKeyPress(DALROVIKKey.E));
            InventoryKeys.Add(new DALROVIKKeyPress(DALROVIKKey.F));
            InventoryKeys.Add(new DALROVIKKeyPress(DALROVIKKey.G));
            InventoryKeys.Add(new DALROVIKKeyPress(DALROVIKKey.H));
            InventoryKeys.Add(new DALROVIKKeyPress(DALROVIKKey.I));
            InventoryKeys.Add(new DALROVIKKeyPress(DALROVIKKey.J));   

            // These are the same ten letters with the fourth boolean flag set. ActionKeys below
            // use the second flag, and ActionAlts use the second and fourth flags together.
            InventoryAlts = new List<DALROVIKKeyPress>();
            InventoryAlts.Add(new DALROVIKKeyPress(DALROVIKKey.A, false, false, false, true));
            InventoryAlts.Add(new DALROVIKKeyPress(DALROVIKKey.B, false, false, false, true));
            InventoryAlts.Add(new DALROVIKKeyPress(DALROVIKKey.C, false, false, false, true));
            InventoryAlts.Add(new DALROVIKKeyPress(DALROVIKKey.D, false, false, false, true));
            InventoryAlts.Add(new DALROVIKKeyPress(DALROVIKKey.E, false, false, false, true));
            InventoryAlts.Add(new DALROVIKKeyPress(DALROVIKKey.F, false, false, false, true));
            InventoryAlts.Add(new DALROVIKKeyPress(DALROVIKKey.G, false, false, false, true));
            InventoryAlts.Add(new DALROVIKKeyPress(DALROVIKKey.H, false, false, false, true));
            InventoryAlts.Add(new DALROVIKKeyPress(DALROVIKKey.I, false, false, false, true));
            InventoryAlts.Add(new DALROVIKKeyPress(DALROVIKKey.J, false, false, false, true));

            ActionKeys = new List<DALROVIKKeyPress>();
            ActionKeys.Add(new DALROVIKKeyPress(DALROVIKKey.A, false, true));
            ActionKeys.Add(new DALROVIKKeyPress(DALROVIKKey.B, false, true));
            ActionKeys.Add(new DALROVIKKeyPress(DALROVIKKey.C, false, true));
            ActionKeys.Add(new DALROVIKKeyPress(DALROVIKKey.D, false, true));
            ActionKeys.Add(new DALROVIKKeyPress(DALROVIKKey.E, false, true));
            ActionKeys.Add(new DALROVIKKeyPress(DALROVIKKey.F, false, true));
            ActionKeys.Add(new DALROVIKKeyPress(DALROVIKKey.G, false, true));
            ActionKeys.Add(new DALROVIKKeyPress(DALROVIKKey.H, false, true));
            ActionKeys.Add(new DALROVIKKeyPress(DALROVIKKey.I, false, true));
            ActionKeys.Add(new DALROVIKKeyPress(DALROVIKKey.J, false, true));

            ActionAlts = new List<DALROVIKKeyPress>();
            ActionAlts.Add(new DALROVIKKeyPress(DALROVIKKey.A, false, true, false, true));
            ActionAlts.Add(new DALROVIKKeyPress(DALROVIKKey.B, false, true, false, true));
            ActionAlts.Add(new DALROVIKKeyPress(DALROVIKKey.C, false, true, false, true));
            ActionAlts.Add(new DALROVIKKeyPress(DALROVIKKey.D, false, true, false, true));
            ActionAlts.Add(new DALROVIKKeyPress(DALROVIKKey.E, false, true, false, true));
            ActionAlts.Add(new DALROVIKKeyPress(DALROVIKKey.F, false, true, false, true));
            ActionAlts.Add(new DALROVIKKeyPress(DALROVIKKey.G, false, true, false, true));
            ActionAlts.Add(new DALROVIKKeyPress(DALROVIKKey.H, false, true, false, true));
            ActionAlts.Add(new DALROVIKKeyPress(DALROVIKKey.I, false, true, false, true));
            ActionAlts.Add(new DALROVIKKeyPress(DALROVIKKey.J, false, true, false, true));

            // Runs last, so the static binding table in DALROVIKKeyMapping is filled as soon as an
            // instance exists. Every handler below looks keys up by name through the static
            // WasKeyPressed.
            LoadKeyMapping();  
        }

        /// <summary>
        /// Keeps only one level of history. For example, going from Game to View stores Game in
        /// LastState, and ViewInput uses that to return. A second switch before returning
        /// overwrites LastState, so the earlier state is lost.
        /// </summary>
        public void SwitchState(InputState state)
        {
            LastState = CurrentState;
            CurrentState = state;
        }

        #region Properties
        /// <summary>
        /// Both must be assigned before the first Update. The handlers dereference them without
        /// checks. The one exception is the UIView branches, which test ProbeEntity for null before
        /// reading the rover's position.
        /// </summary>
        public ProbePlayState GameState { get; set; }
        public ProbeEntity ProbeEntity { get; set; }
        #endregion

        /// <summary>
        /// Maps the ten hotkey letters to a display string and picks upper case when shift is true.
        /// For example, (C, true) gives "C" and (C, false) gives "c". Any key outside A–J gives
        /// "?".
        /// </summary>
        public string GetKeyName(DALROVIKKey key, bool shift)
        {
            if (shift)
            {
                switch (key)
                {
                    case DALROVIKKey.A: return "A";
                    case DALROVIKKey.B: return "B";
                    case DALROVIKKey.C: return "C";
                    case DALROVIKKey.D: return "D";
                    case DALROVIKKey.E: return "E";
                    case DALROVIKKey.F: return "F";
                    case DALROVIKKey.G: return "G";
                    case DALROVIKKey.H: return "H";
                    case DALROVIKKey.I: return "I";
                    case DALROVIKKey.J: return "J";
                    default: return "?";                        
                }
            }
            else
            {
                switch (key)
                {
                    case DALROVIKKey.A: return "a";
                    case DALROVIKKey.B: return "b";
                    case DALROVIKKey.C: return "c";
                    case DALROVIKKey.D: return "d";
                    case DALROVIKKey.E: return "e";
                    case DALROVIKKey.F: return "f";
                    case DALROVIKKey.G: return "g";
                    case DALROVIKKey.H: return "h";
                    case DALROVIKKey.I: return "i";
                    case DALROVIKKey.J: return "j";
                    default: return "?";               
                }
            }
        }

        /// <summary>
        /// The frame time is only passed to GameInput, because only PlayerInput's shutdown
        /// countdown uses elapsed time. The other handlers react to the key alone.
        /// </summary>
        public void Update(DALROVIKInput input, float time)
        {
            // The && binds tighter than the ||. So a handler runs either when a key was pressed
            // while the turn tracker is not on hold, or whenever PossibleGameEnd is set. In the
            // second case it runs even with no key and even while the tracker is on hold.
            if (input.LastKeyPress != null && !DALROVIKEngine.TurnTracker.OnHold || PossibleGameEnd)
            {
                // Only one handler runs per call. A state without a case here ignores input
                // entirely.
                switch (CurrentState)
                {
                    case InputState.Game: GameInput(input, time); break;
                    case InputState.Menu: MenuInput(input); break;
                    case InputState.Pickup: PickupInput(input); break;
                    case InputState.View: ViewInput(input); break;
                    case InputState.Help: HelpInput(input); break;
                }
            }
        }

        /// <summary>
        /// Navigates the help panel by its page name. Only the main page reacts to letter keys.
        /// </summary>
        public void HelpInput(DALROVIKInput input)
        {
            // The page is compared as an exact string. "Main" lists the sub-pages, and every other
            // page falls into the default case.
            switch (GameState.HelpPanel.HelpState)
            { 
                case "Main":
                    switch (input.LastKeyPress.Key)
                    {
                        case DALROVIKKey.C:
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            GameState.HelpPanel.SetState("Controls"); 
                            break;
                        case DALROVIKKey.H:
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            GameState.HelpPanel.SetState("Guide"); 
                            break;
                        case DALROVIKKey.P:
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            GameState.HelpPanel.SetState("Play"); 
                            break;
                        case DALROVIKKey.I:
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            GameState.HelpPanel.SetState("Items"); 
                            break;
                        // Escape from the main page closes the panel and goes straight to Game
                        // rather than to LastState. The toggle here pairs with the ToggleHelpPanel
                        // call made in GameInput when the panel was opened.
                        case DALROVIKKey.Escape:
                            GameState.ToggleHelpPanel();
                            SwitchState(InputState.Game);
                            break;
                    }

                    break;

                // On any sub-page, Escape only goes back to "Main". Leaving help from a sub-page
                // therefore takes two Escape presses, and other keys do nothing there.
                default:
                    if (input.LastKeyPress.Key == DALROVIKKey.Escape)
                    {
                        GameState.HelpPanel.SetState("Main");
                    }

                    break;
            }
        }

        /// <summary>
        /// Either the cancel key or the same V key that opened the panel closes it. Returning to
        /// LastState puts the player back in Game or in the Look menu, whichever one launched the
        /// view.
        /// </summary>
        public void ViewInput(DALROVIKInput input)
        {
            if (DALROVIKKeyMapping.WasKeyPressed("MenuCancel", input.LastKeyPress) ||
                DALROVIKKeyMapping.WasKeyPressed("UIView", input.LastKeyPress))
            {
                GameState.KillViewPanel();
                SwitchState(this.LastState);
                DALROVIKEngine.SoundPlayer.Play("BEEP");
            }
        }

        /// <summary>
        /// Moves items between the rover and the storage container shown in the loot panel.
        /// Matching is done by the hotkey or alt hotkey of each stack.
        /// </summary>
        public void PickupInput(DALROVIKInput input)
        {
            // Cancelling also resets the menu panel to "Main", because GameInput opened the loot
            // panel from the main game view.
            if (DALROVIKKeyMapping.WasKeyPressed("MenuCancel", input.LastKeyPress))
            {
                GameState.KillLootPanel();
                GameState.MenuPanel.SetState("Main", false);
                SwitchState(InputState.Game);
                DALROVIKEngine.SoundPlayer.Play("BEEP");
            }
            else
            {
                // take item from rover
                ProbeItemStack take = null;
                // The rover's inventory is searched first. If a rover stack and a container stack
                // share a hotkey, the rover stack wins and the container is never searched.
                foreach (ProbeItemStack stack in this.ProbeEntity.Rover.Inventory)
                {
                    if (input.LastKeyPress == stack.Hotkey ||
                        input.LastKeyPress == stack.AltHotkey)
                    {
                        take = stack;
                        DALROVIKEngine.SoundPlayer.Play("BEEP");
                        break;
                    }
                }

                // A rover stack moves one unit per key press, so emptying a stack of five takes
                // five presses.
                if (take != null)
                {
                    string id = take.Item.Definition.Id;
                    // The container is only credited when the rover actually gave up a unit, so
                    // item counts are never created out of nothing.
                    if (this.ProbeEntity.Rover.TakeOneIfAvailable(id))
                    {
                        GameState.LootPanel.Container.Container.AddToInventory(id, 1);
                    }
                }
                else
                {
                    // take item from storage
                    foreach (ProbeItemStack stack in GameState.LootPanel.Container.Container.Inventory)
                    {
                        if (input.LastKeyPress == stack.Hotkey ||
                            input.LastKeyPress == stack.AltHotkey)
                        {
                            take = stack;
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            break;
                        }
                    }

                    // A container stack moves all at once. Whatever count TakeAll returns is added
                    // to the rover, so if it returns 7, the rover gains 7 of that item id.
                    if (take != null)
                    {
                        string id = take.Item.Definition.Id;

                        int taken = GameState.LootPanel.Container.Container.TakeAll(id);
                        this.ProbeEntity.Rover.AddToInventory(id, taken);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the main game view. Rover actions run first, then cursor movement, then the
        /// panel and menu keys.
        /// </summary>
        public void GameInput(DALROVIKInput input, float time)
        {
            // Times the rover input only in debug mode. Start and Stop must stay paired under the
            // same name.
            if (DALROVIKEngine.DebugMode) { Debugger.Start("PlayerInput"); }
            this.PlayerInput(input, time);
            if (DALROVIKEngine.DebugMode) { Debugger.Stop("PlayerInput"); }
            // During the shutdown countdown, every UI key is ignored, so the player cannot open
            // menus while the game may be ending.
            if (PossibleGameEnd) return;

            if (input.LastKeyPress != null)
            {
                // Runs for every key before the UI checks. The movement keys therefore also shift
                // the map cursor in the game view, and the clamp inside keeps it on the map.
                this.CursorInput(input);

                // This else-if chain takes the first binding that matches, so one press triggers
                // at most one of these UI actions.
                if (DALROVIKKeyMapping.WasKeyPressed("UIQuit", input.LastKeyPress))
                {
                    DALROVIKEngine.SoundPlayer.Play("BEEP");
                    GameState.LaunchQuit();
                    
                }
                else if (DALROVIKKeyMapping.WasKeyPressed("UILog", input.LastKeyPress))
                {
                    DALROVIKEngine.SoundPlayer.Play("BEEP");
                    // Any log state other than "Expand" is treated as collapsed, so the first
                    // press from an unknown state expands the log.
                    if (GameState.LogPanel.CurrentState == "Expand")
                        GameState.LogPanel.Transition("Collapse", true);
                    else
                        GameState.LogPanel.Transition("Expand", true);
                }
                else if (DALROVIKKeyMapping.WasKeyPressed("UIPower", input.LastKeyPress))
                {
                    DALROVIKEngine.SoundPlayer.Play("BEEP");
                    // The look panel's state decides the direction. Status and look panels expand
                    // together while the menu panel collapses, or the reverse, so the two layouts
                    // swap as a unit.
                    if (GameState.LookPanel.CurrentState == "Expand")
                    {
                        GameState.StatusPanel.Transition("Collapse", true);
                        GameState.LookPanel.Transition("Collapse", true);
                        GameState.MenuPanel.Transition("Expand", true);
                    }
                    else
                    {
                        GameState.StatusPanel.Transition("Expand", true);
                        GameState.LookPanel.Transition("Expand", true);
                        GameState.MenuPanel.Transition("Collapse", true);
                    }
                }
                else if (DALROVIKKeyMapping.WasKeyPressed("UIHelp", input.LastKeyPress))
                {
                    DALROVIKEngine.SoundPlayer.Play("BEEP");
                    GameState.ToggleHelpPanel();
                    // The help panel is toggled before the state switch. HelpInput's Escape
                    // toggles it back and restores Game.
                    SwitchState(InputState.Help);
                }
                else if (DALROVIKKeyMapping.WasKeyPressed("UIScore", input.LastKeyPress))
                {
                    DALROVIKEngine.SoundPlayer.Play("BEEP");
                    GameState.ToggleScorePanel();
                }
                else if (DALROVIKKeyMapping.WasKeyPressed("UIView", input.LastKeyPress))
                {
                    // Both strings start empty and are filled by reference. If nothing is found,
                    // or if ProbeEntity is null outside look mode, the view panel opens with empty
                    // text.
                    string name = "";
                    string description = "";

                    DALROVIKEngine.SoundPlayer.Play("BEEP");

                    // In look mode the tile under the map cursor is described. Otherwise the
                    // rover's own tile is described.
                    if (GameState.MapPanel.LookMode)
                    {
                        GameState.MapPanel.Map.GetObjectAt(GameState.MapPanel.Cursor.X, GameState.MapPanel.Cursor.Y, ref name, ref description);
                    }
                    else if (ProbeEntity != null)
                    {
                        GameState.MapPanel.Map.GetObjectAt(this.ProbeEntity.Rover.X, this.ProbeEntity.Rover.Y, ref name, ref description);
                    }

                    GameState.LaunchViewPanel(name, description);
                    this.SwitchState(InputState.View);
                }
                else if (DALROVIKKeyMapping.WasKeyPressed("MenuBuild", input.LastKeyPress))
                {
                    DALROVIKEngine.SoundPlayer.Play("BEEP");
                    // The build menu always starts from a fresh direction list. The directions the
                    // BuildItem menu accepts are whatever PlaceHighlights leaves in
                    // BuildDirections.
                    GameState.MenuPanel.SetState("Build", false);
                    BuildDirections.Clear();
                    this.ProbeEntity.Rover.PlaceHighlights(BuildDirections);

                    SwitchState(InputState.Menu);
                }
                else if (DALROVIKKeyMapping.WasKeyPressed("MenuLook", input.LastKeyPress))
                {
                    DALROVIKEngine.SoundPlayer.Play("BEEP");
                    GameState.MenuPanel.SetState("Look", false);
                    SwitchState(InputState.Menu);
                }
                else if (DALROVIKKeyMapping.WasKeyPressed("MenuActivate", input.LastKeyPress))
                {
                    DALROVIKEngine.SoundPlayer.Play("BEEP");
                    GameState.MenuPanel.SetState("Use", false);
                    SwitchState(InputState.Menu);
                }
                else if (DALROVIKKeyMapping.WasKeyPressed("MenuInventory", input.LastKeyPress))
                {
                    DALROVIKEngine.SoundPlayer.Play("BEEP");
                    GameState.MenuPanel.SetState("Inventory", false);
                    SwitchState(InputState.Menu);
                }
                else if (DALROVIKKeyMapping.WasKeyPressed("MenuPickup", input.LastKeyPress)
                    || DALROVIKKeyMapping.WasKeyPressed("ToggleActivate", input.LastKeyPress))
                {
                    // The same key, P, is bound to both names, so the press is routed by what the
                    // rover's tile allows.
                    DALROVIKEngine.SoundPlayer.Play("BEEP");
                    // CanPickup is checked before CanActivate. A tile that allows both opens the
                    // loot panel.
                    if (GameState.ProbeEntity.Rover.CanPickup)
                    {
                        if (GameState.MapPanel.Map.MapTiles[this.GameState.ProbeEntity.Rover.X,
                            this.GameState.ProbeEntity.Rover.Y].Structure != null)
                        {
                            // Whenever CanPickup is true, the structure on the rover's tile has to
                            // be a ProbeInstanceStorage, or this cast throws an
                            // InvalidCastException.
                            ProbeInstanceStorage storage = (ProbeInstanceStorage)GameState.MapPanel.Map.
                                MapTiles[this.GameState.ProbeEntity.Rover.X, this.GameState.ProbeEntity.Rover.Y].Structure;
                            GameState.LaunchLootPanel(storage);
                            SwitchState(InputState.Pickup);
                        }
                    }
                    else if (GameState.ProbeEntity.Rover.CanActivate)
                    {

                        if (GameState.MapPanel.Map.MapTiles[this.GameState.ProbeEntity.Rover.X,
                            this.GameState.ProbeEntity.Rover.Y].Structure != null)
                        {
                            ProbeInstanceStructure structure = (ProbeInstanceStructure)GameState.MapPanel.Map.
                                MapTiles[this.GameState.ProbeEntity.Rover.X, this.GameState.ProbeEntity.Rover.Y].Structure;
                            // Unlike opening the loot panel, toggling a structure ends the
                            // player's turn. The main menu is then refreshed to match the
                            // structure's new state.
                            structure.ToggleActivation();
                            PlayerTakeTurn();
                            GameState.MenuPanel.SetState("Main", true);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Handles the sub-menus opened from the game view. Which keys count depends on
        /// MenuPanel.State.
        /// </summary>
        public void MenuInput(DALROVIKInput input)
        {
            // Escape from any sub-menu undoes everything the menus may have set up: the tile
            // highlights, the aim line and the build directions. It then returns to Game.
            if (DALROVIKKeyMapping.WasKeyPressed("MenuCancel", input.LastKeyPress))
            {
                DALROVIKEngine.SoundPlayer.Play("BEEP");
                this.ProbeEntity.Rover.ClearHighlights();
                this.ProbeEntity.AimHighlight.ShutIt();
                BuildDirections.Clear();
                GameState.MenuPanel.SetState("Main", false);
                SwitchState(InputState.Game);
            }
            else
            {
                // The menu state is matched as an exact string. A state without a case here, such
                // as "UseItem", reacts only to Escape.
                switch (GameState.MenuPanel.State)
                {
                    case "Inventory":
                        if (DALROVIKKeyMapping.WasKeyPressed("MenuInventory", input.LastKeyPress))
                        {
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            GameState.MenuPanel.SetState("Main", false);
                            GameState.KillInventoryViewPanel();
                            SwitchState(InputState.Game);
                            break;
                        }

                        // Enter only works once an item view is open. The Install flag, set by the
                        // hotkey loops below, tells EquipUnequip which way to move the item.
                        if (DALROVIKKeyMapping.WasKeyPressed("MenuInventoryEquip", input.LastKeyPress) && GameState.InventoryViewPanel != null)
                        {
                            DALROVIKEngine.SoundPlayer.Play("OPEN");
                            this.ProbeEntity.Rover.EquipUnequip(GameState.InventoryViewPanel.TheItem, this.Install);
                            GameState.KillInventoryViewPanel();
                            GameState.MenuPanel.SetState("Inventory", true);
                            break;
                        }

                        // Installed items are matched first and set Install to false. Inventory
                        // stacks are matched next and set it to true, so the flag follows the item
                        // last shown in the view panel.
                        foreach (ProbeInstanceItem item in this.ProbeEntity.Rover.Installed)
                        {
                            if (input.LastKeyPress == item.Hotkey)
                            {
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                GameState.LaunchInventoryViewPanel(item, true);
                                this.Install = false;
                                break;
                            }
                        }

                        foreach (ProbeItemStack stack in this.ProbeEntity.Rover.Inventory)
                        {
                            if (input.LastKeyPress == stack.Hotkey)
                            {
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                GameState.LaunchInventoryViewPanel(stack.Item, false);
                                this.Install = true;
                                break;
                            }
                        }
                        break;

                    case "Look":
                        // Pressing L again leaves look mode and returns to the game view.
                        if (DALROVIKKeyMapping.WasKeyPressed("MenuLook", input.LastKeyPress))
                        {
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            GameState.MenuPanel.SetState("Main", false);
                            SwitchState(InputState.Game);
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("UIView", input.LastKeyPress))
                        {
                            string name = "";
                            string description = "";

                            DALROVIKEngine.SoundPlayer.Play("BEEP");

                            if (GameState.MapPanel.LookMode)
                            {
                                GameState.MapPanel.Map.GetObjectAt(GameState.MapPanel.Cursor.X, GameState.MapPanel.Cursor.Y, ref name, ref description);
                            }
                            else if (ProbeEntity != null)
                            {
                                GameState.MapPanel.Map.GetObjectAt(this.ProbeEntity.Rover.X, this.ProbeEntity.Rover.Y, ref name, ref description);
                            }

                            GameState.LaunchViewPanel(name, description);
                            this.SwitchState(InputState.View);
                        }
                        else
                            this.CursorInput(input);
                        break;

                    case "AimItem":
                        // The cursor moves before the line is computed, so the highlighted path
                        // always ends at the cursor position shown this frame.
                        this.CursorInput(input);
                        // The path runs from the rover's position to the cursor and is recomputed
                        // on every key press while aiming.
                        List<DALROVIKPoint> points = GameState.MapPanel.Map.Line(this.ProbeEntity.Rover.Position.X,
                            this.ProbeEntity.Rover.Position.Y, GameState.MapPanel.Cursor.X, GameState.MapPanel.Cursor.Y);

                        this.ProbeEntity.AimHighlight.SetPoints(points);

                        // Firing uses the same point list that was just highlighted, then it
                        // clears the highlight, returns to the game view and ends the turn.
                        if (DALROVIKKeyMapping.WasKeyPressed("MenuFire", input.LastKeyPress))
                        {
                            this.ProbeEntity.FireMaLasers(points);
                            this.ProbeEntity.AimHighlight.ShutIt();
                            GameState.MenuPanel.SetState("Main", false);
                            SwitchState(InputState.Game);
                            PlayerTakeTurn();

                            // Created on the first shot only. After that, every shot overwrites
                            // its coordinates with the cursor position.
                            if (lastAimPoint == null)
                                lastAimPoint = new DALROVIKPoint();

                            lastAimPoint.X = GameState.MapPanel.Cursor.X;
                            lastAimPoint.Y = GameState.MapPanel.Cursor.Y;
                        }
                        break;

                    case "Use":
                        // Installed items are matched by their own hotkey. The item's flags decide
                        // whether it is used at once or needs another step first.
                        foreach (ProbeInstanceItem item in this.ProbeEntity.Rover.Installed)
                        {
                            if (input.LastKeyPress == item.Hotkey)
                            {
                                DALROVIKEngine.SoundPlayer.Play("BEEP");

                                // Direction is checked before aiming. An item that needs both goes
                                // to "UseItem".
                                if (item.UseRequiresDirection)
                                {
                                    GameState.MenuPanel.SetState("UseItem", false);
                                    // The chosen item is kept in SelectedItem so that a later menu
                                    // step can refer to it.
                                    this.SelectedItem = item;
                                }
                                else if (item.UseRequiresAiming)
                                {
                                    GameState.MenuPanel.SetState("AimItem", false);

                                    this.SelectedItem = item;
                                }
                                else
                                {
                                    // An item with no direction or aiming step is used immediately
                                    // and costs a turn.
                                    this.ProbeEntity.UseItem(item);
                                    GameState.MenuPanel.SetState("Main", false);
                                    SwitchState(InputState.Game);
                                    PlayerTakeTurn();
                                }

                                break;
                            }
                        }

                        break;

                    case "Build":
                        // Pressing the hotkey of an inventory stack chooses what to build. The
                        // highlights and BuildDirections are rebuilt so they describe the current
                        // surroundings.
                        foreach (ProbeItemStack stack in this.ProbeEntity.Rover.Inventory)
                        {
                            if (input.LastKeyPress == stack.Hotkey)
                            {
                                DALROVIKEngine.SoundPlayer.Play("BEEP");
                                GameState.MenuPanel.SetState("BuildItem", false);
                                this.SelectedStack = stack;
                                this.ProbeEntity.Rover.ClearHighlights();
                                BuildDirections.Clear();
                                this.ProbeEntity.Rover.PlaceHighlights(BuildDirections);
                                break;
                            }
                        }

                        break;

                    case "BuildItem":
                        // Each direction is accepted only if it is in BuildDirections. The target
                        // is the adjacent tile, and y decreases northward: with the rover at
                        // (10,4), N builds at (10,3), S at (10,5), E at (11,4) and W at (9,4).
                        if (DALROVIKKeyMapping.WasKeyPressed("MoveN", input.LastKeyPress)
                            && BuildDirections.Contains(DALROVIKDirection.N))
                        {
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            DALROVIKEngine.SoundPlayer.Play("CONDUIT_BUILD");
                            this.ProbeEntity.Rover.ClearHighlights();
                            this.ProbeEntity.BuildItem(this.SelectedStack, this.ProbeEntity.Rover.X, this.ProbeEntity.Rover.Y - 1);
                            // Map anchors are refreshed right after each placement, so the map
                            // reflects the new structure before the next turn is processed.
                            GameState.MapPanel.UpdateAnchors();
                            GameState.MenuPanel.SetState("Main", false);
                            SwitchState(InputState.Game);
                            PlayerTakeTurn();
                        }

                        if (DALROVIKKeyMapping.WasKeyPressed("MoveS", input.LastKeyPress)
                            && BuildDirections.Contains(DALROVIKDirection.S))
                        {
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            DALROVIKEngine.SoundPlayer.Play("CONDUIT_BUILD");
                            this.ProbeEntity.Rover.ClearHighlights();
                            this.ProbeEntity.BuildItem(this.SelectedStack, this.ProbeEntity.Rover.X, this.ProbeEntity.Rover.Y + 1);
                            GameState.MapPanel.UpdateAnchors();
                            GameState.MenuPanel.SetState("Main", false);
                            SwitchState(InputState.Game);
                            PlayerTakeTurn();
                        }

                        if (DALROVIKKeyMapping.WasKeyPressed("MoveE", input.LastKeyPress)
                            && BuildDirections.Contains(DALROVIKDirection.E))
                        {
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            DALROVIKEngine.SoundPlayer.Play("CONDUIT_BUILD");
                            this.ProbeEntity.Rover.ClearHighlights();
                            this.ProbeEntity.BuildItem(this.SelectedStack, this.ProbeEntity.Rover.X + 1, this.ProbeEntity.Rover.Y);
                            GameState.MapPanel.UpdateAnchors();
                            GameState.MenuPanel.SetState("Main", false); 
                            SwitchState(InputState.Game);
                            PlayerTakeTurn();
                        }

                        if (DALROVIKKeyMapping.WasKeyPressed("MoveW", input.LastKeyPress)
                            && BuildDirections.Contains(DALROVIKDirection.W))
                        {
                            DALROVIKEngine.SoundPlayer.Play("BEEP");
                            DALROVIKEngine.SoundPlayer.Play("CONDUIT_BUILD");
                            this.ProbeEntity.Rover.ClearHighlights();
                            this.ProbeEntity.BuildItem(this.SelectedStack, this.ProbeEntity.Rover.X - 1, this.ProbeEntity.Rover.Y);
                            GameState.MapPanel.UpdateAnchors();
                            GameState.MenuPanel.SetState("Main", false); 
                            SwitchState(InputState.Game);
                            PlayerTakeTurn();
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Ends the player's turn. It schedules the rover's next update Speed turns ahead, then
        /// recalculates what is visible.
        /// </summary>
        public void PlayerTakeTurn()
        {
            DALROVIKMobDefinition roverDef = (DALROVIKMobDefinition)this.ProbeEntity.Rover.Definition;

            // For example, CurrentTurn 40 and a rover Speed of 10 give NextPlayerTurn 50. The
            // rover's update is scheduled the same 10 turns ahead.
            DALROVIKEngine.TurnTracker.NextPlayerTurn = DALROVIKEngine.TurnTracker.CurrentTurn + roverDef.Speed;
            DALROVIKEngine.TurnTracker.ScheduleUpdate(roverDef.Speed, this.ProbeEntity.Rover);

            // The warning is logged on every turn the rover spends disconnected, not only once.
            if (!this.ProbeEntity.Rover.Connected)
            {
                DALROVIKEngine.TurnTracker.LogAction("DISCONNECTED FROM CORE!", DALROVIKLogMessageType.Error);
            }

            if (DALROVIKEngine.DebugMode) { Debugger.Start("TurnTracker"); }
            if (DALROVIKEngine.DebugMode) { Debugger.Stop("TurnTracker"); }

            if (DALROVIKEngine.DebugMode) { Debugger.Start("MapVisiblity"); }
            // Visibility is recomputed after every turn, so the map reflects the rover's new
            // position and any new structures.
            GameState.MapPanel.Map.CalcVisibility();
            if (DALROVIKEngine.DebugMode) { Debugger.Stop("MapVisiblity"); }
        }

        /// <summary>
        /// Runs only on the rover's turn while it is active. The first three branches manage the
        /// shutdown: entering it at zero energy, leaving it when energy returns, and counting down
        /// to game over. Normal movement happens only when none of them applies.
        /// </summary>
        public void PlayerInput(DALROVIKInput input, float time)
        {
            if (this.ProbeEntity.Rover.Active && this.ProbeEntity.Rover.MyTurn)
            {
                // StateShutDown prevents re-entry, so this runs once when energy first reaches
                // zero. The countdown counters reset here.
                if (!GameState.StateShutDown && this.ProbeEntity.Rover.Energy == 0)
                {
                    GameState.ShutDown();
                    PossibleGameEnd = true;
                    currentTurnsToWait = 0;
                    elapsed = 0.0f;
                }
                else if (GameState.StateShutDown && this.ProbeEntity.Rover.Energy > 0)
                {
                    GameState.StartBackUp();
                    PossibleGameEnd = false;
                }
                else if (PossibleGameEnd)
                {
                    elapsed += time;
                    if (elapsed > turnTime)
                    {
                        currentTurnsToWait++;
                        elapsed -= turnTime;
                        PlayerTakeTurn();

                        if (currentTurnsToWait > playerTimesToWait)
                        {
                            GameState.CallGameOver(false);
                        }
                    }
                }
                else
                {
                    // doMove means a turn is spent. buildMove and unbuildMove say whether the step
                    // lays conduit or removes it.
                    bool doMove = false;
                    bool buildMove = false;
                    bool unbuildMove = false;

                    if (input.LastKeyPress != null)
                    {
                        // Every action moves exactly one tile.
                        int d = 1;

                        int dx = 0;
                        int dy = 0;

                        // The first matching binding sets the delta, and negative dy is north.
                        // Move bindings are tested before Build and Unbuild ones, so a press
                        // matching both is taken as a plain move.
                        if (DALROVIKKeyMapping.WasKeyPressed("MoveNW", input.LastKeyPress))
                        {
                            dx = -d;
                            dy = -d;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("MoveN", input.LastKeyPress))
                        {
                            dx = 0;
                            dy = -d;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("MoveNE", input.LastKeyPress))
                        {
                            dx = d;
                            dy = -d;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("MoveW", input.LastKeyPress))
                        {
                            dx = -d;
                            dy = 0;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("MoveE", input.LastKeyPress))
                        {
                            dx = d;
                            dy = 0;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("MoveSW", input.LastKeyPress))
                        {
                            dx = -d;
                            dy = d;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("MoveS", input.LastKeyPress))
                        {
                            dx = 0;
                            dy = d;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("MoveSE", input.LastKeyPress))
                        {
                            dx = d;
                            dy = d;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("BuildN", input.LastKeyPress))
                        {
                            dx = 0;
                            dy = -d;
                            buildMove = true;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("BuildW", input.LastKeyPress))
                        {
                            dx = -d;
                            dy = 0;
                            buildMove = true;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("BuildE", input.LastKeyPress))
                        {
                            dx = d;
                            dy = 0;
                            buildMove = true;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("BuildS", input.LastKeyPress))
                        {
                            dx = 0;
                            dy = d;
                            buildMove = true;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("UnbuildN", input.LastKeyPress))
                        {
                            dx = 0;
                            dy = -d;
                            unbuildMove = true;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("UnbuildW", input.LastKeyPress))
                        {
                            dx = -d;
                            dy = 0;
                            unbuildMove = true;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("UnbuildE", input.LastKeyPress))
                        {
                            dx = d;
                            dy = 0;
                            unbuildMove = true;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("UnbuildS", input.LastKeyPress))
                        {
                            dx = 0;
                            dy = d;
                            unbuildMove = true;
                        }
                        else if (DALROVIKKeyMapping.WasKeyPressed("MoveWait", input.LastKeyPress))
                        {
                            // Waiting spends a turn with no delta. It skips the movement branch
                            // and goes straight to the end-of-turn steps.
                            doMove = true;
                        }

                        if ((dx != 0 || dy != 0))
                        {
                            // The target tile decides the cost. Tiles off the rail can only be
                            // entered by building conduit onto them, while rail tiles cost 1
                            // energy to enter.
                            if (!GameState.MapPanel.Map.OnRail(
                                this.ProbeEntity.Rover.X + dx, this.ProbeEntity.Rover.Y + dy))
                            {

                                // Diagonal steps off the rail are refused, so conduit is only laid
                                // in the four cardinal directions.
                                if (dx != 0 && dy != 0)
                                {
                                    doMove = false;
                                }
                                else
                                {
                                    if (!GameState.MapPanel.Map.Collision(
                                        this.ProbeEntity.Rover.X + dx, this.ProbeEntity.Rover.Y + dy, true))
                                    {
                                        // Only a build step may leave the rail. A plain cardinal
                                        // move onto a free tile off the rail does nothing and
                                        // costs no turn.
                                        if (buildMove)
                                        {
                                            // One conduit is taken first and then 2 energy. If the
                                            // energy cannot be paid, the conduit goes back into
                                            // the inventory and the method returns without moving
                                            // or ending the turn.
                                            if (this.ProbeEntity.Rover.TakeOneIfAvailable("PROBE_CONDUIT"))
                                            {
                                                if (this.ProbeEntity.Rover.UseEnergy(2) == false)
                                                {
                                                    this.ProbeEntity.Rover.AddToInventory("PROBE_CONDUIT", 1);
                                                    return;
                                                }

                                                this.ProbeEntity.Rover.X += dx;
                                                this.ProbeEntity.Rover.Y += dy;

                                                // The position is clamped to the map bounds. For
                                                // example, on a map 40 wide, X of 40 becomes 39 and
                                                // X of -1 becomes 0.
                                                this.ProbeEntity.Rover.X = DALROVIKMath.Clamp(this.ProbeEntity.Rover.X, 0, GameState.MapPanel.Map.Width - 1);
                                                this.ProbeEntity.Rover.Y = DALROVIKMath.Clamp(this.ProbeEntity.Rover.Y, 0, GameState.MapPanel.Map.Height - 1);

                                                if (DALROVIKEngine.DebugMode) { Debugger.Start("AddPart"); }
                                                // The conduit is added at the rover's new, clamped
                                                // tile, so it always lands where the rover now
                                                // stands.
                                                this.ProbeEntity.AddConduit(this.ProbeEntity.Rover.X, this.ProbeEntity.Rover.Y);
                                                if (DALROVIKEngine.DebugMode) { Debugger.Stop("AddPart"); }

                                                doMove = true;
                                                // MyTurn is cleared here so that no further move is
                                                // read until the turn tracker gives the rover
                                                // another turn.
                                                this.ProbeEntity.Rover.MyTurn = false;
                                                DALROVIKEngine.SoundPlayer.Play("CONDUIT_BUILD");
                                            }
                                            else
                                            {
                                                // Both warnings are logged when no conduit is
                                                // available, and no turn is spent.
                                                DALROVIKEngine.TurnTracker.LogAction("Pick some up, or find a storage container.", DALROVIKLogMessageType.Warning);
                                                DALROVIKEngine.TurnTracker.LogAction("Not enough conduit!", DALROVIKLogMessageType.Warning);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (unbuildMove)
                                        {
                                            doMove = false;
                                        }
                                        else
                                        {
                                            doMove = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Moving along the rail costs 1 energy. If that cannot be paid,
                                // the rover stays put and keeps its turn.
                                if (this.ProbeEntity.Rover.UseEnergy(1))
                                {
                                    // An unbuild step removes conduit and puts one back in the
                                    // inventory before the rover moves onto the rail tile.
                                    if (unbuildMove)
                                    {
                                        this.ProbeEntity.RemoveConduit();
                                        this.ProbeEntity.Rover.AddToInventory("PROBE_CONDUIT", 1);
                                    }

                                    doMove = true;
                                    this.ProbeEntity.Rover.X += dx;
                                    this.ProbeEntity.Rover.Y += dy;

                                    this.ProbeEntity.Rover.X = DALROVIKMath.Clamp(this.ProbeEntity.Rover.X, 0, GameState.MapPanel.Map.Width - 1);
                                    this.ProbeEntity.Rover.Y = DALROVIKMath.Clamp(this.ProbeEntity.Rover.Y, 0, GameState.MapPanel.Map.Height - 1);

                                    this.ProbeEntity.Rover.MyTurn = false;
                                }
                            }
                        }
                    }

                    if (doMove)
                    {
                        // With the camera on, each spent turn costs 5 more energy. If the energy
                        // is short, the camera is switched off instead of blocking the move.
                        if (this.ProbeEntity.CameraOn)
                        {
                            if (!this.ProbeEntity.Rover.UseEnergy(5))
                            {
                                this.ProbeEntity.ToggleCamera();
                            }
                        }

                        // The turn is ended before the pickup and activate checks, so those checks
                        // see the rover at its new position after the visibility update.
                        this.PlayerTakeTurn();

                        this.ProbeEntity.Rover.CheckPickups();
                        this.ProbeEntity.Rover.CheckActivate();

                        // The main menu is refreshed only when pickup or activate availability has
                        // changed, which avoids redrawing it on every step.
                        if (this.ProbeEntity.Rover.CanPickup != this.ProbeEntity.Rover.CouldPickup ||
                            this.ProbeEntity.Rover.CanActivate != this.ProbeEntity.Rover.CouldActivate)
                        {
                            GameState.MenuPanel.SetState("Main", true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the map cursor 1 tile for plain direction keys and 5 tiles for the Lots bindings.
        /// Only the first matching binding is applied.
        /// </summary>
        public void CursorInput(DALROVIKInput input)
        {
            int step = 1;
            int longStep = 5;

            if (DALROVIKKeyMapping.WasKeyPressed("MoveNW", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X -= step;
                GameState.MapPanel.Cursor.Y -= step;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveN", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.Y -= step;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveNE", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X += step;
                GameState.MapPanel.Cursor.Y -= step;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveW", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X -= step;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveE", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X += step;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveSW", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X -= step;
                GameState.MapPanel.Cursor.Y += step;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveS", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.Y += step;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveSE", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X += step;
                GameState.MapPanel.Cursor.Y += step;
            }

            else if (DALROVIKKeyMapping.WasKeyPressed("MoveNWLots", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X -= longStep;
                GameState.MapPanel.Cursor.Y -= longStep;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveNLots", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.Y -= longStep;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveNELots", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X += longStep;
                GameState.MapPanel.Cursor.Y -= longStep;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveWLots", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X -= longStep;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveELots", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X += longStep;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveSWLots", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X -= longStep;
                GameState.MapPanel.Cursor.Y += longStep;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveSLots", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.Y += longStep;
            }
            else if (DALROVIKKeyMapping.WasKeyPressed("MoveSELots", input.LastKeyPress))
            {
                GameState.MapPanel.Cursor.X += longStep;
                GameState.MapPanel.Cursor.Y += longStep;
            }

            // Clamp is called after every key, even one that matched no direction.
            GameState.MapPanel.Cursor.Clamp();
        }

        /// <summary>
        /// Fills the static binding table by name. Every handler looks bindings up only through
        /// these names.
        /// </summary>
        public void LoadKeyMapping()
        {
            // Each movement name gets a keypad binding first and then a letter binding.
            DALROVIKKeyMapping.Map("MoveN", new DALROVIKKeyPress(DALROVIKKey.Keypad8));
            DALROVIKKeyMapping.Map("MoveS", new DALROVIKKeyPress(DALROVIKKey.Keypad2));
            DALROVIKKeyMapping.Map("MoveE", new DALROVIKKeyPress(DALROVIKKey.Keypad6));
            DALROVIKKeyMapping.Map("MoveW", new DALROVIKKeyPress(DALROVIKKey.Keypad4));
            DALROVIKKeyMapping.Map("MoveNE", new DALROVIKKeyPress(DALROVIKKey.Keypad9));
            DALROVIKKeyMapping.Map("MoveNW", new DALROVIKKeyPress(DALROVIKKey.Keypad7));
            DALROVIKKeyMapping.Map("MoveSE", new DALROVIKKeyPress(DALROVIKKey.Keypad3));
            DALROVIKKeyMapping.Map("MoveSW", new DALROVIKKeyPress(DALROVIKKey.Keypad1));
            DALROVIKKeyMapping.Map("MoveWait", new DALROVIKKeyPress(DALROVIKKey.Keypad5));

            DALROVIKKeyMapping.Map("MoveN", new DALROVIKKeyPress(DALROVIKKey.W));
            DALROVIKKeyMapping.Map("MoveS", new DALROVIKKeyPress(DALROVIKKey.X));
            DALROVIKKeyMapping.Map("MoveE", new DALROVIKKeyPress(DALROVIKKey.D));
            DALROVIKKeyMapping.Map("MoveW", new DALROVIKKeyPress(DALROVIKKey.A));
            DALROVIKKeyMapping.Map("MoveNE", new DALROVIKKeyPress(DALROVIKKey.E));
            DALROVIKKeyMapping.Map("MoveNW", new DALROVIKKeyPress(DALROVIKKey.Q));
            DALROVIKKeyMapping.Map("MoveSE", new DALROVIKKeyPress(DALROVIKKey.C));
            DALROVIKKeyMapping.Map("MoveSW", new DALROVIKKeyPress(DALROVIKKey.Z));
            DALROVIKKeyMapping.Map("MoveWait", new DALROVIKKeyPress(DALROVIKKey.S));

            // The Lots names reuse the movement keys with the second boolean flag set, and only
            // CursorInput reads them.
            DALROVIKKeyMapping.Map("MoveNLots", new DALROVIKKeyPress(DALROVIKKey.Keypad8, false, true));
            DALROVIKKeyMapping.Map("MoveSLots", new DALROVIKKeyPress(DALROVIKKey.Keypad2, false, true));
            DALROVIKKeyMapping.Map("MoveELots", new DALROVIKKeyPress(DALROVIKKey.Keypad6, false, true));
            DALROVIKKeyMapping.Map("MoveWLots", new DALROVIKKeyPress(DALROVIKKey.Keypad4, false, true));
            DALROVIKKeyMapping.Map("MoveNELots", new DALROVIKKeyPress(DALROVIKKey.Keypad9, false, true));
            DALROVIKKeyMapping.Map("MoveNWLots", new DALROVIKKeyPress(DALROVIKKey.Keypad7, false, true));
            DALROVIKKeyMapping.Map("MoveSELots", new DALROVIKKeyPress(DALROVIKKey.Keypad3, false, true));
            DALROVIKKeyMapping.Map("MoveSWLots", new DALROVIKKeyPress(DALROVIKKey.Keypad1, false, true));

            DALROVIKKeyMapping.Map("MoveNLots", new DALROVIKKeyPress(DALROVIKKey.W, false, true));
            DALROVIKKeyMapping.Map("MoveSLots", new DALROVIKKeyPress(DALROVIKKey.X, false, true));
            DALROVIKKeyMapping.Map("MoveELots", new DALROVIKKeyPress(DALROVIKKey.D, false, true));
            DALROVIKKeyMapping.Map("MoveWLots", new DALROVIKKeyPress(DALROVIKKey.A, false, true));
            DALROVIKKeyMapping.Map("MoveNELots", new DALROVIKKeyPress(DALROVIKKey.E, false, true));
            DALROVIKKeyMapping.Map("MoveNWLots", new DALROVIKKeyPress(DALROVIKKey.Q, false, true));
            DALROVIKKeyMapping.Map("MoveSELots", new DALROVIKKeyPress(DALROVIKKey.C, false, true));
            DALROVIKKeyMapping.Map("MoveSWLots", new DALROVIKKeyPress(DALROVIKKey.Z, false, true));

            // The Build names reuse those same keys and the second flag, with the other flags
            // given explicitly. PlayerInput reads Build names and CursorInput reads Lots names, so
            // what a press does depends on which handler tests it.
            DALROVIKKeyMapping.Map("BuildN", new DALROVIKKeyPress(DALROVIKKey.Keypad8, false, true, false, false));
            DALROVIKKeyMapping.Map("BuildS", new DALROVIKKeyPress(DALROVIKKey.Keypad2, false, true, false, false));
            DALROVIKKeyMapping.Map("BuildE", new DALROVIKKeyPress(DALROVIKKey.Keypad6, false, true, false, false));
            DALROVIKKeyMapping.Map("BuildW", new DALROVIKKeyPress(DALROVIKKey.Keypad4, false, true, false, false));

            DALROVIKKeyMapping.Map("BuildN", new DALROVIKKeyPress(DALROVIKKey.W, false, true, false, false));
            DALROVIKKeyMapping.Map("BuildS", new DALROVIKKeyPress(DALROVIKKey.X, false, true, false, false));
            DALROVIKKeyMapping.Map("BuildE", new DALROVIKKeyPress(DALROVIKKey.D, false, true, false, false));
            DALROVIKKeyMapping.Map("BuildW", new DALROVIKKeyPress(DALROVIKKey.A, false, true, false, false));

            // Unbuild uses the same keys with only the third boolean flag set.
            DALROVIKKeyMapping.Map("UnbuildN", new DALROVIKKeyPress(DALROVIKKey.Keypad8, false, false, true, false));
            DALROVIKKeyMapping.Map("UnbuildS", new DALROVIKKeyPress(DALROVIKKey.Keypad2, false, false, true, false));
            DALROVIKKeyMapping.Map("UnbuildE", new DALROVIKKeyPress(DALROVIKKey.Keypad6, false, false, true, false));
            DALROVIKKeyMapping.Map("UnbuildW", new DALROVIKKeyPress(DALROVIKKey.Keypad4, false, false, true, false));

            DALROVIKKeyMapping.Map("UnbuildN", new DALROVIKKeyPress(DALROVIKKey.W, false, false, true, false));
            DALROVIKKeyMapping.Map("UnbuildS", new DALROVIKKeyPress(DALROVIKKey.X, false, false, true, false));
            DALROVIKKeyMapping.Map("UnbuildE", new DALROVIKKeyPress(DALROVIKKey.D, false, false, true, false));
            DALROVIKKeyMapping.Map("UnbuildW", new DALROVIKKeyPress(DALROVIKKey.A, false, false, true, false));

            DALROVIKKeyMapping.Map("UILog", new DALROVIKKeyPress(DALROVIKKey.G));
            DALROVIKKeyMapping.Map("UIView", new DALROVIKKeyPress(DALROVIKKey.V));
            DALROVIKKeyMapping.Map("UIHelp", new DALROVIKKeyPress(DALROVIKKey.Slash, false, true));
            DALROVIKKeyMapping.Map("UIPower", new DALROVIKKeyPress(DALROVIKKey.R));
            DALROVIKKeyMapping.Map("UIQuit", new DALROVIKKeyPress(DALROVIKKey.Number1, false, true));
            DALROVIKKeyMapping.Map("UIScore", new DALROVIKKeyPress(DALROVIKKey.O));

            DALROVIKKeyMapping.Map("MenuCancel", new DALROVIKKeyPress(DALROVIKKey.Escape));
            DALROVIKKeyMapping.Map("MenuBuild", new DALROVIKKeyPress(DALROVIKKey.B));
            DALROVIKKeyMapping.Map("MenuDeconstruct", new DALROVIKKeyPress(DALROVIKKey.T));
            DALROVIKKeyMapping.Map("MenuFire", new DALROVIKKeyPress(DALROVIKKey.F));
            DALROVIKKeyMapping.Map("MenuLook", new DALROVIKKeyPress(DALROVIKKey.L));
            DALROVIKKeyMapping.Map("MenuActivate", new DALROVIKKeyPress(DALROVIKKey.U));
            DALROVIKKeyMapping.Map("MenuInventory", new DALROVIKKeyPress(DALROVIKKey.I));
            DALROVIKKeyMapping.Map("MenuInventoryEquip", new DALROVIKKeyPress(DALROVIKKey.Enter));
            DALROVIKKeyMapping.Map("MenuBuildConduit", new DALROVIKKeyPress(DALROVIKKey.C));
            // P is bound to both names, and GameInput treats them in one branch chosen by the
            // rover's tile.
            DALROVIKKeyMapping.Map("MenuPickup", new DALROVIKKeyPress(DALROVIKKey.P));

            DALROVIKKeyMapping.Map("ToggleActivate", new DALROVIKKeyPress(DALROVIKKey.P));
        }


        /// <summary>
        /// CurrentState picks the handler Update calls. LastState holds the single previous state
        /// and is used by ViewInput to return.
        /// </summary>
        InputState CurrentState;
        InputState LastState;

        /// <summary>
        /// Holds the cursor position of the last shot fired from the aim menu. It stays null until
        /// the first shot.
        /// </summary>
        DALROVIKPoint lastAimPoint = null;

        /// <summary>
        /// Set while the rover is shut down at zero energy. It makes Update dispatch every frame
        /// and makes GameInput skip its UI keys.
        /// </summary>
        bool PossibleGameEnd;

        public List<DALROVIKDirection> BuildDirections;
        /// <summary>
        /// These set the shutdown countdown timing: seconds per forced turn, time accumulated
        /// toward the next one, forced turns taken so far, and how many may pass before game over.
        /// </summary>
        float turnTime = 0.50f;
        float elapsed = 0;
        int currentTurnsToWait = 0;
        int playerTimesToWait = 2;

        /// <summary>
        /// Set by the menus before a second step: the stack chosen in Build, used when a direction
        /// is picked, and the item chosen in Use.
        /// </summary>
        public ProbeItemStack SelectedStack;
        public ProbeInstanceItem SelectedItem;

        // inventory keys for hotkey inventory selection
        public List<DALROVIKKeyPress> InventoryKeys;
        /// <summary>
        /// These three lists match the letters A–J of InventoryKeys index for index, each with a
        /// different set of flags.
        /// </summary>
        public List<DALROVIKKeyPress> InventoryAlts;
        public List<DALROVIKKeyPress> ActionKeys;
        public List<DALROVIKKeyPress> ActionAlts;

        /// <summary>
        /// Set when an item view is opened. True means the item came from the inventory, false
        /// means it came from the installed list, and EquipUnequip receives it on Enter.
        /// </summary>
        bool Install;
        bool UnInstall;

    }
}
