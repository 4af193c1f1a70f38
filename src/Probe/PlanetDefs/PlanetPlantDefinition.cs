/*
 * A plant generated for one planet (grass, shrubs, trees), placed on the map as a structure.
 */
using DALROVIK.GameData.Objects;

namespace DALROVIK.Probe.PlanetDefs
{
    public class PlanetPlantDefinition : DALROVIKStructureDefinition
    {
    }
}
