/*
 * A part that holds energy the core can send it: it says whether it wants power and takes what
 * arrives.
 */
namespace DALROVIK.Probe.Instances.Structures
{
    interface IEnergyUser
    {
        int InstanceId { get; }
        int Energy { get; }
        int MaxEnergy { get; }
        bool NeedsPower { get; }

        void AddEnergy(int amount);
    }
}
