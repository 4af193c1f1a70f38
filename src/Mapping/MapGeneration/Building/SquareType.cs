/*
 * What a square of a BuildingMap currently holds; BuildingMap's passes move squares between these.
 */
namespace DALROVIK.Mapping.MapGeneration.Building
{
    enum SquareType
    {
        Unchecked,
        Empty,
        Room,
        Outside,
        InsideError,
        Wall,
        Grass
    }
}
