using DALROVIK.GameData;
using DALROVIK.Util;
using DALROVIK.Mapping.Objects.Building;

namespace DALROVIK.Mapping.MapGeneration.Building
{
	class BuildingDefinition
	{
		public RoomLayoutNode RootNode;

		public BuildingDefinition(RoomType root)
		{
			RootNode = new RoomLayoutNode (null, root);
		}
	}
}
