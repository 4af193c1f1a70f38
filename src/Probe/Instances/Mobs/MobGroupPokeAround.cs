/*
 * Defines a mob group behaviour. On about half of its turns, a member either gnaws a conduit or
 * steps one tile in a random orthogonal direction. On the other turns it does nothing. The conduit
 * comes from the base class's CanIChewOnAConduit, called with the mob's position, and the member
 * moves itself by editing its own X and Y.
 */
using System;
using DALROVIK.Util;
using DALROVIK.Mapping;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Instance.Effects;
using DALROVIK.Probe.Effects;

namespace DALROVIK.Probe.Instances.Mobs
{
    class MobGroupPokeAround : MobGroup
    {
        public MobGroupPokeAround(MobManager manager, DALROVIKMap map, int speed)
            : base(manager, map, speed)
        {}

        public override void Behave(ProbeInstanceMob mob)
        {
            // A failed coin flip skips the whole turn, so a member acts on roughly half of its
            // turns.
            if (DALROVIKRand.Rand.CoinFlip())
            {
                ProbeInstanceStructure condOn = CanIChewOnAConduit(mob.X, mob.Y);
                // Chewing ends the turn early. Damage effects mark both the mob's tile and the
                // conduit's tile, the action is logged, and the conduit takes 2 damage, so the mob
                // does not also move.
                if (condOn != null)
                {
                    if (DALROVIKEngine.DebugMode)
                    {
                        System.Console.WriteLine("mob : " + mob.X + ", " + mob.Y);
                        System.Console.WriteLine("cond : " + condOn.X + ", " + condOn.Y);
                    }
                    Map.PlaceEffect(mob.X, mob.Y, new DamageEffect(), true, true);
                    Map.PlaceEffect(condOn.X, condOn.Y, new DamageEffect(), true, true);
                    DALROVIKEngine.TurnTracker.LogAction(mob.Name + " is gnawing on the conduit!", DALROVIKLogMessageType.Neutral);
                    condOn.TakeDamage(2);
                    return;
                }

                int XChange = 0;
                int YChange = 0;
                // Each case is one orthogonal step. A draw that matches no case leaves both deltas
                // at zero, and the guard below then skips the move.
                switch (DALROVIKRand.Rand.Between(0, 3))
                {
                    case 0:
                        XChange = 0;
                        YChange = -1;
                        break;
                    case 1:
                        XChange = 0;
                        YChange = 1;
                        break;
                    case 2:
                        XChange = 1;
                        YChange = 0;
                        break;
                    case 3:
                        XChange = -1;
                        YChange = 0;
                        break;
                }

                if (XChange != 0 || YChange != 0)
                {
                    // The mob moves only if the target cell is free, and clamping then keeps it on
                    // the map. For example, with width 40, X 39 plus 1 gives 40, which is clamped
                    // back to 39.
                    if (!mob.Map.Collision(mob.X + XChange, mob.Y + YChange, false))
                    {
                        mob.X += XChange;
                        mob.Y += YChange;
                        mob.X = DALROVIKMath.Clamp(mob.X, 0, mob.Map.Width - 1);
                        mob.Y = DALROVIKMath.Clamp(mob.Y, 0, mob.Map.Height - 1);
                    }
                }

            }
        }
    }
}
