/*
 * Alien civilians going about their business: they wander about near the probe's core for a
 * while and then leave by the map's edge. Hurting one sends them all away at once.
 */
using DALROVIK.Mapping;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances.Mobs
{
    class MobGroupHerpADerp : MobGroup
    {
        // How far from the core counts as near the probe.
        private const int NEAR = 6;

        private ProbeEntity entity;

        // Group turns left to spend near the probe.
        private int wanderTimer;

        public MobGroupHerpADerp(MobManager manager, DALROVIKMap map, int speed, ProbeEntity e)
            : base(manager, map, speed)
        {
            entity = e;
            wanderTimer = DALROVIKRand.Rand.Between(20, 40);
        }

        public override void Behave(ProbeInstanceMob mob)
        {
            if (!Leaving && mob.Path.Count == 0)
            {
                DALROVIKPoint to = new DALROVIKPoint(
                    entity.Core.X + DALROVIKRand.Rand.Between(-NEAR, NEAR),
                    entity.Core.Y + DALROVIKRand.Rand.Between(-NEAR, NEAR));
                if (!Map.Collision(to.X, to.Y))
                    Map.FindPath(new DALROVIKPoint(mob.X, mob.Y), to, mob.Path);
            }

            Step(mob);
        }

        public override void TakeTurn(DALROVIKTemporal temporal)
        {
            if (!Leaving && Members.Exists(mob => !mob.Dead && System.Math.Abs(mob.X - entity.Core.X) <= NEAR && System.Math.Abs(mob.Y - entity.Core.Y) <= NEAR))
                wanderTimer--;

            LeaveWhen(wanderTimer <= 0);

            base.TakeTurn(temporal);
        }
    }
}
