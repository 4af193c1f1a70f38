using System.Collections.Generic;

using DALROVIK.GameData;

namespace DALROVIK.Util
{
    /// <summary>
    /// A run of positioned, coloured characters; LerpColor blends every foreground colour toward
    /// one colour by fraction p, leaving background colours alone.
    /// </summary>
    public class DALROVIKString
    {
        public List<DALROVIKChar> Characters;

        public DALROVIKString()
        {
            Characters = new List<DALROVIKChar>();
        }

        public void LerpColor(DALROVIKColor color, float p)
        {
            for(int x = 0; x < Characters.Count; ++x)
            {
                Characters[x].ForeColor = DALROVIKColor.Lerp(Characters[x].ForeColor, color, p);
            }
        }
    }
}
