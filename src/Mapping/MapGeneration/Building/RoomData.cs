/*
 * Holds a fixed catalogue for building generation: six room definitions keyed by room type, each
 * with a name and three numbers, and one house layout. That layout is rooted at a living room,
 * with a kitchen, two bedrooms and a bathroom as its direct children.
 */
using System.Collections.Generic;
namespace DALROVIK.Mapping.MapGeneration.Building
{
	class RoomData
	{
		public Dictionary<RoomType, RoomDefinintion> RoomDefinitions;
		public List<BuildingDefinition> HouseLayouts; 
		public RoomData()
		{
			RoomDefinitions = new Dictionary<RoomType, RoomDefinintion> ();
			HouseLayouts = new List<BuildingDefinition> ();
			// Each room type is added once; Dictionary.Add throws on a repeated key.
			RoomDefinitions.Add (RoomType.LivingRoom, new RoomDefinintion ("Living", 8, 10, 0));
			RoomDefinitions.Add (RoomType.Kitchen,new RoomDefinintion("Kitchen",5,7,1));
			RoomDefinitions.Add (RoomType.DiningRoom,new RoomDefinintion("DiningRoom",5,7,2));
			RoomDefinitions.Add (RoomType.Bedroom,new RoomDefinintion("Bedroom",5,7,3));
			RoomDefinitions.Add (RoomType.Bathroom,new RoomDefinintion("Bathroom",3,5,4));
			RoomDefinitions.Add (RoomType.Hallway,new RoomDefinintion("Hallway",3,5,5));
			BuildingDefinition FourBedroom = new BuildingDefinition(RoomType.LivingRoom);
			// Every child takes the root as its parent, so the layout is one level deep.
			FourBedroom.RootNode.RoomChildren.Add (new RoomLayoutNode (FourBedroom.RootNode,RoomType.Kitchen));
			FourBedroom.RootNode.RoomChildren.Add (new RoomLayoutNode (FourBedroom.RootNode,RoomType.Bedroom));
			FourBedroom.RootNode.RoomChildren.Add (new RoomLayoutNode (FourBedroom.RootNode,RoomType.Bedroom));
			FourBedroom.RootNode.RoomChildren.Add (new RoomLayoutNode (FourBedroom.RootNode,RoomType.Bathroom));
HouseLayouts.Add(FourBedroom);
		}
	}
}
