/*
 * A stack of one kind of item in an inventory, with the hotkeys a menu gives it.
 */
using System.Collections.Generic;
using DALROVIK.GameData;
using DALROVIK.Input;

namespace DALROVIK.Probe.Instances.Items
{
    class ProbeItemStack
    {
        public ProbeInstanceItem Item { get; private set; }
        public int Count { get; set; }

        public DALROVIKKeyPress Hotkey { get; set; }
        public DALROVIKKeyPress AltHotkey { get; set; }
        public string HotkeyName { get; set; }

        public ProbeItemStack(ProbeInstanceItem item, int count)
        {
            Item = item;
            Count = count;
        }

        public string ToHotkeyString()
        {
            return "{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() +
                "}[" + Hotkey.Char + "]{#} " + Item.Definition.Name + " x" + Count;
        }

        // Adds count items to the stack of that item in the list, or starts a new stack.
        public static void Add(List<ProbeItemStack> inventory, string itemId, int count)
        {
            if (count <= 0)
                return;

            ProbeItemStack stack = inventory.Find(s => s.Item.Definition.Id == itemId);
            if (stack != null)
                stack.Count += count;
            else
                inventory.Add(new ProbeItemStack(new ProbeInstanceItem(null, LoadedData.Items[itemId]), count));
        }
    }
}
