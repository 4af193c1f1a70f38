/*
 * The kinds of planet a definition can generate: its type decides water, plant density and trees.
 */
namespace DALROVIK.Probe.PlanetDefs
{
    public enum PlanetType
    {
        Lush,
        Water,
        Desert
    }
}
