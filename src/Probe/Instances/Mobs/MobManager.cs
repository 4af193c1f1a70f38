/*
 * Spawns and tracks the mob groups on one map, acting as a turn taker that requeues itself every
 * turn. Each turn it first tops up the shared vermin group. It then picks a new group type by
 * Threat, which other code adds to through UpdateThreat, and finally drops groups that have no
 * members. Group keys are a type prefix plus one shared counter, so every added name is unique.
 * The edge spawners pick free cells on one map edge and build mobs from LoadedData.Mobs using the
 * planet definition's mob keys. Herds also need two edge points that Map.FindPath can connect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALROVIK.Instance;
using DALROVIK.Util;
using DALROVIK.Mapping;
using DALROVIK.Probe.Map;
using DALROVIK.GameData;

namespace DALROVIK.Probe.Instances.Mobs
{
    class MobManager : IKRLTurnTaker
    {
        /// <summary>
        /// Running total changed only through UpdateThreat. TakeTurn compares it against 50 and 300
        /// to choose which kind of group to spawn.
        /// </summary>
        public int Threat { get; private set; }

        //the map this manager is getting mobs for
        private DALROVIKMap Map;
        /// <summary>
        /// Planet definition. It supplies the mob type keys and the Rand used for vermin placement,
        /// the tier draw and edge-point selection.
        /// </summary>
        private PlanetDefinition def;
        private List<ProbeInstanceMob> mobList;
        /// <summary>
        /// Handed to the child, civilian, science and soldier groups when they are created.
        /// </summary>
        private ProbeEntity probe;
        //mob groups 
        private Dictionary<string, MobGroup> groups;
        /// <summary>
        /// Shared suffix for group names across all types, e.g. CHILD0, then HERD1, then CIV2. This
        /// keeps Dictionary.Add from throwing on a repeated key.
        /// </summary>
        private int herdCounter = 0;

        public MobManager(DALROVIKMap m, PlanetDefinition planetDefinition, ProbeEntity p)
        {
            Map = m;
            def = planetDefinition;
            mobList = new List<ProbeInstanceMob>();
            groups = new Dictionary<string, MobGroup>();
            probe = p;

            // The one vermin group lives under the fixed key VERMIN. TakeTurn and AddVermin index
            // it directly, and the indexer throws KeyNotFoundException if that key is absent.
            groups.Add("VERMIN", new MobGroupPokeAround(this, Map, 1000));
        }

        public void TakeTurn(DALROVIKTemporal temporal)
        {
            DALROVIKPoint point;
            // Below 10 members, a batch whose size is drawn by Between(5, 20) is added at random
            // cells. Each cell is redrawn until Map.Collision reports it free, with no limit on
            // attempts.
            if (groups["VERMIN"].Members.Count < 10)
            {
                int toSpawn = def.Rand.Between(5, 20);
                for (int i = 0; i < toSpawn; i++)
                {
                    point = new DALROVIKPoint(def.Rand.Between(0, Map.Width), def.Rand.Between(0, Map.Height));
                    while (Map.Collision(point.X, point.Y, false))
                    {
                        point = new DALROVIKPoint(def.Rand.Between(0, Map.Width), def.Rand.Between(0, Map.Height));
                    }
                    AddVermin(point.X, point.Y);
                }
            }

            // Threat tiers: under 50, a draw picks children, a herd or civilians, and a draw of 2
            // adds nothing. From 50 to 299, every turn adds scientists. At 300 and above, every
            // turn adds soldiers. For example, Threat 120 always adds a science group.
            if (Threat < 50)
            {
                int chosen = def.Rand.Between(0, 3);
                if (chosen == 0)
                {
                    AddChildren();
                    if (DALROVIKEngine.DebugMode)
                        System.Console.WriteLine(Threat + "] Spawned Children");
                }
                else if (chosen == 1)
                {
                    AddHerd();
                    if (DALROVIKEngine.DebugMode)
                        System.Console.WriteLine(Threat + "]Spawned Herd");
                }
                else if (chosen == 3)
                {
                    AddCivilians();
                    if (DALROVIKEngine.DebugMode)
                        System.Console.WriteLine(Threat + "]Spawned Civilians");
                }
            }
            else if (Threat < 300)
            {
                AddScientists();
                if (DALROVIKEngine.DebugMode)
                    System.Console.WriteLine(Threat + "]Spawned Science");
            }
            else
            {
                AddSoldiers();
                if (DALROVIKEngine.DebugMode)
                    System.Console.WriteLine(Threat + "] Spawned Soldiers");
            }
            

            Schedule();

            //cleanup
            List<string> toRemove = new List<string>();
            // Keys of empty groups are gathered first and removed afterwards, because removing
            // from a Dictionary while enumerating it throws InvalidOperationException.
            // RemoveMembers runs on each empty group before its key goes.
            foreach (KeyValuePair<string, MobGroup> pair in groups)
            {
                if (pair.Value.Members.Count == 0)
                {
                    pair.Value.RemoveMembers();
                    toRemove.Add(pair.Key);
                }
            }
            foreach (string name in toRemove)
            {
                groups.Remove(name);
            }
        }

        public void Schedule()
        {
            // Queues this manager with the shared turn tracker, passing 500 and itself. TakeTurn
            // calls this on every turn, so the manager keeps requeuing itself.
            DALROVIKEngine.TurnTracker.ScheduleUpdate(500, this);
        }

        public void AddVermin(int x, int y)
        {
            // The mob type comes from the planet's Vermin key into LoadedData.Mobs, and the mob is
            // handed the VERMIN group.
            ProbeInstanceMob mob = new ProbeInstanceMob(Map, LoadedData.Mobs[def.Vermin], x, y, groups["VERMIN"]);
            Map.PlaceMob(x, y, mob);
        }

        public void UpdateThreat(int amount)
        {
            // The amount is added as given, so a negative value lowers Threat and can drop
            // TakeTurn back to a lower tier.
            Threat += amount;
        }

        #region herd spawners
        public void AddChildren()
        {
            // The key is built and the counter advanced before the group is added, so the next
            // spawner of any type gets a fresh suffix.
            string name = "CHILD" + herdCounter;
            herdCounter++;
            //chase after player
            groups.Add(name, new MobGroupMischief(this, Map, 5, probe));
            // One edge is drawn for the whole group so that all members start on the same side: 0
            // is the top row, 1 the bottom row, 2 the left column and 3 the right column. Each
            // member's cell is redrawn along that edge until Map.Collision reports it free, with
            // no attempt limit.
            int edge = DALROVIKRand.Rand.Between(0, 3);

            int numSpawn = DALROVIKRand.Rand.Between(1, 2);
            for (int i = 0; i < numSpawn; i++)
            {
                DALROVIKPoint point = new DALROVIKPoint();
                switch (edge)
                {
                    case 0:
                        point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                        point.Y = 0;
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                            point.Y = 0;
                        }
                        break;
                    case 1:
                        point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                        point.Y = Map.Height - 1;
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                            point.Y = Map.Height - 1;
                        }
                        break;
                    case 2:
                        point.X = 0;
                        point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = 0;
                            point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        }
                        break;
                    case 3:
                        point.X = Map.Width - 1;
                        point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = Map.Width - 1;
                            point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        }
                        break;
                }

                // Each child uses the planet's Child mob type and is handed the group that was
                // just added under name.
                ProbeInstanceMob mob = new ProbeInstanceMob(Map, LoadedData.Mobs[def.Child], point.X, point.Y, groups[name]);
                Map.PlaceMob(point.X, point.Y, mob);
            }
        }
        
        /// <summary>
        /// Follows the same edge-spawn pattern as AddChildren, with a civilian group, def.Civilian
        /// mobs and a member count drawn by Between(3, 5).
        /// </summary>
        public void AddCivilians()
        {
            string name = "CIV" + herdCounter;
            herdCounter++;
            //chase after player
            groups.Add(name, new MobGroupHerpADerp(this, Map, 5, probe));
            int edge = DALROVIKRand.Rand.Between(0, 3);

            int numSpawn = DALROVIKRand.Rand.Between(3, 5);
            for (int i = 0; i < numSpawn; i++)
            {
                DALROVIKPoint point = new DALROVIKPoint();
                switch (edge)
                {
                    case 0:
                        point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                        point.Y = 0;
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                            point.Y = 0;
                        }
                        break;
                    case 1:
                        point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                        point.Y = Map.Height - 1;
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                            point.Y = Map.Height - 1;
                        }
                        break;
                    case 2:
                        point.X = 0;
                        point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = 0;
                            point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        }
                        break;
                    case 3:
                        point.X = Map.Width - 1;
                        point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = Map.Width - 1;
                            point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        }
                        break;
                }

                ProbeInstanceMob mob = new ProbeInstanceMob(Map, LoadedData.Mobs[def.Civilian], point.X, point.Y, groups[name]);
                Map.PlaceMob(point.X, point.Y, mob);
            }
        }

        /// <summary>
        /// Follows the same edge-spawn pattern as AddChildren, with a science group and
        /// def.Scientist mobs. TakeTurn calls it while Threat is between 50 and 299.
        /// </summary>
        public void AddScientists()
        {
            string name = "SCIENCE" + herdCounter;
            herdCounter++;
            //chase after player
            groups.Add(name, new MobGroupScience(this, Map, 5, probe));
            int edge = DALROVIKRand.Rand.Between(0, 3);

            int numSpawn = DALROVIKRand.Rand.Between(1, 2);
            for (int i = 0; i < numSpawn; i++)
            {
                DALROVIKPoint point = new DALROVIKPoint();
                switch (edge)
                {
                    case 0:
                        point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                        point.Y = 0;
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                            point.Y = 0;
                        }
                        break;
                    case 1:
                        point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                        point.Y = Map.Height - 1;
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                            point.Y = Map.Height - 1;
                        }
                        break;
                    case 2:
                        point.X = 0;
                        point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = 0;
                            point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        }
                        break;
                    case 3:
                        point.X = Map.Width - 1;
                        point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = Map.Width - 1;
                            point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        }
                        break;
                }

                ProbeInstanceMob mob = new ProbeInstanceMob(Map, LoadedData.Mobs[def.Scientist], point.X, point.Y, groups[name]);
                Map.PlaceMob(point.X, point.Y, mob);
            }
        }

        /// <summary>
        /// Follows the same edge-spawn pattern, with a soldier group, def.Soldier mobs and a count
        /// drawn by Between(2, 3). TakeTurn calls it once Threat reaches 300.
        /// </summary>
        public void AddSoldiers()
        {
            string name = "SOLDIER" + herdCounter;
            herdCounter++;
            //chase after player
            groups.Add(name, new MobGroupSoldiers(this, Map, 5, probe));
            int edge = DALROVIKRand.Rand.Between(0, 3);

            int numSpawn = DALROVIKRand.Rand.Between(2, 3);
            for (int i = 0; i < numSpawn; i++)
            {
                DALROVIKPoint point = new DALROVIKPoint();
                switch (edge)
                {
                    case 0:
                        point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                        point.Y = 0;
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                            point.Y = 0;
                        }
                        break;
                    case 1:
                        point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                        point.Y = Map.Height - 1;
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                            point.Y = Map.Height - 1;
                        }
                        break;
                    case 2:
                        point.X = 0;
                        point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = 0;
                            point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        }
                        break;
                    case 3:
                        point.X = Map.Width - 1;
                        point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            point.X = Map.Width - 1;
                            point.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        }
                        break;
                }

                ProbeInstanceMob mob = new ProbeInstanceMob(Map, LoadedData.Mobs[def.Soldier], point.X, point.Y, groups[name]);
                Map.PlaceMob(point.X, point.Y, mob);
            }
        }

        public void AddHerd()
        {
            string name = "HERD" + herdCounter;
            // The counter advances even when no edge points are found and no group is added.
            herdCounter++;

            List<DALROVIKPoint> points = GetOpposingPoints();
            // GetOpposingPoints returns either two points or none, so a non-empty list guarantees
            // that points[1] exists. The wander group receives the start point first and the far
            // point second.
            if (points.Count > 0)
            {

                groups.Add(name, new MobGroupWander(this, Map, 50, points[0], points[1], 4));
                int numSpawn = DALROVIKRand.Rand.Between(3, 4);
                int dist = 4;
                for (int i = 0; i < numSpawn; i++)
                {
                    DALROVIKPoint point = new DALROVIKPoint();
                    // A start on column 0 or on the last column spreads members along Y, and any
                    // other start spreads them along X. A corner start such as (0,0) counts as
                    // left or right.
                    bool leftOrRight = points[0].X == 0 || points[0].X == Map.Width - 1;

                    if (leftOrRight)
                    {
                        //on left or right of map
                        point.X = points[0].X;
                        // Members scatter within dist of the start along its edge, clamped to the
                        // map. For example, a start Y of 10 with dist 4 draws Between(6, 14).
                        point.Y = DALROVIKMath.Clamp(DALROVIKRand.Rand.Between(points[0].Y - dist, points[0].Y + dist), 0, Map.Height - 1);

                        int iteration = 0;
                        // Each failed try widens the window by one on each side. After three
                        // misses from Y 10 the draw is Between(3, 17), still clamped to
                        // 0..Height-1, and there is no attempt limit.
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            iteration++;
                            point.X = points[0].X;
                            point.Y = DALROVIKMath.Clamp(DALROVIKRand.Rand.Between(points[0].Y - dist - iteration, points[0].Y + dist + iteration), 0, Map.Height - 1);
                        }

                    }
                    else
                    {
                        //on top or bottom of map
                        point.Y = points[0].Y;
                        point.X = DALROVIKMath.Clamp(DALROVIKRand.Rand.Between(points[0].X - dist, points[0].X + dist), 0, Map.Width - 1);

                        int iteration = 0;
                        while (Map.Collision(point.X, point.Y, false))
                        {
                            iteration++;
                            point.Y = points[0].Y;
                            point.X = DALROVIKMath.Clamp(DALROVIKRand.Rand.Between(points[0].X - dist - iteration, points[0].X + dist + iteration), 0, Map.Width - 1);
                        }
                    }

                    // Herd members use the planet's LargeAnimal mob type.
                    ProbeInstanceMob mob = new ProbeInstanceMob(Map, LoadedData.Mobs[def.LargeAnimal], point.X, point.Y, groups[name]);
                    Map.PlaceMob(point.X, point.Y, mob);
                }
            }
        }

        #endregion helpers

        //gets two point that are pathable across the map
        public List<DALROVIKPoint> GetOpposingPoints()
        {
            // Makes up to 21 attempts. Each attempt picks a random edge, a free point on it, a
            // free point on the opposite edge, and asks Map.FindPath for a route between them. A
            // route with more than one point counts as found. Returns [start, end] on success, or
            // an empty list.
            List<DALROVIKPoint> points = new List<DALROVIKPoint>();

            DALROVIKPoint point1;
            DALROVIKPoint point2;
            bool found = false;
            int dir = 0;
            int oppo = 0;
            int iteration = 0;
            List<DALROVIKPoint> path = new List<DALROVIKPoint>();
            while (!found && iteration <= 20)
            {
                iteration++;
                dir = def.Rand.Between(0, 3);
                // dir picks the start edge and oppo its opposite: 0 left pairs with 1 right, 1
                // right with 0 left, 2 top with 3 bottom, and any other value with bottom to top.
                switch (dir)
                {
                    case 0:
                        point1 = new DALROVIKPoint(0, def.Rand.Between(0, Map.Height - 1));
                        oppo = 1;
                        break;
                    case 1:
                        point1 = new DALROVIKPoint(Map.Width - 1, def.Rand.Between(0, Map.Height - 1));
                        oppo = 0;
                        break;
                    case 2:
                        point1 = new DALROVIKPoint(def.Rand.Between(0, Map.Width - 1), 0);
                        oppo = 3;
                        break;
                    default:
                        point1 = new DALROVIKPoint(def.Rand.Between(0, Map.Width - 1), Map.Height - 1);
                        oppo = 2;
                        break;
                }
                // A blocked start point or end point uses up one attempt, and the loop then
                // redraws both.
                if (!Map.Collision(point1.X, point1.Y, false))
                {
                    switch (oppo)
                    {
                        case 0:
                            point2 = new DALROVIKPoint(0, def.Rand.Between(0, Map.Height - 1));
                            break;
                        case 1:
                            point2 = new DALROVIKPoint(Map.Width - 1, def.Rand.Between(0, Map.Height - 1));
                            break;
                        case 2:
                            point2 = new DALROVIKPoint(def.Rand.Between(0, Map.Width - 1), 0);
                            break;
                        default:
                            point2 = new DALROVIKPoint(def.Rand.Between(0, Map.Width - 1), Map.Height - 1);
                            break;
                    }
                    if (!Map.Collision(point2.X, point2.Y, false))
                    {
                        //path
                        Map.FindPath(point1, point2, path);
                        found = path.Count > 1;
                        path.Clear();
                        if (found)
                        {
                            points.Add(point1);
                            points.Add(point2);
                        }
                        else if (iteration > 20)
                        {
                            points.Clear();
                            break;
                        }
                    }
                }
            }
            return points;
        }



    }
}
