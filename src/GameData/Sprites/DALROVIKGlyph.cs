/*
 * One entry of the glyph table: a glyph name and its index in the tileset, read from a Glyph node
 * with Name and Id attributes.
 */
using System.Xml;

namespace DALROVIK.GameData.Sprites
{
    public class DALROVIKGlyph
    {
        public string Name { get; private set; }
        public int Id { get; private set; }

        public DALROVIKGlyph(XmlNode node)
        {
            Name = node.Attributes["Name"].Value;
            Id = int.Parse(node.Attributes["Id"].Value);
        }
    }
}
