/*
 * The stages BuildingGenerator.StepIt walks through, from choosing a layout to drawing the walls.
 */
namespace DALROVIK.Mapping.MapGeneration.Building
{
    enum BuildingGeneratorState
    {
        Strategize,
        AddRoot,
        MoveRoot,
        AddingRooms,
        PathingRooms,
        CenterRooms,
        SmooshToCenter,
        BuildMap,
        CheckOutsideTiles,
        FixInside,
        WallItOff,
        PlantGrass,
        BuildWalls
    }
}
