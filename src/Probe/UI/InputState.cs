/*
 * What the play keyboard is taking keys for: the game itself, a menu, the loot panels, the view
 * panel or the help panel. Game comes first, so a new keyboard starts in it.
 */
namespace DALROVIK.Probe.UI
{
    enum InputState
    {
        Game,
        Menu,
        Pickup,
        View,
        Help
    }
}
