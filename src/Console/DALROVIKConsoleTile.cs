/*
 * One cell of the console: the glyph name to draw with its foreground and background colours.
 */
using DALROVIK.Util;

namespace DALROVIK.Console
{
    public class DALROVIKConsoleTile
    {
        public string Glyph { get; set; }
        public DALROVIKColor BackgroundColor { get; set; }
        public DALROVIKColor ForegroundColor { get; set; }
    }
}
