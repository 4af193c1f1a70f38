using System.Collections.Generic;

using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Probe.Map;
using DALROVIK.Util;
using DALROVIK.Util.Graphs;
using DALROVIK.Util.Queue;

namespace DALROVIK.Probe.Instances.Graphing {


    /// <summary>
    /// Graph describing the connection of parts within a probe
    /// </summary>
    internal class ProbeGraph {

        /// <summary>
        /// The planet the probe is on
        /// </summary>
        public PlanetMap Map { get; private set; }

        /// <summary>
        /// The probe the graph is part of
        /// </summary>
        public ProbeEntity Probe { get; private set; }

        /// <summary>
        /// The root node of the probe
        /// </summary>
        public DALROVIKPoint RootNode { get; private set; }

        /// <summary>
        /// Lookup table between a position on the probe and the node located there
        /// </summary>
        public Dictionary<DALROVIKPoint, ProbeNode> Nodes { get; private set; }

        /// <summary>
        /// Lookup table between a structure id and where it is located on the probe
        /// </summary>
        public Dictionary<int, DALROVIKPoint> IdLookup { get; private set; }

        /// <summary>
        /// Creates a new graph of part connection from the given probe
        /// </summary>
        /// <param name="probe"></param>
        public ProbeGraph(PlanetMap map, ProbeEntity probe, DALROVIKPoint root, int rootId, ProbePart partType) {
            Map = map;
            RootNode = root;
            Probe = probe;
            Nodes = new Dictionary<DALROVIKPoint, ProbeNode>();
            IdLookup = new Dictionary<int, DALROVIKPoint>();
            Nodes.Add(root, new ProbeNode(rootId, root, partType));
            IdLookup.Add(rootId, root);
        }

        /// <summary>
        /// Clears fields used for finding the shortest path
        /// </summary>
        public void ClearPaths() {
            foreach(ProbeNode node in Nodes.Values) {
                node.Pathed = false;
                node.CameFrom = null;
            }
        }


        /// <summary>
        /// Clears fields used for removing disconnected nodes
        /// </summary>
        public void ClearStatus() {
            foreach(ProbeNode node in Nodes.Values) {
                node.Connected = false;
            }
        }


        /// <summary>
        /// Clears fields used to debug
        /// </summary>
        public void ClearDebug() {
            foreach(ProbeNode node in Nodes.Values) {
                node.DebugCheck = false;
            }
        }
        

        /// <summary>
        /// Removes the node at withe the given id
        /// Walks graph if node is found
        /// </summary>
        /// <param name="id"></param>
        public void RemoveSingleNode(int id) {
            DALROVIKPoint pos;
            if(IdLookup.TryGetValue(id, out pos)) {
                ProbeNode node = Nodes[pos];
                RemoveNode(node);
            }
        }

        /// <summary>
        /// Removes a node from the graph
        /// Walks the graph if node is found
        /// </summary>
        /// <param name="node"></param>
        public void RemoveNode(ProbeNode node) {
            if(Nodes.ContainsKey(node.Position)) {

                DALROVIKEngine.Log("----------------------------", false, false);
                DALROVIKEngine.Log("NODE REMOVE : " + node.Name, false, false);
                DALROVIKEngine.Log("----------------------------", false, false);

                Nodes.Remove(node.Position);
                IdLookup.Remove(node.Id);

                Probe.Remove(node.Id);

                foreach(ProbeNode n in Nodes.Values) {
                    n.Remove(node);
                    ConnectNode(n);
                }

                Walk(RootNode);
            }
        }

        /// <summary>
        /// Adds a new node to the graph
        /// </summary>
        /// <param name="id"></param>
        /// <param name="p"></param>
        public void AddNode(int id, DALROVIKPoint p, ProbePart part) {
            if(Nodes.ContainsKey(p)) {
                return;
            }
            Nodes.Add(p, new ProbeNode(id, p, part));
            IdLookup.Add(id, p);

            //connect to all surrounding connectors
            ConnectNode(p);
        }

        /// <summary>
        /// Finds the shortest path between two strucutres
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<DALROVIKPoint> FindPath(DALROVIKPoint start, DALROVIKPoint end) {

            ClearPaths();

            ProbeNode current;
            ProbeNode endNode;
            DALROVIKQueue<ProbeNode> open;

            List<DALROVIKPoint> path;
            try {

                

                //gets the nodes associated with the start and end
                current = Nodes[start];
                endNode = Nodes[end];

                //shortest path priority queue
                open = new DALROVIKQueue<ProbeNode>();
                open.Enqueue(current, 0);
                Dictionary<ProbeNode, int> steps = new Dictionary<ProbeNode, int>();
                steps[current] = 0;

                //dikstras algorithm (with no maximum)
                while(open.Count > 0) {

                    current = open.Dequeue();
                    current.Pathed = true;

                    if(current == endNode) {
                        break;
                    }

                    //gets all empty surrounding nodes
                    foreach(ProbeNode sn in current.Neighbors) {
                        if(sn.CameFrom == null && !sn.Pathed) {
                            steps[sn] = steps[current] + 1;
                            open.Enqueue(sn, steps[sn]);
                            sn.CameFrom = current;
                        }
                    }
                }


                //Builds the path by walking back from the end node
                path = new List<DALROVIKPoint>();
                
                current = endNode;
                while(current != null) {
                    path.Add(current.Position);
                    current = current.CameFrom;
                }
                path.RemoveAt(path.Count - 1);

                return path;
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Walks the graph, removing any parts not connected to root
        /// </summary>
        /// <param name="start"></param>
        public void Walk(DALROVIKPoint start) {
            ClearStatus();
            ProbeNode root;
            if(Nodes.TryGetValue(start, out root)) {
                root.Check();
            }

            List<ProbeNode> removeList = new List<ProbeNode>();
            
            foreach(ProbeNode node in Nodes.Values) {
                if(!node.Connected) {
                    removeList.Add(node);
                }
            }

            foreach(ProbeNode node in removeList) {
                RemoveNode(node);
            }
        }

        /// <summary>
        /// Checks if the graph contains a node by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Contains(int id) {
            return IdLookup.ContainsKey(id);
        }

        /// <summary>
        /// Gets the position of a node on the graph
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DALROVIKPoint Get(int id) {
            return IdLookup[id];
        }

        public void ConnectNode(DALROVIKPoint p) {
            ConnectNode(Nodes[p]);
        }

        /// <summary>
        /// Cheks if the node connects to sections on all sides
        /// </summary>
        /// <param name="connector"></param>
        public void ConnectNode(ProbeNode connector) {
            DALROVIKPoint p = connector.Position;

            ProbeNode node;
            if(Nodes.TryGetValue(new DALROVIKPoint(p.X, p.Y - 1), out node)) {
                connector.AddConnection(node);
                node.AddConnection(connector);
            }
            if(Nodes.TryGetValue(new DALROVIKPoint(p.X, p.Y + 1), out node)) {
                connector.AddConnection(node);
                node.AddConnection(connector);
            }
            if(Nodes.TryGetValue(new DALROVIKPoint(p.X + 1, p.Y), out node)) {
                connector.AddConnection(node);
                node.AddConnection(connector);
            }
            if(Nodes.TryGetValue(new DALROVIKPoint(p.X - 1, p.Y), out node)) {
                connector.AddConnection(node);
                node.AddConnection(connector);
            }
        }

        /// <summary>
        /// Gets the saved path for the probes of ids start and end
        /// </summary>
        /// <param name="id"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public DALROVIKGraphPath GetPath(int id, int target) {
            return null;
        }

        /// <summary>
        /// Displays the shape of the graph for debugging
        /// </summary>
        public void Debug() {
            ClearDebug();
            Nodes[RootNode].Debug(Map);
        }

    }
}
