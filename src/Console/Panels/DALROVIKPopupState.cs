/*
 * Panel state: Opening while a transition runs, Stable once it has ended.
 * Active and Collapsed are other names of Stable.
 */
namespace DALROVIK.Console.Panels
{
    public enum DALROVIKPopupState
    {
        Stable,
        Opening,
        Active = Stable,
        Collapsed = Stable
    }
}
