/*
 * Ready-made effects. ArcaneTrail puts a flickering violet glow on one map square that fades to
 * black over the given seconds, re-rolling its flicker the given number of times on the way.
 */
using DALROVIK.Instance.Effects;
using DALROVIK.Mapping;
using DALROVIK.Util;

namespace DALROVIK.GameData.Effects.Particles
{
    public static class DALROVIKEffectGenerator
    {
        public static void ArcaneTrail(DALROVIKMap map, int x, int y, float seconds, int twinkles, bool invert)
        {
            DALROVIKTwinkleFade glow = new DALROVIKTwinkleFade(new DALROVIKColor("#B45AFF"), new DALROVIKColor("#5A1EB4"),
                DALROVIKColor.Black, seconds, seconds / twinkles);
            glow.Invert = invert;
            map.PlaceEffect(x, y, glow, true, true);
        }
    }
}
