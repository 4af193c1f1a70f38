/*
 * A herd of large beasts crossing the map. Each beast walks from the edge it came in by to the
 * far edge, somewhere within `spread` of the end point, and leaves the map there; the conduits it
 * steps on on the way are trampled.
 */
using DALROVIK.Mapping;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Probe.PlanetDefs;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances.Mobs
{
    class MobGroupWander : MobGroup
    {
        private DALROVIKPoint end;
        private int spread;

        // The herd crosses from side to side rather than from top to bottom.
        private bool sideways;

        public MobGroupWander(MobManager manager, DALROVIKMap map, int speed, DALROVIKPoint start, DALROVIKPoint end, int spread)
            : base(manager, map, speed)
        {
            this.end = end;
            this.spread = spread;
            sideways = System.Math.Abs(end.X - start.X) == map.Width - 1;
        }

        public override void Behave(ProbeInstanceMob mob)
        {
            if (mob.Path.Count == 0)
            {
                int along = DALROVIKRand.Rand.Between(-spread, spread);
                DALROVIKPoint to = sideways
                    ? new DALROVIKPoint(end.X, DALROVIKMath.Clamp(end.Y + along, 0, Map.Height - 1))
                    : new DALROVIKPoint(DALROVIKMath.Clamp(end.X + along, 0, Map.Width - 1), end.Y);
                Map.FindPath(new DALROVIKPoint(mob.X, mob.Y), to, mob.Path);
            }

            if (Step(mob))
            {
                ProbeInstanceStructure structure = Map.MapTiles[mob.X, mob.Y].Structure as ProbeInstanceStructure;
                if (structure != null && !structure.Dead && structure.Part == ProbePart.Conduit)
                    structure.TakeDamage(((PlanetMobDefinition)mob.Definition).Damage);
            }
        }

        public override void TakeTurn(DALROVIKTemporal temporal)
        {
            LeaveMap(mob => sideways ? mob.X == end.X : mob.Y == end.Y);
            base.TakeTurn(temporal);
        }
    }
}
