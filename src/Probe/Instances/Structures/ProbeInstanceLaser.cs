/*
 * A laser turret: switched on and powered, every LASER_STRUCTURE_TURNS turns it fires at the
 * nearest living alien in range that it has a clear line to, using LASER_STRUCTURE_ENERGY_USE.
 */
using DALROVIK.GameData;
using DALROVIK.Instance;
using DALROVIK.Instance.Missles;
using DALROVIK.Mapping;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances.Structures
{
    class ProbeInstanceLaser : ProbeInstanceStructure, IEnergyUser
    {
        /// <summary>
        /// The turret considers only aliens within this Manhattan distance; at 10, a mob ten tiles
        /// away still counts.
        /// </summary>
        private const int LASER_RANGE = 10;
        private const int LASER_DAMAGE = 10;

        protected override int TurnDelay { get { return ProbeConsts.LASER_STRUCTURE_TURNS; } }

        public ProbeInstanceLaser(DALROVIKMap map, int x, int y)
            : base(ProbePart.Laser, map, LoadedData.Structures["PROBE_LASER"], x, y)
        {
            CanActivate = true;
            MaxEnergy = ProbeConsts.LASER_STRUCTURE_ENERGY;
        }

        protected override void Work()
        {
            if (!Activated || Energy < ProbeConsts.LASER_STRUCTURE_ENERGY_USE)
                return;

            DALROVIKPoint target = null;
            // Starting one past the range lets a mob at exactly LASER_RANGE pass the `distance >=
            // best` test. Each accepted target lowers best, so a later mob must be strictly
            // closer, and on a tie the first one found stays.
            int best = LASER_RANGE + 1;
            foreach (DALROVIKInstanceMob mob in Map.Entites.Mobs)
            {
                int distance = DALROVIKPoint.ManhattanDistance(Position, new DALROVIKPoint(mob.X, mob.Y));
                if (mob.Dead || distance >= best)
                    continue;

                // The projectile path is cut short where something blocks it, so the mob counts
                // only when the path's last point is the mob's own tile.
                var path = Map.ProjectilePath(Map.Line(X, Y, mob.X, mob.Y));
                if (path[path.Count - 1].X == mob.X && path[path.Count - 1].Y == mob.Y)
                {
                    target = path[path.Count - 1];
                    best = distance;
                }
            }

            if (target == null)
                return;

            // Energy is spent only once a target is found, so a turn with no visible alien costs
            // nothing.
            Energy -= ProbeConsts.LASER_STRUCTURE_ENERGY_USE;
            int chance = Map.GetHitChance(target);
            DALROVIKEngine.TurnTracker.LogAction(Name + " fires [" + chance + "%]", DALROVIKLogMessageType.ACT);
            // The missile is placed whether or not the shot lands, so every shot is shown.
            Map.PlaceMissle(new DALROVIKMissleMagic(Map, Position, target));
            DALROVIKEngine.SoundPlayer.Play("FIRELASER");
            // The shot hits when the chance beats the roll: with chance 70, a roll of 69 hits and
            // a roll of 70 misses.
            if (chance > DALROVIKRand.Rand.Between(0, 100))
                Map.TakeDamage(target, LASER_DAMAGE);
            else
                DALROVIKEngine.TurnTracker.LogAction("Shot Missed.", DALROVIKLogMessageType.INFO);
        }
    }
}
