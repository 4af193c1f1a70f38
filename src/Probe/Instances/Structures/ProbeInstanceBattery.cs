/*
 * A battery: stores the energy the solar panels cannot put in the core, and every CoreSpeed turns
 * gives BattToCorePulse back to the core while the core runs low.
 */
using DALROVIK.GameData;
using DALROVIK.Mapping;
using DALROVIK.Probe.PlanetDefs;

namespace DALROVIK.Probe.Instances.Structures
{
    class ProbeInstanceBattery : ProbeInstanceStructure, IEnergyUser
    {
        public ProbeInstanceBattery(DALROVIKMap map, int x, int y)
            : base(ProbePart.LargeBattery, map, LoadedData.Structures["PROBE_BATTERY"], x, y)
        {
            CanActivate = false;
            MaxEnergy = 100;
            Energy = MaxEnergy / 2;
        }

        // Batteries are filled by the solar panels only, not by the core.
        public override bool NeedsPower { get { return false; } }

        protected override void Work()
        {
            ProbeInstanceCore core = Probe.Core;
            if (core.Low)
                Send(RoverData.BattToCorePulse, core, core.AddEnergy);
        }
    }
}
