/*
 * A solar panel: every CoreSpeed turns it collects SolarPowerPulse energy and sends it to the core,
 * or to the emptiest battery when the core is full.
 */
using System.Collections.Generic;
using DALROVIK.GameData;
using DALROVIK.Mapping;
using DALROVIK.Probe.PlanetDefs;

namespace DALROVIK.Probe.Instances.Structures
{
    class ProbeInstanceSolar : ProbeInstanceStructure
    {
        public ProbeInstanceSolar(DALROVIKMap map, int x, int y)
            : base(ProbePart.SolarPanel, map, LoadedData.Structures["PROBE_SOLAR_PANEL"], x, y)
        {
            CanActivate = false;
            Activated = true;
            MaxEnergy = RoverData.SolarPowerPulse;
        }

        protected override void Work()
        {
            Energy = MaxEnergy;

            ProbeInstanceCore core = Probe.Core;
            if (core.Room > 0)
            {
                Send(Energy, core, core.AddEnergy);
                return;
            }

            ProbeInstanceStructure battery = Probe.GetStructureThatNeedsPower(new HashSet<int>());
            if (battery != null)
                Send(Energy, battery, battery.AddEnergy);
        }
    }
}
