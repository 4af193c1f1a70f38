/*
 * The kinds of part a probe is built from; the graph and the probe's register sort parts by it.
 */
namespace DALROVIK.Probe.Instances.Structures
{
    enum ProbePart
    {
        Empty,
        Rover,
        Core,
        Conduit,
        Communication,
        Camera,
        Radar,
        Laser,
        LargeBattery,
        SolarPanel,
        Storage
    }
}
