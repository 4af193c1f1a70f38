/*
 * Extends the base object definition with gameplay properties: light emission and radius,
 * solidity, transparency, rail, always-visible, damage and maximum health. Most of them wrap
 * protected fields so that Clone can copy them directly. Clone builds a new instance and copies
 * the base state and these properties into it.
 */
using DALROVIK.Util;

namespace DALROVIK.GameData.Objects
{
    public class DALROVIKGameObject : DALROVIKObject
    {
        protected bool objectEmitsLight;
        protected int objectLightRadius;
        protected bool objectSolid;
        protected bool objectTransparent;
        protected bool objectTakesDamage;
        protected int objectMaxHealth;
        protected bool objectRail;

        public bool EmitsLight { get { return objectEmitsLight; } set { objectEmitsLight = value; } }
        public int LightRadius { get { return objectLightRadius; } set { objectLightRadius = value; } }
        public bool Solid { get { return objectSolid; } set { objectSolid = value; } }
        public bool Transparent { get { return objectTransparent; } set { objectTransparent = value; } }
        public bool Rail { get { return objectRail; } set { objectRail = value; } }
        public bool AlwaysVisible { get; set; }

        public bool TakesDamage { get { return objectTakesDamage; } set { objectTakesDamage = value; } }
        public int MaxHealth { get { return objectMaxHealth; } set { objectMaxHealth = value; } }

        public DALROVIKGameObject() : base()
        {
            objectEmitsLight = false;
            objectLightRadius = 0;
            objectSolid = false;
            objectTransparent = false;
            objectTakesDamage = false;
            // Maximum health starts at 1, not 0.
            objectMaxHealth = 1;
            objectRail = false;
        }

        /// <summary>
        /// The copy gets fresh clones of every sprite frame and of DeadFrame, so editing frames on
        /// the copy leaves this definition untouched. Strings are immutable, so sharing them is
        /// harmless.
        /// </summary>
        public override DALROVIKObject Clone()
        {
            DALROVIKGameObject noob = new DALROVIKGameObject();
            noob.Id = Id;
            // The base type field is private, so it is copied through the ObjectType property
            // instead of the field.
            noob.ObjectType = ObjectType;
            // DeadFrame may be null; the null-conditional call keeps it null on the copy.
            noob.DeadFrame = DeadFrame?.Clone();
            noob.ScannedName = ScannedName;
            noob.ScannedDescription = ScannedDescription;
            noob.AlwaysVisible = AlwaysVisible;
            noob.objectName = objectName;
            noob.objectDescription = objectDescription;
            noob.objectSpriteMode = objectSpriteMode;

            noob.objectEmitsLight = objectEmitsLight;
            noob.objectLightRadius = objectLightRadius;
            noob.objectSolid = objectSolid;
            noob.objectTransparent = objectTransparent;
            noob.objectTakesDamage = objectTakesDamage;
            noob.objectMaxHealth = objectMaxHealth;
            noob.objectRail = objectRail;

            // Keys are kept as they are, so frame indices stored elsewhere resolve to the same
            // frames on the copy.
            foreach (byte key in objectSpriteFrames.Keys)
            {
                noob.objectSpriteFrames[key] = objectSpriteFrames[key].Clone();
            }

            return noob;
        }

    }
}
