/*
 * One frame of a sprite: a glyph name with its foreground and background colours, read from and
 * written to XML attributes Glyph, Color and BackColor.
 */
using System.Xml;
using DALROVIK.Util;

namespace DALROVIK.GameData.Sprites
{
    public class DALROVIKSpriteFrame
    {
        public string Glyph { get; set; }
        public DALROVIKColor Color { get; set; }
        public DALROVIKColor BackColor { get; set; }

        public DALROVIKSpriteFrame(string glyph, string color, string backColor)
        {
            Glyph = glyph;
            Color = new DALROVIKColor(color);
            BackColor = new DALROVIKColor(backColor);
        }

        public DALROVIKSpriteFrame(XmlNode node)
            : this(node.Attributes["Glyph"].Value, node.Attributes["Color"].Value, node.Attributes["BackColor"].Value)
        {
        }

        public void Save(XmlDocument doc, XmlNode node)
        {
            DALROVIKXmlHelp.AppendAttribute(doc, node, "Glyph", Glyph);
            DALROVIKXmlHelp.AppendAttribute(doc, node, "Color", Color.ToHex());
            DALROVIKXmlHelp.AppendAttribute(doc, node, "BackColor", BackColor.ToHex());
        }

        public DALROVIKSpriteFrame Clone()
        {
            return new DALROVIKSpriteFrame(Glyph, Color.ToHex(), BackColor.ToHex());
        }
    }
}
