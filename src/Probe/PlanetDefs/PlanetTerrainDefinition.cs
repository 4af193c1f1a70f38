/*
 * Terrain generated for one planet (water, rock, dirt); registered while that planet is played.
 */
using DALROVIK.GameData.Objects;

namespace DALROVIK.Probe.PlanetDefs
{
    public class PlanetTerrainDefinition : DALROVIKTerrainDefinition
    {
    }
}
