/*
 * The cycle BuildingGenerator runs for each room it adds: add it, space it from the others, find
 * the centre, then slide the house there.
 */
namespace DALROVIK.Mapping.MapGeneration.Building
{
    enum PlacementState
    {
        Adding,
        Spacing,
        Center,
        MoveToCenter
    }
}
