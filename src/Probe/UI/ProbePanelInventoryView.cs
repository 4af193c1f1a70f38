/*
 * The item view of the inventory menu: the item's name and description, whether it is installed,
 * and the key that installs or uninstalls it (the keyboard input handles the key).
 */
using DALROVIK.Console;
using DALROVIK.Console.Panels;
using DALROVIK.Probe.Instances;
using DALROVIK.Util;

namespace DALROVIK.Probe.UI
{
    class ProbePanelInventoryView : ProbePanelView
    {
        public ProbeInstanceItem TheItem { get; private set; }

        public ProbePanelInventoryView(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style, ProbeInstanceItem item, bool equipped) : base(parent, bounds, style, "", "")
        {
            SetItem(item, equipped);
        }

        public void SetItem(ProbeInstanceItem item, bool equipped)
        {
            TheItem = item;
            string key = "{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[enter]{#} ";
            SetLines(item.Definition.Name,
                item.Definition.Description,
                "",
                equipped ? "Installed." : "In the inventory.",
                "",
                key + (equipped ? "uninstall" : "install"));
        }
    }
}
