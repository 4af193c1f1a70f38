/*
 * One cell of a text panel: the UI sprite drawn there with its frame data, or the text character
 * printed over it when Character is set.
 */
using DALROVIK.GameData.Objects;
using DALROVIK.Util;

namespace DALROVIK.Console.Panels
{
    public class DALROVIKTileInstance
    {
        public DALROVIKObject TileSprite { get; private set; }
        public byte SpriteData { get; private set; }
        public DALROVIKChar Character { get; set; }

        public DALROVIKTileInstance(DALROVIKObject sprite, byte spriteData)
        {
            TileSprite = sprite;
            SpriteData = spriteData;
        }
    }
}
