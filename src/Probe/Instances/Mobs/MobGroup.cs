/*
 * Aliens that act together. The group takes a turn every `speed` turns of the turn tracker and
 * has each living member behave; dead members drop out of the group and lie where they fell.
 * Once stopped by RemoveMembers it takes no more turns. The helpers move members along their
 * paths, path them beside a target or out to the map's edge, and take those that left off the map;
 * LeaveWhen sends the whole group away for good.
 */
using System;
using System.Collections.Generic;
using DALROVIK.Instance;
using DALROVIK.Mapping;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances.Mobs
{
    class MobGroup : IKRLTurnTaker
    {
        private int speed;
        private bool stopped;

        public MobManager Manager { get; private set; }
        public DALROVIKMap Map { get; private set; }
        public List<ProbeInstanceMob> Members { get; private set; }

        // Set once the group has been sent to the map's edge.
        protected bool Leaving { get; private set; }

        // Offsets around a target: the eight tiles beside it.
        protected List<DALROVIKPoint> points;

        public MobGroup(MobManager manager, DALROVIKMap map, int speed)
        {
            Manager = manager;
            Map = map;
            this.speed = speed;
            Members = new List<ProbeInstanceMob>();

            points = new List<DALROVIKPoint>();
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    if (x != 0 || y != 0)
                        points.Add(new DALROVIKPoint(x, y));
                }
            }

            DALROVIKEngine.TurnTracker.ScheduleUpdate(speed, this);
        }

        public virtual void Behave(ProbeInstanceMob mob)
        {
        }

        public virtual void TakeTurn(DALROVIKTemporal temporal)
        {
            if (stopped)
                return;

            foreach (ProbeInstanceMob mob in Members)
            {
                if (!mob.Dead)
                    Behave(mob);
            }
            Members.RemoveAll(mob => mob.Dead);

            temporal.ScheduleUpdate(speed, this);
        }

        public void RemoveMembers()
        {
            foreach (ProbeInstanceMob mob in Members)
                Map.RemoveMob(mob);
            Members.Clear();
            stopped = true;
        }

        // A live conduit under or beside (x, y), or null.
        public ProbeInstanceStructure CanIChewOnAConduit(int x, int y)
        {
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dy = -1; dy <= 1; dy++)
                {
                    if ((dx != 0 && dy != 0) || !Map.InBounds(x + dx, y + dy))
                        continue;

                    ProbeInstanceStructure structure = Map.MapTiles[x + dx, y + dy].Structure as ProbeInstanceStructure;
                    if (structure != null && !structure.Dead && structure.Definition.Id == "PROBE_CONDUIT")
                        return structure;
                }
            }
            return null;
        }

        protected static bool Beside(DALROVIKInstance a, DALROVIKInstance b)
        {
            return Math.Abs(a.X - b.X) <= 1 && Math.Abs(a.Y - b.Y) <= 1;
        }

        // Moves the mob one step along its path; true if it moved. When something stands in the way
        // it looks for a way around to the same end, and waits if there is none.
        protected bool Step(ProbeInstanceMob mob)
        {
            if (mob.Path.Count == 0)
                return false;

            if (Map.Collision(mob.Path[0].X, mob.Path[0].Y))
            {
                List<DALROVIKPoint> around = new List<DALROVIKPoint>();
                Map.FindPath(new DALROVIKPoint(mob.X, mob.Y), mob.Path[mob.Path.Count - 1], around);
                if (around.Count > 0)
                {
                    mob.Path.Clear();
                    mob.Path.AddRange(around);
                }
                return false;
            }

            mob.X = mob.Path[0].X;
            mob.Y = mob.Path[0].Y;
            mob.Path.RemoveAt(0);
            return true;
        }

        // Paths the mob to a free tile beside the target.
        protected void PathBeside(ProbeInstanceMob mob, DALROVIKInstance target)
        {
            mob.Path.Clear();
            DALROVIKRand.Rand.Shuffle(points);
            foreach (DALROVIKPoint offset in points)
            {
                DALROVIKPoint end = new DALROVIKPoint(target.X + offset.X, target.Y + offset.Y);
                if (!Map.Collision(end.X, end.Y))
                {
                    Map.FindPath(new DALROVIKPoint(mob.X, mob.Y), end, mob.Path);
                    if (mob.Path.Count > 0)
                        return;
                }
            }
        }

        // Paths the mob to a free tile on the edge of the map, to leave by.
        protected void PathToEdge(ProbeInstanceMob mob)
        {
            mob.Path.Clear();
            for (int tries = 0; tries < 20 && mob.Path.Count == 0; tries++)
            {
                DALROVIKPoint end;
                switch (DALROVIKRand.Rand.Between(0, 3))
                {
                    case 0:
                        end = new DALROVIKPoint(DALROVIKRand.Rand.Between(0, Map.Width - 1), 0);
                        break;
                    case 1:
                        end = new DALROVIKPoint(DALROVIKRand.Rand.Between(0, Map.Width - 1), Map.Height - 1);
                        break;
                    case 2:
                        end = new DALROVIKPoint(0, DALROVIKRand.Rand.Between(0, Map.Height - 1));
                        break;
                    default:
                        end = new DALROVIKPoint(Map.Width - 1, DALROVIKRand.Rand.Between(0, Map.Height - 1));
                        break;
                }
                if (!Map.Collision(end.X, end.Y))
                    Map.FindPath(new DALROVIKPoint(mob.X, mob.Y), end, mob.Path);
            }
        }

        // Until the group leaves: sends every member to the map's edge once go holds or a member has
        // been hurt. From then on: takes the members that got there off the map.
        protected void LeaveWhen(bool go)
        {
            if (Leaving)
            {
                LeaveMap(mob => mob.Path.Count == 0);
            }
            else if (go || Members.Exists(mob => mob.Dead || mob.Tag == -1))
            {
                Leaving = true;
                foreach (ProbeInstanceMob mob in Members)
                    PathToEdge(mob);
            }
        }

        // Takes the living members that have gone off the map out of the group.
        protected void LeaveMap(Predicate<ProbeInstanceMob> gone)
        {
            foreach (ProbeInstanceMob mob in Members.FindAll(m => !m.Dead && gone(m)))
            {
                Map.RemoveMob(mob);
                Members.Remove(mob);
            }
        }
    }
}
