/*
 * The stages UrbanMapGenerator.GenerateStep walks through, in order, while it builds a city template.
 */
namespace DALROVIK.Mapping.MapGeneration.Urban
{
    enum MapGenState
    {
        Base,
        FillRoads,
        ScanRoads,
        FixRoads,
        ScanBlocks,
        ScanPause,
        FixBlocks,
        AddHouses,
        BuildRoads
    }
}
