/*
 * Text panel for menus: State names the menu shown, TopState the menu to go back to, and Map the
 * map the menu acts on. SetState switches menus; subclasses fill in each menu's text.
 */
using DALROVIK.Mapping;
using DALROVIK.Util;

namespace DALROVIK.Console.Panels
{
    public class DALROVIKPanelMenu : DALROVIKPanelText
    {
        public string State { get; set; }
        public string TopState { get; set; }
        public DALROVIKMap Map { get; set; }

        public DALROVIKPanelMenu(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style)
            : base(parent, bounds, style)
        {
        }

        public virtual void SetState(string state, bool forceUpdate = false)
        {
            if (forceUpdate || state != State)
            {
                State = state;
                WasUpdated = true;
            }
        }
    }
}
