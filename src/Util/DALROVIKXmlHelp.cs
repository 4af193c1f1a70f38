/*
 * Small helpers for writing XML data files.
 */
using System.Xml;

namespace DALROVIK.Util
{
    public static class DALROVIKXmlHelp
    {
        /// <summary>
        /// Creates the attribute through doc, which must own node, then appends it to the node's
        /// attribute collection.
        /// </summary>
        public static void AppendAttribute(XmlDocument doc, XmlNode node, string name, string value)
        {
            XmlAttribute attribute = doc.CreateAttribute(name);
            attribute.Value = value;
            node.Attributes.Append(attribute);
        }
    }
}
