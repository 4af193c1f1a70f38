/*
 * The transmitter: switched on and powered, it sends the call back to Earth and the mission is won.
 */
using DALROVIK.GameData;
using DALROVIK.Mapping;

namespace DALROVIK.Probe.Instances.Structures
{
    class ProbeInstanceComm : ProbeInstanceStructure, IEnergyUser
    {
        public bool Won { get; private set; }

        public ProbeInstanceComm(DALROVIKMap map, int x, int y)
            : base(ProbePart.Communication, map, LoadedData.Structures["PROBE_COMM"], x, y)
        {
            CanActivate = true;
            MaxEnergy = 10;
        }

        protected override void Work()
        {
            if (Activated && Energy > 0)
                Won = true;
        }
    }
}
