/*
 * Base for data definitions identified by a string Id. The Id is read from the node's "Id"
 * attribute and written back the same way by Save, which is virtual so derived types can add
 * attributes.
 */
using System;
using System.Xml;
using DALROVIK.Util;

namespace DALROVIK.GameData
{
    public abstract class DALROVIKDataObject 
    {
        public string Id { get; set; }

        public DALROVIKDataObject()
        {
            // Placeholder Id for objects built without XML.
            Id = "<undefined>";
        }

        public DALROVIKDataObject(XmlNode node)
        {
            // A missing Id attribute, or a null node, fails here and is rethrown as "XML Parse
            // Error" with the original exception inside.
            try
            {
              Id = node.Attributes["Id"].Value;
            }
            catch(Exception e)
            {
                throw new Exception("XML Parse Error", e);
            }
        }

        public virtual void Save(XmlDocument doc, XmlNode node)
        {
            DALROVIKXmlHelp.AppendAttribute(doc, node, "Id", Id);
        }
    }
}
