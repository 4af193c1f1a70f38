/*
 * The UI sprites that panels and the map draw with, made in code: the panel borders, the static
 * noise of unseen and blacked-out spaces, the blank background, the map cursor, the title logo
 * tiles and the marks that scanning leaves on the map.
 */
using DALROVIK.GameData.Objects;
using DALROVIK.GameData.Sprites;
using DALROVIK.Util;

namespace DALROVIK.GameData
{
    public static partial class LoadedData
    {
        const string UIBackColor = "#FF000000";

        /// <summary>
        /// The border sprites are Connected: each frame is keyed by DALROVIKMath.FromBase3 of the
        /// piece's N, S, E and W digits (0 none, 1 single line, 2 double line), the way
        /// DALROVIKPanelText reads them, and drawn with the box-drawing glyph of the same digits.
        /// Animated sprites step one frame per animation offset.
        /// </summary>
        public static void GenerateUITiles(DALROVIKColor borderColor)
        {
            string border = borderColor.ToHex();
            DALROVIKObject single = UISprite("BORDER_SINGLE", DALROVIKSpriteMode.Connected);
            DALROVIKObject twin = UISprite("BORDER_DOUBLE", DALROVIKSpriteMode.Connected);
            foreach (string piece in new string[] { "0110", "1010", "0101", "1001", "1100", "0011" })
            {
                single.Frames[DALROVIKMath.FromBase3(piece)] = new DALROVIKSpriteFrame("BOX_" + piece, border, UIBackColor);
                string doubled = piece.Replace('1', '2');
                twin.Frames[DALROVIKMath.FromBase3(doubled)] = new DALROVIKSpriteFrame("BOX_" + doubled, border, UIBackColor);
            }

            DALROVIKObject noise = UISprite("STATIC", DALROVIKSpriteMode.Animated);
            DALROVIKObject heavyNoise = UISprite("STATICSTATIC", DALROVIKSpriteMode.Animated);
            foreach (string glyph in new string[] { "SHADE_25", "BLANK", "MIDDLE_DOT", "BLANK" })
            {
                noise.IncFrame(new DALROVIKSpriteFrame(glyph, "#FF162A36", UIBackColor));
            }
            foreach (string glyph in new string[] { "SHADE_50", "SHADE_25", "SHADE_75", "SHADE_25" })
            {
                heavyNoise.IncFrame(new DALROVIKSpriteFrame(glyph, "#FF1D394D", UIBackColor));
            }

            UISprite("BLANK", DALROVIKSpriteMode.Static).IncFrame(new DALROVIKSpriteFrame("BLANK", UIBackColor, UIBackColor));
            UISprite("CURSOR", DALROVIKSpriteMode.Static).IncFrame(new DALROVIKSpriteFrame("X", DALROVIKColor.Yellow.ToHex(), UIBackColor));
            UISprite("UI_BAKE", DALROVIKSpriteMode.Static).IncFrame(new DALROVIKSpriteFrame("BLOCK", border, UIBackColor));
            UISprite("UI_BAKE_HIGHLIGHT", DALROVIKSpriteMode.Static).IncFrame(new DALROVIKSpriteFrame("SHADE_25", border, UIBackColor));

            UISprite("SCAN_MOB", DALROVIKSpriteMode.Static).IncFrame(new DALROVIKSpriteFrame("!", DALROVIKColor.Red.ToHex(), UIBackColor));
            UISprite("SCAN_RAIL", DALROVIKSpriteMode.Static).IncFrame(new DALROVIKSpriteFrame("+", border, UIBackColor));
            UISprite("SCAN_SMALL", DALROVIKSpriteMode.Static).IncFrame(new DALROVIKSpriteFrame("SQUARE", border, UIBackColor));
            UISprite("SCAN_TERRAIN", DALROVIKSpriteMode.Static).IncFrame(new DALROVIKSpriteFrame("SHADE_50", border, UIBackColor));
            UISprite("SCAN_OPEN", DALROVIKSpriteMode.Static).IncFrame(new DALROVIKSpriteFrame(".", border, UIBackColor));
        }

        static DALROVIKObject UISprite(string id, DALROVIKSpriteMode mode)
        {
            DALROVIKObject sprite = new DALROVIKObject();
            sprite.Id = id;
            sprite.Name = id;
            sprite.SpriteMode = mode;
            UI[id] = sprite;
            return sprite;
        }
    }
}
