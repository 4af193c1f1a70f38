/*
 * Rectangle tagged with an integer zone number, always built with borders included.
 */
namespace DALROVIK.Mapping.MapGeneration.Urban
{
    public class ZoneRect : DALROVIK.Util.DALROVIKRect
    {
        public int Zone;

        public ZoneRect(int x, int y, int w, int h, int z) : base(x, y, w, h, true)
        {
            Zone = z;
        }

    }
}
