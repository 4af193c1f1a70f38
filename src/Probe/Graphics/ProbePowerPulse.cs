/*
 * A pulse of energy travelling the probe's conduits, one tile per step, toward a part or the rover,
 * lighting each tile it passes. It gives its energy to the target when it gets there; if the way is
 * broken on the way (the target or the pulse's tile left the network), the energy is lost.
 */
using System;
using DALROVIK.Instance;
using DALROVIK.Instance.Effects;
using DALROVIK.Probe.Instances;
using DALROVIK.Util;

namespace DALROVIK.Probe.Graphics
{
    class ProbePowerPulse
    {
        public static DALROVIKColor PulseColor { get { return DALROVIKColor.Yellow; } }

        private const float STEP_TIME = 0.02f; // seconds per tile

        private ProbeEntity probe;
        private Action<int> deliver;
        private float elapsed;

        public DALROVIKPoint Position { get; private set; }
        public DALROVIKInstance Target { get; private set; }
        public int Amount { get; private set; }
        public bool Active { get; private set; }

        public ProbePowerPulse(ProbeEntity probe, DALROVIKPoint start, DALROVIKInstance target, int amount, Action<int> deliver)
        {
            this.probe = probe;
            this.deliver = deliver;
            Position = start;
            Target = target;
            Amount = amount;
            Active = true;
            Light();
        }

        public void Update(float time)
        {
            elapsed += time;
            while (Active && elapsed >= STEP_TIME)
            {
                elapsed -= STEP_TIME;
                Step();
            }
        }

        private void Step()
        {
            DALROVIKPoint goal = new DALROVIKPoint(Target.X, Target.Y);
            if (Position == goal)
            {
                Active = false;
                deliver(Amount);
                return;
            }

            DALROVIKPoint next = probe.PathToTarget(Position, goal);
            if (next == null || next == Position)
            {
                Active = false;
                return;
            }

            Position = next;
            Light();
        }

        private void Light()
        {
            probe.Map.PlaceEffect(Position.X, Position.Y, new DALROVIKEffectFade(PulseColor, DALROVIKColor.Black, 0.5f), true, true);
        }
    }
}
