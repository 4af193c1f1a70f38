/*
 * A part that uses energy: the probe keeps these in EnergyUsers, the parts the core powers.
 */
namespace DALROVIK.Probe.Instances.Structures
{
    interface IEnergyUser
    {
        int InstanceId { get; }
    }
}
