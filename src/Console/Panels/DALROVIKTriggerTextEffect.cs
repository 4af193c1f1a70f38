/*
 * What a panel's text does when a transition ends: None starts nothing, Clear empties the
 * panel, and the others run the style's text effect.
 */
namespace DALROVIK.Console.Panels
{
    public enum DALROVIKTriggerTextEffect
    {
        None,
        Show,
        Repeat,
        NiceFade,
        Clear
    }
}
