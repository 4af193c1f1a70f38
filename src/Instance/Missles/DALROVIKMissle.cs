/*
 * Base of the missiles that fly across a map. The flight follows the map's Line of squares from
 * the start point to the end point; Start puts the missile on the first square, and each Update
 * moves it one square per Speed seconds that have passed. MovedThisRound and JustCompleted tell
 * what the last Update did; the missile goes inactive on reaching the end, and the map then shuts
 * it down.
 */
using System.Collections.Generic;
using DALROVIK.Mapping;
using DALROVIK.Util;

namespace DALROVIK.Instance.Missles
{
    public class DALROVIKMissle
    {
        private List<DALROVIKPoint> path;
        private int step;
        private float elapsed;

        public DALROVIKMissleType MissleType { get; private set; }
        public DALROVIKMap Map { get; private set; }
        public DALROVIKPoint CurrentMapSpace { get; private set; }
        public DALROVIKPoint EndMapSpace { get; private set; }

        /// <summary>
        /// Seconds per tile.
        /// </summary>
        public float Speed { get; set; }
        public bool EmitsLight { get; set; }
        public int MaxLightRadius { get; set; }
        public int Damage { get; set; }
        public bool CausesDamage { get; set; }
        public string Name { get; set; }

        public bool Active { get; private set; }
        public bool MovedThisRound { get; private set; }
        public bool JustCompleted { get; private set; }

        protected DALROVIKMissle(DALROVIKMissleType type, DALROVIKMap map, DALROVIKPoint start, DALROVIKPoint end)
        {
            MissleType = type;
            Map = map;
            EndMapSpace = new DALROVIKPoint(end.X, end.Y);
            CurrentMapSpace = new DALROVIKPoint(start.X, start.Y);
            path = map.Line(start.X, start.Y, end.X, end.Y);
        }

        public virtual void Start()
        {
            step = 0;
            elapsed = 0;
            CurrentMapSpace = path[0];
            MovedThisRound = false;
            JustCompleted = false;
            Active = true;
        }

        public virtual void Update(float time)
        {
            MovedThisRound = false;
            JustCompleted = false;
            if (!Active)
            {
                return;
            }

            elapsed += time;
            while (Active && elapsed >= Speed)
            {
                elapsed -= Speed;
                if (step < path.Count - 1)
                {
                    step++;
                    CurrentMapSpace = path[step];
                    MovedThisRound = true;
                }
                if (step == path.Count - 1)
                {
                    Active = false;
                    JustCompleted = true;
                }
            }
        }

        public void ShutDown()
        {
            Active = false;
        }
    }
}
