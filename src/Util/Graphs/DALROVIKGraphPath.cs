/*
 * A path through a graph.
 */
namespace DALROVIK.Util.Graphs
{
    public class DALROVIKGraphPath
    {
    }
}
