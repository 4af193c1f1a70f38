/*
 * A sprite is a mode plus frames keyed by byte id, built from or written to XML. Save writes the
 * SpriteMode attribute and one Frame child per entry with an Id attribute, and the XML constructor
 * reads that same shape back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DALROVIK.Util;

namespace DALROVIK.GameData.Sprites
{
    public class DALROVIKSprite
	{
		#region Properties
		public DALROVIKSpriteMode SpriteMode { get; set; }
		public Dictionary<byte, DALROVIKSpriteFrame> Frames { get; private set; }
		#endregion

		#region Constructors and Load/Save
		public DALROVIKSprite()
		{
			SpriteMode = DALROVIKSpriteMode.Static;
			Frames = new Dictionary<byte,DALROVIKSpriteFrame>();
		}

		public DALROVIKSprite(XmlNode node)
		{
			try
			{
				// Parses the enum name that Save writes with ToString.
				SpriteMode = (DALROVIKSpriteMode)Enum.Parse(typeof(DALROVIKSpriteMode), node.Attributes["SpriteMode"].Value);

				XmlNodeList nodes = node.SelectNodes("Frame");
				Frames = new Dictionary<byte, DALROVIKSpriteFrame>();

				for (int i = 0; i < nodes.Count; i++)
				{
					// A repeated Id makes Dictionary.Add throw, which is wrapped below like any
					// other failure.
					byte frame = byte.Parse(nodes[i].Attributes["Id"].Value);
					Frames.Add(frame, new DALROVIKSpriteFrame(nodes[i]));
				}
			}
			catch (Exception e)
			{
				// A missing attribute, bad value or duplicate id all surface as this one
				// exception, with the cause kept as the inner exception.
				throw new Exception("XML Parse Error", e);
			}			
		}

		public void Save(System.Xml.XmlDocument doc, XmlNode node)
		{
			DALROVIKXmlHelp.AppendAttribute(doc, node, "SpriteMode", SpriteMode.ToString());
			foreach (var frame in Frames)
			{
				XmlNode child = doc.CreateElement("Frame");
				DALROVIKXmlHelp.AppendAttribute(doc, child, "Id", frame.Key.ToString());
				frame.Value.Save(doc, child);

				node.AppendChild(child);
			}
		}
		#endregion
	}
}
