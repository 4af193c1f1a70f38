/*
 * The stages LayoutGenerator.StepIt walks through: create the root, split it, give each cell a
 * layout type, then grow the rooms.
 */
namespace DALROVIK.Mapping.MapGeneration.Layout
{
    enum LayoutState
    {
        Start,
        Splitting,
        AssignRooms,
        GrowRooms
    }
}
