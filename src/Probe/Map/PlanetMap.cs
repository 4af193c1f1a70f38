/*
 * Wraps the base map type, forwarding both dimensions unchanged and adding nothing.
 */
namespace DALROVIK.Probe.Map
{
	public class PlanetMap : Mapping.DALROVIKMap
	{
		public PlanetMap(int w, int h) : base(w, h)
		{

		}
	}
}
