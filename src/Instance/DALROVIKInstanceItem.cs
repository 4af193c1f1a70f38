/*
 * An item instance whose Usable and Buildable flags come from its definition, which these getters
 * cast to DALROVIKItemDefinition; any other definition type makes them throw InvalidCastException.
 */
namespace DALROVIK.Instance
{
	public class DALROVIKInstanceItem : DALROVIKInstance
	{
		public bool Usable
		{
			get
			{
				var def = (DALROVIK.GameData.Objects.DALROVIKItemDefinition)Definition;
				return def.Usable;
			}
		}

		public bool Buildable
		{
			get
			{
				var def = (DALROVIK.GameData.Objects.DALROVIKItemDefinition)Definition;
				return def.Buildable;
			}
		}

		public DALROVIKInstanceItem(DALROVIK.Mapping.DALROVIKMap theMap, DALROVIK.GameData.Objects.DALROVIKGameObject objectDefinition, int x, int y)
			: base(theMap, objectDefinition, x, y)
		{

		}

		public DALROVIKInstanceItem(DALROVIKInstanceItem copy) : base(copy)
		{
			
		}
	}
}
