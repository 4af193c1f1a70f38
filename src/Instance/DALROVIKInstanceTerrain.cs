/*
 * A placed terrain tile: the ground layer of a map space.
 */
using DALROVIK.GameData.Objects;
using DALROVIK.Mapping;

namespace DALROVIK.Instance
{
	public class DALROVIKInstanceTerrain : DALROVIKInstance
	{
		public DALROVIKInstanceTerrain(DALROVIKMap theMap, DALROVIKGameObject objectDefinition, int x, int y) : base(theMap, objectDefinition, x, y)
		{
		}

		public DALROVIKInstanceTerrain(DALROVIKInstanceTerrain copy) : base(copy)
		{
		}
	}
}
