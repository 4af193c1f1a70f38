/*
 * Alien scientists: they go to a part of the probe and study it, now and then tampering with it
 * (switching it off when it is on), and leave by the map's edge when they are done, when the part
 * is gone, or when one of them is hurt.
 */
using DALROVIK.Mapping;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances.Mobs
{
    class MobGroupScience : MobGroup
    {
        private ProbeEntity entity;

        // The part under study.
        private ProbeInstanceStructure target;

        // Group turns of study left.
        private int studyTimer;

        public MobGroupScience(MobManager manager, DALROVIKMap map, int speed, ProbeEntity e)
            : base(manager, map, speed)
        {
            entity = e;
            target = entity.Structures.Count > 0 ? entity.Structures[DALROVIKRand.Rand.Index(entity.Structures.Count)] : entity.Core;
            studyTimer = DALROVIKRand.Rand.Between(10, 20);
        }

        public override void Behave(ProbeInstanceMob mob)
        {
            if (!Leaving && Beside(mob, target))
            {
                if (target.CanActivate && target.Activated && DALROVIKRand.Rand.OneIn(3))
                {
                    DALROVIKEngine.TurnTracker.LogAction(mob.Name + " tampers with the " + target.Name + "!", DALROVIKLogMessageType.Neutral);
                    target.ToggleActivation();
                }
                return;
            }

            if (!Leaving && (mob.Path.Count == 0 || Map.Collision(mob.Path[0].X, mob.Path[0].Y)))
                PathBeside(mob, target);

            Step(mob);
        }

        public override void TakeTurn(DALROVIKTemporal temporal)
        {
            if (!Leaving && Members.Exists(mob => !mob.Dead && Beside(mob, target)))
                studyTimer--;

            LeaveWhen(studyTimer <= 0 || target.Dead);

            base.TakeTurn(temporal);
        }
    }
}
