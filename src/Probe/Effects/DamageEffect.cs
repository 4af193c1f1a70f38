/*
 * Defines a fade effect that passes red, black and 0.2f to its fade base.
 */
using DALROVIK.Instance.Effects;
using DALROVIK.Util;

namespace DALROVIK.Probe.Effects
{
    class DamageEffect : DALROVIKEffectFade
    {
        public DamageEffect() : 
            base(DALROVIKColor.Red, DALROVIKColor.Black, 0.2f)
        {
        }
    }
}
