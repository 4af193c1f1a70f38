/*
 * Wraps an item definition as a map item instance with hotkey and usage state. The base gets zero
 * coordinates. Aiming follows the definition's Aimable flag, and the hotkey label joins shortcut
 * color markup, the key character and the item name.
 */
using System;
using DALROVIK.Instance;
using DALROVIK.Mapping;
using DALROVIK.GameData.Objects;
using DALROVIK.GameData.Sprites;
using DALROVIK.GameData;
using DALROVIK.Util;
using DALROVIK.Input;

namespace DALROVIK.Probe.Instances
{
    class ProbeInstanceItem : DALROVIKInstanceItem
    {
        public DALROVIKKeyPress Hotkey { get; set; }
        public string HotkeyName { get; set; }
        public Boolean UseRequiresDirection { get; set; }
        public Boolean UseRequiresAiming { get; set; }
        public bool Activated { get; set; }

        public ProbeInstanceItem(DALROVIKMap map, DALROVIKItemDefinition objectDefinition) :
            base(map, objectDefinition, 0, 0)
        {
            this.UseRequiresDirection = false;
            // Only the laser definition in RoverData sets Aimable, so only laser items start
            // needing aim.
            this.UseRequiresAiming = objectDefinition.Aimable;

            this.Activated = false;
        }

        public string ToHotkeyString()
        {
            // Hotkey must be assigned before this is called, because its Char is read here.
            return "{" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() +
                "}[" + Hotkey.Char + "]{#} " + this.Definition.Name;
        }
    }
}
