/*
 * A zone instance that adds nothing to the base instance beyond its own type.
 */
namespace DALROVIK.Instance
{
	public class DALROVIKInstanceZone : DALROVIKInstance
	{
		public DALROVIKInstanceZone(DALROVIK.Mapping.DALROVIKMap theMap, DALROVIK.GameData.Objects.DALROVIKGameObject objectDefinition, int x, int y)
			: base(theMap, objectDefinition, x, y)
		{

		}

		public DALROVIKInstanceZone(DALROVIKInstanceZone copy) : base(copy)
		{
			
		}
	}
}
