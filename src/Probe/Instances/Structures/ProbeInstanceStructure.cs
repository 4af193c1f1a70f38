/*
 * A part of the probe placed on the map. While it is on the probe it takes a turn every TurnDelay
 * turns to do its work, and schedules the next one; a part no longer on the probe (Probe == null)
 * or destroyed only stops. A part that dies is removed from the probe, which cuts off the parts
 * beyond it. Energy is sent as pulses that travel the conduits.
 */
using System;
using System.Collections.Generic;
using DALROVIK.GameData.Objects;
using DALROVIK.Instance;
using DALROVIK.Instance.Effects;
using DALROVIK.Mapping;
using DALROVIK.Probe.Graphics;
using DALROVIK.Probe.PlanetDefs;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances.Structures
{
    class ProbeInstanceStructure : DALROVIKInstanceStructure, IKRLTurnTaker
    {
        private bool scheduled;

        public ProbePart Part { get; private set; }
        public ProbeEntity Probe { get; set; }
        public bool CanActivate { get; protected set; }
        public bool Activated { get; protected set; }

        public int Energy { get; set; }
        public int MaxEnergy { get; protected set; }

        // Parts that use energy want it while they are switched on and not full.
        public virtual bool NeedsPower { get { return Activated && Energy < MaxEnergy; } }

        public DALROVIKPoint Position { get { return new DALROVIKPoint(X, Y); } }

        protected virtual int TurnDelay { get { return RoverData.CoreSpeed; } }

        public ProbeInstanceStructure(ProbePart part, DALROVIKMap map, DALROVIKGameObject definition, int x, int y)
            : base(map, definition, x, y)
        {
            Part = part;
        }

        public virtual void ToggleActivation()
        {
            if (!CanActivate)
                return;

            Activated = !Activated;
            Data = (byte)(Activated ? 1 : 0);
            DALROVIKEngine.TurnTracker.LogAction(Name + (Activated ? " powered on." : " powered off."), DALROVIKLogMessageType.INFO);
        }

        // Safe to call again: a part already waiting for its turn is not scheduled twice.
        public void Schedule()
        {
            if (scheduled)
                return;

            scheduled = true;
            DALROVIKEngine.TurnTracker.ScheduleUpdate(TurnDelay, this);
        }

        public void TakeTurn(DALROVIKTemporal temporal)
        {
            scheduled = false;
            if (Probe == null || Dead)
            {
                Stop();
                return;
            }

            Work();
            Schedule();
        }

        protected virtual void Work()
        {
        }

        protected virtual void Stop()
        {
        }

        public void AddEnergy(int amount)
        {
            Energy = Math.Min(MaxEnergy, Energy + amount);
        }

        public override void TakeDamage(int amount)
        {
            bool wasDead = Dead;
            base.TakeDamage(amount);
            if (!wasDead && Dead && Probe != null)
                Probe.Remove(InstanceId);
        }

        // Lights the conduits between a working part and the core.
        public virtual void HighlightPath()
        {
            if (Probe != null && Activated && Part != ProbePart.Conduit)
                LightPath(Probe.Graph.FindPath(Position, Probe.Graph.RootNode));
        }

        protected void LightPath(List<DALROVIKPoint> path)
        {
            if (path == null)
                return;

            foreach (DALROVIKPoint p in path)
                Map.PlaceEffect(p.X, p.Y, new DALROVIKEffectFade(ProbePowerPulse.PulseColor, DALROVIKColor.Black, 1f), true, true);
        }

        // Energy on its way to the target, not yet arrived.
        protected int InFlight(DALROVIKInstance target)
        {
            int amount = 0;
            foreach (ProbePowerPulse pulse in Probe.Pulses)
            {
                if (pulse.Active && pulse.Target == target)
                    amount += pulse.Amount;
            }
            return amount;
        }

        // Sends up to amount of this part's energy along the conduits to the target.
        protected void Send(int amount, DALROVIKInstance target, Action<int> deliver)
        {
            amount = Math.Min(amount, Energy);
            if (amount <= 0)
                return;

            Energy -= amount;
            Probe.Pulses.Add(new ProbePowerPulse(Probe, Position, target, amount, deliver));
        }
    }
}
