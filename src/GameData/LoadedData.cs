/*
 * The game data in use. Load reads the active data file: the glyph table (glyph name to tileset
 * index), the font, the terrain definitions and the urban template list, whose sheet is compiled
 * at once. The UI, structure, mob and item tables start empty for the game to fill. Every table
 * is made afresh on each Load.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using DALROVIK.GameData.Objects;
using DALROVIK.GameData.Sprites;

namespace DALROVIK.GameData
{
    public static partial class LoadedData
    {
        public static Dictionary<string, DALROVIKGlyph> Glyphs { get; private set; }
        public static DALROVIKFont Font { get; private set; }
        public static Dictionary<string, DALROVIKObject> UI { get; private set; }
        public static Dictionary<string, DALROVIKTerrainDefinition> Terrain { get; private set; }
        public static Dictionary<string, DALROVIKStructureDefinition> Structures { get; private set; }
        public static Dictionary<string, DALROVIKMobDefinition> Mobs { get; private set; }
        public static Dictionary<string, DALROVIKItemDefinition> Items { get; private set; }
        public static DALROVIKTemplateFile TemplateFile { get; private set; }

        /// <summary>
        /// Terrain id for each pixel colour (ARGB) of the template sheet.
        /// </summary>
        public static Dictionary<int, string> TemplateColors { get; private set; }

        public static void Load(string file)
        {
            Glyphs = new Dictionary<string, DALROVIKGlyph>();
            UI = new Dictionary<string, DALROVIKObject>();
            Terrain = new Dictionary<string, DALROVIKTerrainDefinition>();
            Structures = new Dictionary<string, DALROVIKStructureDefinition>();
            Mobs = new Dictionary<string, DALROVIKMobDefinition>();
            Items = new Dictionary<string, DALROVIKItemDefinition>();
            TemplateColors = new Dictionary<int, string>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file);
            XmlNode root = doc.DocumentElement;

            foreach (XmlNode node in root.SelectNodes("Glyphs/Glyph"))
            {
                DALROVIKGlyph glyph = new DALROVIKGlyph(node);
                Glyphs.Add(glyph.Name, glyph);
            }

            Font = new DALROVIKFont(root.SelectSingleNode("Font"));

            foreach (XmlNode node in root.SelectNodes("Terrain/Object"))
            {
                DALROVIKTerrainDefinition terrain = new DALROVIKTerrainDefinition();
                terrain.Id = node.Attributes["Id"].Value;
                terrain.Name = node.Attributes["Name"].Value;
                terrain.Description = node.Attributes["Description"].Value;
                terrain.Solid = bool.Parse(node.Attributes["Solid"].Value);
                terrain.Transparent = bool.Parse(node.Attributes["Transparent"].Value);
                DALROVIKSprite sprite = new DALROVIKSprite(node.SelectSingleNode("Sprite"));
                terrain.SpriteMode = sprite.SpriteMode;
                foreach (KeyValuePair<byte, DALROVIKSpriteFrame> frame in sprite.Frames)
                {
                    terrain.Frames.Add(frame.Key, frame.Value);
                }
                Terrain.Add(terrain.Id, terrain);
            }

            // The template sheet lies in the same folder as the data file.
            XmlNode templates = root.SelectSingleNode("Templates");
            string folder = file.Substring(0, file.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            TemplateFile = new DALROVIKTemplateFile(folder + templates.Attributes["File"].Value,
                int.Parse(templates.Attributes["Width"].Value), int.Parse(templates.Attributes["Height"].Value));
            foreach (XmlNode node in templates.SelectNodes("Color"))
            {
                TemplateColors.Add(ColorTranslator.FromHtml(node.Attributes["Value"].Value).ToArgb(), node.Attributes["Terrain"].Value);
            }
            AddTemplates(TemplateFile.Roads, templates.SelectNodes("Road"));
            AddTemplates(TemplateFile.Houses, templates.SelectNodes("House"));
            AddTemplates(TemplateFile.Commercial, templates.SelectNodes("Commercial"));
            TemplateFile.CompileTemplates();
        }

        /// <summary>
        /// X and Y give the template's cell on the sheet, counted in templates.
        /// </summary>
        static void AddTemplates(Dictionary<string, DALROVIKTemplate> templates, XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                templates.Add(node.Attributes["Id"].Value,
                    new DALROVIKTemplate(int.Parse(node.Attributes["X"].Value), int.Parse(node.Attributes["Y"].Value)));
            }
        }

        /// <summary>
        /// The definition's frame at frameIndex, or null when it has none there.
        /// </summary>
        public static DALROVIKSpriteFrame GetFrame(DALROVIKGameObject def, byte frameIndex)
        {
            DALROVIKSpriteFrame frame;
            def.Frames.TryGetValue(frameIndex, out frame);
            return frame;
        }
    }
}
