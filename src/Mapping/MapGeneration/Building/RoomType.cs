/*
 * The kinds of room a house layout is made of; RoomData holds a definition for each.
 */
namespace DALROVIK.Mapping.MapGeneration.Building
{
    enum RoomType
    {
        LivingRoom,
        Kitchen,
        DiningRoom,
        Bedroom,
        Bathroom,
        Hallway
    }
}
