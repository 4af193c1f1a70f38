/*
 * The help pages: "Main" lists the pages; "Controls" shows the keys of the game's own key mapping,
 * "Play" how the game goes, "Guide" the probe's structures and "Items" the items it can carry,
 * both from their definitions. Esc on a page goes back to "Main" (the callers handle the keys).
 */
using System.Linq;
using DALROVIK.Console;
using DALROVIK.Console.Panels;
using DALROVIK.GameData;
using DALROVIK.GameData.Objects;
using DALROVIK.Input;
using DALROVIK.Util;

namespace DALROVIK.Probe.UI
{
    /// <summary>
    /// Each call to SetState rebuilds the whole page from scratch, and HelpState tells the callers
    /// which page is showing.
    /// </summary>
    class ProbePanelHelp : DALROVIKPanelText
    {
        public string HelpState { get; private set; }

        public ProbePanelHelp(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style) : base(parent, bounds, style)
        {
            // A new panel opens on the page list.
            SetState("Main");
        }

        public void SetState(string state)
        {
            HelpState = state;
            // The old page's text is cleared first so that pages do not pile up on one another.
            ClearText();
            switch (state)
            {
                case "Main":
                    AddText(Key("c") + "ontrols");
                    AddText(Key("p") + "laying");
                    AddText(Key("h") + " guide to the probe");
                    AddText(Key("i") + "tems");
                    AddText("");
                    AddText(Key("esc") + " close");
                    break;

                case "Controls":
                    //before the first game nothing has loaded the mapping; the play keyboard's constructor does
                    if (!DALROVIKKeyMapping.Mapping.ContainsKey("UIScore"))
                        new ProbeKeyboardInput();
                    AddText("move    " + Keys("MoveNW", "MoveN", "MoveNE", "MoveW", "MoveE", "MoveSW", "MoveS", "MoveSE"));
                    AddText("wait    " + Keys("MoveWait"));
                    // The "5 steps" text is only printed here; this panel does not move the
                    // cursor.
                    AddText("cursor  " + Keys("MoveNWLots", "MoveNLots", "MoveNELots", "MoveWLots", "MoveELots", "MoveSWLots", "MoveSLots", "MoveSELots") + " 5 steps");
                    AddText("build   " + Keys("BuildN", "BuildW", "BuildS", "BuildE"));
                    AddText("unbuild " + Keys("UnbuildN", "UnbuildW", "UnbuildS", "UnbuildE"));
                    AddText("menu    " + Keys("MenuBuild") + " build  " + Keys("MenuFire") + " fire");
                    AddText("        " + Keys("MenuLook") + " look  " + Keys("MenuActivate") + " use");
                    AddText("        " + Keys("MenuInventory") + " items  " + Keys("MenuPickup") + " pick up");
                    AddText("        " + Keys("MenuInventoryEquip") + " equip");
                    AddText("        " + Keys("MenuCancel") + " cancel");
                    AddText("panels  " + Keys("UILog") + " log  " + Keys("UIView") + " view");
                    AddText("        " + Keys("UIPower") + " power  " + Keys("UIScore") + " scores");
                    AddText("        " + Keys("UIHelp") + " help  " + Keys("UIQuit") + " quit");
                    break;

                case "Play":
                    AddText("Your probe crash landed. Its rover starts on the core, which sends it power while a conduit path joins them.");
                    AddText("");
                    AddText("Moving off the rails lays conduit. Find the probe's scattered parts, build them on the conduit and power them.");
                    AddText("");
                    AddText("Power the transmitter to call Earth and win. Run out of power and the mission fails. Hurting the locals raises the threat.");
                    break;

                case "Guide":
                    //the parts that are also items are on the Items page
                    foreach (DALROVIKStructureDefinition structure in LoadedData.Structures.Values.Where(s => s.Id.StartsWith("PROBE_") && !LoadedData.Items.ContainsKey(s.Id)))
                        AddText(Name(structure.Name) + " " + structure.Description);
                    break;

                case "Items":
                    // Every item whose id starts with "PROBE_" is listed, in the order the Items
                    // collection yields them.
                    foreach (DALROVIKItemDefinition item in LoadedData.Items.Values.Where(i => i.Id.StartsWith("PROBE_")))
                        AddText(Name(item.Name) + " " + item.Description);
                    break;
            }

            // Every page but Main ends with the back hint; a state name no case matches shows only
            // the blank line and that hint.
            if (state != "Main")
            {
                AddText("");
                AddText(Key("esc") + " back");
            }
            // Sizing and printing run once, after all the lines for the page are added.
            SizeStrings();
            Print();
        }

        static string Key(string key)
        {
            // This wraps a key name in brackets and the shortcut colour, so Key("c") + "ontrols"
            // reads "[c]ontrols" with the bracketed letter coloured; "{#}" ends the colour.
            return "{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[" + key + "]{#}";
        }

        static string Name(string name)
        {
            // The name is drawn in the highlight colour and followed by a colon, and the
            // description comes after it in plain text.
            return "{" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}" + name + ":{#}";
        }

        //the first typed key mapped to each action (else its first key), in the shortcut colour
        static string Keys(params string[] actions)
        {
            // The keys for several actions are joined with single spaces, so a group such as the
            // eight move directions prints as one row.
            return string.Join(" ", actions.Select(action =>
            {
                DALROVIKKeyPress press = DALROVIKKeyMapping.Mapping[action].FirstOrDefault(p => p.Char != null) ?? DALROVIKKeyMapping.Mapping[action][0];
                // A typed character is shown as itself; otherwise the key's name is shown in lower
                // case.
                string name = press.Char != null ? press.Char.ToString() : press.Key.ToString().ToLower();
                // A binding that needs Control is shown with a "^" in front of its key name.
                return "{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}" + (press.Control ? "^" : "") + name + "{#}";
            }));
        }
    }
}
