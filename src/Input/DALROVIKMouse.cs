/*
 * Follows the mouse over the window. X and Y are pixels on the console screen: the window
 * position less the calibrated offset, divided by the scale (DALROVIKInput turns pixels into tiles,
 * so the tile size given to Calibrate is not needed here).
 */
using OpenTK;

namespace DALROVIK.Input
{
    public class DALROVIKMouse
    {
        int windowX;
        int windowY;
        int offsetX;
        int offsetY;
        float scale = 1;

        public int X { get { return (int)((windowX - offsetX) / scale); } }

        public int Y { get { return (int)((windowY - offsetY) / scale); } }

        public DALROVIKMouse(GameWindow window)
        {
            window.MouseMove += (sender, e) => { windowX = e.X; windowY = e.Y; };
        }

        public void Calibrate(int tileWidth, int tileHeight, int offsetX, int offsetY, float scale)
        {
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            this.scale = scale;
        }
    }
}
