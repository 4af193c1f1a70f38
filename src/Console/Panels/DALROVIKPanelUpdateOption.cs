/*
 * When a panel redraws: UpdateWhenChanged only after a change, the others every frame.
 */
namespace DALROVIK.Console.Panels
{
    public enum DALROVIKPanelUpdateOption
    {
        AlwaysUpdate,
        UpdateWhenChanged,
        PanelAndChildren
    }
}
