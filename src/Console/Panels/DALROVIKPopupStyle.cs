/*
 * The look of a panel transition.
 */
namespace DALROVIK.Console.Panels
{
    public enum DALROVIKPopupStyle
    {
        None,
        Down,
        Up,
        Expand,
        Collapse,
        Bounce
    }
}
