/*
 * The side a panel transition grows from.
 */
namespace DALROVIK.Console.Panels
{
    public enum DALROVIKPopupAnchor
    {
        Top,
        Bottom,
        Right,
        TopRight,
        Center
    }
}
