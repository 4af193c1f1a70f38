/*
 * Holds the live game objects in one list per kind, and routes add and remove calls to a list by
 * each instance's Definition.ObjectType. It answers collision and damage queries by scanning mobs
 * and then structures. Each Update steps every mob and rebuilds MobTracker from the mobs' new
 * positions. The player is kept apart from the lists and is the only thing drawn here.
 */
using DALROVIK.Console;
using DALROVIK.GameData;
using DALROVIK.GameData.Objects;
using DALROVIK.Mapping;
using DALROVIK.Util;
using System.Collections.Generic;

namespace DALROVIK.Instance
{
    public class DALROVIKInstanceManager
    {
        public List<DALROVIKInstanceMob> Mobs;
        public List<DALROVIKInstanceItem> Items;
        public List<DALROVIKInstanceStructure> Structures;
        public List<DALROVIKInstanceZone> Zones;
        /// <summary>
        /// Rebuilt from scratch by every Update, so it reflects mob positions only as of the last
        /// Update call.
        /// </summary>
        public Dictionary<DALROVIKPoint, DALROVIKInstanceMob> MobTracker;
        public DALROVIKPlayer Player; // player isn't manage like everything else, we have a direct reference to it

        public DALROVIKInstanceManager()
        {
            Mobs = new List<DALROVIKInstanceMob>();
            Items = new List<DALROVIKInstanceItem>();
            Structures = new List<DALROVIKInstanceStructure>();
            Zones = new List<DALROVIKInstanceZone>();
            Player = null;
            MobTracker = new Dictionary<DALROVIKPoint, DALROVIKInstanceMob>();
        }

        /// <summary>
        /// Player and MobTracker are kept.
        /// </summary>
        public void Clear()
        {
            Mobs.Clear();
            Items.Clear();
            Structures.Clear();
            Zones.Clear();
        }

        public void AddPlayer(DALROVIKPlayer p)
        {
            Player = p;
        }

        /// <summary>
        /// The cast must match the runtime class, or it throws InvalidCastException. Instances
        /// whose ObjectType is none of these four are silently ignored.
        /// </summary>
        public void AddEntity(DALROVIKInstance e)
        {
            if (e.Definition.ObjectType == DALROVIKObjectType.Mob)
            {
                Mobs.Add((DALROVIKInstanceMob)e);
            }
            else if (e.Definition.ObjectType == DALROVIKObjectType.Item)
            {
                Items.Add((DALROVIKInstanceItem)e);
            }
            else if (e.Definition.ObjectType == DALROVIKObjectType.Structure)
            {
                Structures.Add((DALROVIKInstanceStructure)e);
            }
            else if (e.Definition.ObjectType == DALROVIKObjectType.Zone)
            {
                Zones.Add((DALROVIKInstanceZone)e);
            }
        }

        public void Remove(DALROVIKInstance e)
        {
            if (e.Definition.ObjectType == DALROVIKObjectType.Mob)
            {
                Mobs.Remove((DALROVIKInstanceMob)e);
            }
            else if (e.Definition.ObjectType == DALROVIKObjectType.Item)
            {
                Items.Remove((DALROVIKInstanceItem)e);
            }
            else if (e.Definition.ObjectType == DALROVIKObjectType.Structure)
            {
                Structures.Remove((DALROVIKInstanceStructure)e);
            }
            else if (e.Definition.ObjectType == DALROVIKObjectType.Zone)
            {
                Zones.Remove((DALROVIKInstanceZone)e);
            }
        }

        /// <summary>
        /// Only the first instance found by Collides is damaged; the result tells whether anything
        /// was there.
        /// </summary>
        public bool TakeDamage(DALROVIKPoint p, int amount)
        {
            DALROVIKInstance inst = Collides(p.X, p.Y);
            if (inst != null)
            {
                inst.TakeDamage(amount);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mobs are checked before structures and the first hit wins. Items and zones are never
        /// checked.
        /// </summary>
        public DALROVIKInstance Collides(int x, int y)
        {
            foreach (DALROVIKInstanceMob m in Mobs)
            {
                if (m.Collides(x, y))
                {
                    return m;
                }
            }
            foreach (DALROVIKInstanceStructure s in Structures)
            {
                if (s.Collides(x, y))
                {
                    return s;
                }
            }
            return null;
        }

        public void Update(float time)
        {
            MobTracker.Clear();
            foreach (DALROVIKInstanceMob m in Mobs)
            {
                m.Update(time);
                // Dictionary.Add throws if two mobs' points compare equal, so two mobs may not
                // share a position after updating.
                MobTracker.Add(new DALROVIKPoint(m.X, m.Y), m);
            }
        }

        /// <summary>
        /// Only the player is drawn here, at the given offsets.
        /// </summary>
        public void Draw(DALROVIKConsole console, DALROVIKRect bounds, int xOffset, int yOffset, byte animationOffset)
        {
            if (Player != null)
            {
                Player.Draw(console, xOffset, yOffset, animationOffset);
            }
        }
    }
}
