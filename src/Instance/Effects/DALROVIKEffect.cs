/*
 * Base of the timed colour effects placed on map spaces. Start attaches the effect to a space;
 * Update runs its clock, and when Duration has passed it either loops (Loooped, for Iterations
 * runs, -1 meaning forever) or goes inactive, after which the map calls ShutDown to detach it.
 * PercentDone runs from 0 to 1 over each run, and a light-giving effect's radius shrinks with it.
 */
using DALROVIK.Mapping;
using DALROVIK.Util;

namespace DALROVIK.Instance.Effects
{
    public abstract class DALROVIKEffect
    {
        private float elapsed;
        private int runs;

        public DALROVIKEffectType EffectType { get; private set; }
        public bool Loooped { get; set; }
        public float Duration { get; set; }
        public int Iterations { get; set; }
        public bool EmitsLight { get; set; }
        public bool AlwaysVisible { get; set; }
        public int MaxLightRadius { get; protected set; }
        public int EffectGroup { get; protected set; }
        public bool UIEffect { get; protected set; }
        public bool Scans { get; protected set; }
        public bool Active { get; private set; }
        public DALROVIKMapSpace CurrentSpace { get; private set; }

        public float PercentDone
        {
            get
            {
                if (Duration <= 0)
                {
                    return 1f;
                }
                return System.Math.Min(elapsed / Duration, 1f);
            }
        }

        public virtual int LightRadius { get { return (int)(MaxLightRadius * (1 - PercentDone)); } }

        protected DALROVIKEffect(DALROVIKEffectType type)
        {
            EffectType = type;
            Iterations = 1;
            EffectGroup = -1;
        }

        public abstract DALROVIKColor GetColor();

        public void Start(DALROVIKMapSpace space)
        {
            CurrentSpace = space;
            space.Effect = this;
            elapsed = 0;
            runs = 0;
            Active = true;
        }

        public virtual void Update(float time)
        {
            if (!Active)
            {
                return;
            }

            elapsed += time;
            if (elapsed >= Duration)
            {
                runs++;
                if (Loooped && (Iterations == -1 || runs < Iterations))
                {
                    elapsed -= Duration;
                }
                else
                {
                    elapsed = Duration;
                    Active = false;
                }
            }
        }

        /// <summary>
        /// Stops the effect and clears it from its space unless another effect has replaced it there.
        /// </summary>
        public void ShutDown()
        {
            Active = false;
            if (CurrentSpace != null && CurrentSpace.Effect == this)
            {
                CurrentSpace.Effect = null;
            }
        }
    }
}
