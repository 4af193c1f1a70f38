/*
 * A building plan held as a room tree, rooted at one parentless room of the given type.
 */
using DALROVIK.GameData;
using DALROVIK.Util;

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
