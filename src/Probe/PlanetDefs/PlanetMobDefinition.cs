/*
 * An alien generated for one planet. Threat is what hurting one adds to the aliens' threat;
 * Damage is what it does when it attacks.
 */
using DALROVIK.GameData.Objects;

namespace DALROVIK.Probe.PlanetDefs
{
    public class PlanetMobDefinition : DALROVIKMobDefinition
    {
        public int Threat { get; set; }
        public int Damage { get; set; }
    }
}
