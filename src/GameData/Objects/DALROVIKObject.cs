/*
 * Base definition of anything drawable on the map: type, name, description, the names and
 * descriptions shown after a scan, sprite mode, and sprite frames keyed by a byte index, plus a
 * separate DeadFrame. IncFrame appends frames at the next index and GetFrame looks them up. Clone
 * copies every field and clones each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALROVIK.Util;
using DALROVIK.GameData.Sprites;

namespace DALROVIK.GameData.Objects
{
    public class DALROVIKObject : DALROVIKDataObject
    {
        /// <summary>
        /// Unlike the other fields this one is private, so derived classes reach it through
        /// ObjectType.
        /// </summary>
        DALROVIKObjectType objectType;
        protected string objectName;
        protected string objectDescription;
        protected DALROVIKSpriteMode objectSpriteMode;
        /// <summary>
        /// Byte keys allow at most 256 distinct frame indices.
        /// </summary>
        protected Dictionary<byte,DALROVIKSpriteFrame> objectSpriteFrames;

        public DALROVIKSpriteMode SpriteMode { get { return objectSpriteMode; } set { objectSpriteMode = value; } }
        public Dictionary<byte, DALROVIKSpriteFrame> Frames { get { return objectSpriteFrames; } }
        public DALROVIKSpriteFrame DeadFrame {get; set;}

        public DALROVIKObjectType ObjectType { get { return objectType; } set { objectType = value; } }
        public string Name { get { return objectName; } set { objectName = value; } }
        public string Description { get { return objectDescription; } set { objectDescription = value; } }

        public string ScannedName { get; set; }
        public string ScannedDescription { get; set; }

        public void IncFrame(DALROVIKSpriteFrame frame)
        {
            // The new key is the current count, so frames added only through here get keys 0, 1, 2
            // and so on. If frames 0 and 2 were added directly, Count is 2 and Add throws for the
            // existing key 2. The 257th frame casts to key 0 and also throws.
            Frames.Add((byte)Frames.Count, frame);
        }

        public DALROVIKObject() : base()
        {
            // Placeholders until loaded data sets real values; frames start empty and the sprite
            // mode starts Static.
            objectName = "<undefined>";
            objectDescription = "<undefined>";
            objectSpriteMode = DALROVIKSpriteMode.Static;
            objectSpriteFrames = new Dictionary<byte,DALROVIKSpriteFrame>();
        }

        public virtual DALROVIKObject Clone()
        {
            DALROVIKObject noob = new DALROVIKObject();
            noob.Id = Id;
            noob.objectType = objectType;
            noob.DeadFrame = DeadFrame?.Clone();
            noob.ScannedName = ScannedName;
            noob.ScannedDescription = ScannedDescription;
            noob.objectName = objectName;
            noob.objectDescription = objectDescription;
            noob.objectSpriteMode = objectSpriteMode;

            foreach (byte key in objectSpriteFrames.Keys)
            {
                noob.objectSpriteFrames[key] = objectSpriteFrames[key].Clone();
            }

            return noob;
        }

        public DALROVIKSpriteFrame GetFrame(byte data)
        {
            // A key with no frame throws KeyNotFoundException.
            return Frames[data];
        }
    }
}
