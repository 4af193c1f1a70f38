/*
 * The probe's core: the root of the conduit network and its power store. Every CoreSpeed turns it
 * sends energy to the rover when the rover is connected, and to the switched-on parts that want it.
 */
using System;
using DALROVIK.GameData;
using DALROVIK.Mapping;
using DALROVIK.Probe.PlanetDefs;

namespace DALROVIK.Probe.Instances.Structures
{
    class ProbeInstanceCore : ProbeInstanceStructure
    {
        public ProbeInstanceCore(DALROVIKMap map, int x, int y)
            : base(ProbePart.Core, map, LoadedData.Structures["PROBE_CORE"], x, y)
        {
            MaxEnergy = 100;
            Energy = MaxEnergy;
        }

        // The core is low when what it holds and what is coming is under half its store.
        public bool Low { get { return Energy + InFlight(this) < MaxEnergy / 2; } }

        public int Room { get { return MaxEnergy - Energy - InFlight(this); } }

        protected override void Work()
        {
            ProbeRover rover = Probe.Rover;
            int room = rover.MaxEnergy - rover.Energy - InFlight(rover);
            if (room > 0 && rover.Connected)
            {
                Send(Math.Min(RoverData.CoreToRoverPulse, room), rover,
                    amount => rover.Energy = Math.Min(rover.MaxEnergy, rover.Energy + amount));
            }

            foreach (IEnergyUser user in Probe.EnergyUsers)
            {
                ProbeInstanceStructure part = (ProbeInstanceStructure)user;
                room = part.MaxEnergy - part.Energy - InFlight(part);
                if (part.NeedsPower && room > 0)
                    Send(Math.Min(RoverData.CoreToRoverPulse, room), part, part.AddEnergy);
            }
        }

        // Lights the conduits between the core and a connected rover.
        public override void HighlightPath()
        {
            // No path (null) when the rover is off the network.
            if (Probe != null)
                LightPath(Probe.Graph.FindPath(Position, Probe.Rover.Position));
        }
    }
}
