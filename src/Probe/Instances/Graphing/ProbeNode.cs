/*
 * A node of the probe graph: one part at one position, linked to the parts beside it. Holds the
 * marks the graph's path search, connection walk and debug display set.
 */
using System.Collections.Generic;
using DALROVIK.Instance.Effects;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Probe.Map;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances.Graphing
{
    class ProbeNode
    {
        private List<ProbeNode> neighbors;

        public int Id { get; private set; }
        public DALROVIKPoint Position { get; private set; }
        public ProbePart Part { get; private set; }
        public string Name { get { return Part + " " + Id + " " + Position; } }

        public bool Pathed { get; set; }
        public ProbeNode CameFrom { get; set; }
        public bool Connected { get; set; }
        public bool DebugCheck { get; set; }

        public IEnumerable<ProbeNode> Neighbors { get { return neighbors; } }

        public ProbeNode(int id, DALROVIKPoint position, ProbePart part)
        {
            Id = id;
            Position = position;
            Part = part;
            neighbors = new List<ProbeNode>();
        }

        public void AddConnection(ProbeNode node)
        {
            if (node != this && !neighbors.Contains(node))
                neighbors.Add(node);
        }

        public void Remove(ProbeNode node)
        {
            neighbors.Remove(node);
        }

        // Marks this node and everything reachable from it as connected.
        public void Check()
        {
            if (Connected)
                return;

            Connected = true;
            foreach (ProbeNode node in neighbors)
                node.Check();
        }

        // Flashes every node reachable from this one on the map and prints it.
        public void Debug(PlanetMap map)
        {
            if (DebugCheck)
                return;

            DebugCheck = true;
            System.Console.WriteLine(Name);
            map.PlaceEffect(Position.X, Position.Y, new DALROVIKEffectFade(DALROVIKColor.Green, DALROVIKColor.Black, 1f), true, true);
            foreach (ProbeNode node in neighbors)
                node.Debug(map);
        }
    }
}
