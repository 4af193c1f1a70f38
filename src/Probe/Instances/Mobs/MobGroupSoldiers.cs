/*
 * Alien enforcers: they hunt the probe, each going for the nearest of its core, the parts on its
 * network other than conduits, and the rover, and shoot what they stand beside for their Damage.
 * They do not leave.
 */
using DALROVIK.Instance;
using DALROVIK.Mapping;
using DALROVIK.Probe.Effects;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Probe.PlanetDefs;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances.Mobs
{
    class MobGroupSoldiers : MobGroup
    {
        private ProbeEntity entity;

        public MobGroupSoldiers(MobManager manager, DALROVIKMap map, int speed, ProbeEntity e)
            : base(manager, map, speed)
        {
            entity = e;
        }

        public override void Behave(ProbeInstanceMob mob)
        {
            DALROVIKInstance target = Nearest(mob, entity.Rover, null);
            target = Nearest(mob, entity.Core, target);
            foreach (ProbeInstanceStructure part in entity.Structures)
            {
                if (part.Part != ProbePart.Conduit)
                    target = Nearest(mob, part, target);
            }
            if (target == null)
                return;

            if (Beside(mob, target))
            {
                Map.PlaceEffect(target.X, target.Y, new DamageEffect(), true, true);
                DALROVIKEngine.TurnTracker.LogAction(mob.Name + " shoots the " + target.Name + "!", DALROVIKLogMessageType.Neutral);
                target.TakeDamage(((PlanetMobDefinition)mob.Definition).Damage);
                return;
            }

            // Head for the target afresh when the way is blocked or the target has moved off the path's end.
            if (mob.Path.Count == 0 || Map.Collision(mob.Path[0].X, mob.Path[0].Y) ||
                System.Math.Abs(mob.Path[mob.Path.Count - 1].X - target.X) > 1 || System.Math.Abs(mob.Path[mob.Path.Count - 1].Y - target.Y) > 1)
                PathBeside(mob, target);

            Step(mob);
        }

        // The nearer of candidate and best to the mob, leaving out the dead.
        private static DALROVIKInstance Nearest(ProbeInstanceMob mob, DALROVIKInstance candidate, DALROVIKInstance best)
        {
            if (candidate.Dead)
                return best;
            if (best == null)
                return candidate;

            DALROVIKPoint at = new DALROVIKPoint(mob.X, mob.Y);
            return DALROVIKPoint.ManhattanDistance(at, new DALROVIKPoint(candidate.X, candidate.Y)) < DALROVIKPoint.ManhattanDistance(at, new DALROVIKPoint(best.X, best.Y)) ? candidate : best;
        }
    }
}
