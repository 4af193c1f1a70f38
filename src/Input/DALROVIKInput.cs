using OpenTK.Input;

namespace DALROVIK.Input
{
    public class DALROVIKInput
    {
        DALROVIKKeyboard keyboard;
        DALROVIKMouse mouse;
        public DALROVIKKeyPress LastKeyPress;
        public int MouseX;
        public int MouseY;
        public int MouseMapX;
        public int MouseMapY;

        /// <summary>
        /// DALROVIK input manager
        /// </summary>
        /// <param name="window">Attached window handle</param>
        public DALROVIKInput(OpenTK.GameWindow window)
        {
            keyboard = new DALROVIKKeyboard(window);
            mouse = new DALROVIKMouse(window);
            mouse.Calibrate(DALROVIKEngine.Settings.TileWidth, DALROVIKEngine.Settings.TileHeight, 0, 0, 1);
        }

        /// <summary>
        /// Update the mouse cordinates for map space
        /// </summary>
        /// <param name="xAnchor">Current map anchor X</param>
        /// <param name="yAnchor">Current map anchor Y</param>
        public void UpdateMapAnchors(int xAnchor,int yAnchor)
        {
            MouseMapX = (MouseX / DALROVIKEngine.Settings.TileWidth) + xAnchor;
            MouseMapY = (MouseY / DALROVIKEngine.Settings.TileHeight) + yAnchor;
        }

        /// <summary>
        /// Handle user input
        /// </summary>
        public void Update()
        {
            LastKeyPress = keyboard.GetKeyPress();
            MouseX = mouse.X;
            MouseY = mouse.Y;
        }
    }
}
