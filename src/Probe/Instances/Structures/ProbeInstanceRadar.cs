/*
 * A radar: switched on and powered, it scans the area around it every few turns, so the map keeps
 * showing what is there.
 */
using DALROVIK.GameData;
using DALROVIK.Mapping;

namespace DALROVIK.Probe.Instances.Structures
{
    class ProbeInstanceRadar : ProbeInstanceStructure, IEnergyUser
    {
        private const int RADAR_ENERGY = 30;
        private const int RADAR_ENERGY_USE = 5;
        private const int RADAR_TURNS = 10;
        private const int RADAR_RANGE = 20;

        protected override int TurnDelay { get { return RADAR_TURNS; } }

        public ProbeInstanceRadar(DALROVIKMap map, int x, int y)
            : base(ProbePart.Radar, map, LoadedData.Structures["PROBE_RADAR"], x, y)
        {
            CanActivate = true;
            MaxEnergy = RADAR_ENERGY;
        }

        protected override void Work()
        {
            if (Activated && Energy >= RADAR_ENERGY_USE)
            {
                Energy -= RADAR_ENERGY_USE;
                Probe.Scanner.StartScan(Position, RADAR_RANGE, false);
            }
        }
    }
}
