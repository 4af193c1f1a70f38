/*
 * What a layout cell is used for. LayoutGenerator hands out the values in order by number and
 * stores the number as the tiles' data byte, the same order as the room data bytes of RoomData.
 */
namespace DALROVIK.Mapping.MapGeneration.Layout
{
    enum LayoutType
    {
        LivingRoom,
        Kitchen,
        DiningRoom,
        Bedroom,
        Bathroom,
        Hallway
    }
}
