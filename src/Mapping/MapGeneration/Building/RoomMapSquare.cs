/*
 * One square of a BuildingMap. Squares on the edge of the map start Empty, open ground known to be
 * outside; all others start Unchecked until CheckOutSideTiles sorts them.
 */
namespace DALROVIK.Mapping.MapGeneration.Building
{
    class RoomMapSquare
    {
        public int RoomId { get; set; }
        public SquareType SquareType { get; set; }
        public RoomType RoomType { get; set; }

        /// <summary>
        /// Wall connection data written by BuildingMap.CalcWallData.
        /// </summary>
        public byte wallData;

        public RoomMapSquare(BuildingMap map, int x, int y)
        {
            if (x == 0 || y == 0 || x == map.Width - 1 || y == map.Height - 1)
            {
                SquareType = SquareType.Empty;
            }
            else
            {
                SquareType = SquareType.Unchecked;
            }
        }
    }
}
