/*
 * One printed character: its tile position, glyph name, colours and the character it came from.
 */
namespace DALROVIK.Util
{
    public class DALROVIKChar
    {
        public int X { get; private set; }
        public int Y { get; private set; }
        public string Glyph { get; private set; }
        public DALROVIKColor ForeColor { get; set; }
        public DALROVIKColor BackColor { get; private set; }
        public string Character { get; private set; }

        public DALROVIKChar(int x, int y, string glyph, DALROVIKColor foreColor, DALROVIKColor backColor, string character)
        {
            X = x;
            Y = y;
            Glyph = glyph;
            ForeColor = foreColor;
            BackColor = backColor;
            Character = character;
        }
    }
}
