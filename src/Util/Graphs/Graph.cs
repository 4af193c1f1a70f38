/*
 * An undirected graph over vertices numbered from 0 up to the count given at construction, stored
 * as one linked list of neighbours per vertex. AddEdge records each edge in both endpoints' lists
 * but counts it once. Adjacent exposes a vertex's list, and ToString prints the counts followed by
 * one line per vertex.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DALROVIK.Util.Graphs
{
    /// <summary>
    /// A LinkedList based Graph structure using vertexes and edges
    /// </summary>
    public class Graph
    {
        /// <summary>
        /// Index v holds the neighbours of vertex v in the order they were added. The array length
        /// is fixed at construction, so vertices cannot be added later.
        /// </summary>
        readonly LinkedList<int>[] _adjacent;

        /// <summary>
        /// A new Graph. 
        /// </summary>
        /// <param name="vertices">The number of vertexes in this graph</param>
        public Graph(int vertices)
        {
            NumberOfVertices = vertices;
            NumberOfEdges = 0;

            _adjacent = new LinkedList<int>[vertices];

            for (int v = 0; v < vertices; v++)
            {
                _adjacent[v] = new LinkedList<int>();
            }
        }

        /// <summary>
        /// Number of vertices in this graph.
        /// </summary>
        public int NumberOfVertices
        {
            get;
            private set;
        }

        /// <summary>
        /// Number of edges on this graph.
        /// </summary>
        public int NumberOfEdges
        {
            get;
            private set;
        }

        /// <summary>
        /// Adds an edge between two verticies
        /// </summary>
        /// <param name="vertexSource">Source vertex</param>
        /// <param name="vertexDestination">Destination vertex</param>
        public void AddEdge(int vertexSource, int vertexDestination)
        {
            // Vertex numbers must be in 0..NumberOfVertices - 1, otherwise indexing throws.
            // Duplicates are not checked, so adding 0-1 twice lists 1 twice under 0 and counts two
            // edges. A self-loop v-v puts v twice in v's own list.
            NumberOfEdges += 1;
            _adjacent[vertexSource].AddLast(vertexDestination);
            _adjacent[vertexDestination].AddLast(vertexSource);
        }

        /// <summary>
        /// Gets all verticies adjacent to this vertex.
        /// </summary>
        /// <param name="vertex">The vertex to </param>
        /// <returns>List of all edges with this vertex in them</returns>
        public IEnumerable<int> Adjacent(int vertex)
        {
            // Returns the stored list itself, not a copy. Later AddEdge calls therefore show up
            // through a reference taken earlier, and adding an edge to this vertex while
            // enumerating its list makes the enumeration throw.
            return _adjacent[vertex];
        }

        /// <summary>
        /// A basic string output for the graph, noting the verticies/edges and text lines describing each vertex and its edges
        /// </summary>
        /// <returns>String notation of graph</returns>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // For 3 vertices with one edge 0-1, the output is the header line "3 vertices, 1
            // edges", then "0: 1 ", "1: 0 " and "2: ".
            stringBuilder.AppendFormat("{0} vertices, {1} edges {2}", NumberOfVertices, NumberOfEdges, Environment.NewLine);
            for (int v = 0; v < NumberOfVertices; v++)
            {
                stringBuilder.AppendFormat("{0}: ", v);
                foreach (var w in _adjacent[v])
                {
                    stringBuilder.AppendFormat("{0} ", w);
                }
                stringBuilder.AppendLine();
            }
            return stringBuilder.ToString();
        }
    }
}
