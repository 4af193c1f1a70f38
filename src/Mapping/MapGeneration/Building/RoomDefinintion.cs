/*
 * One room type's name, the range each side of the room is drawn from, and the data byte its tiles
 * are drawn with.
 */
namespace DALROVIK.Mapping.MapGeneration.Building
{
    class RoomDefinintion
    {
        public string Name { get; private set; }
        public int MinSize { get; private set; }
        public int MaxSize { get; private set; }
        public byte RoomData { get; private set; }

        public RoomDefinintion(string name, int minSize, int maxSize, byte roomData)
        {
            Name = name;
            MinSize = minSize;
            MaxSize = maxSize;
            RoomData = roomData;
        }
    }
}
