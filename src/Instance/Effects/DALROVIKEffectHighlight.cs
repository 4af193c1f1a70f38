/*
 * Looping fade effect whose colour flickers. Every TwinkleTime seconds it draws a new random blend
 * factor between the "to" and "from" colours, and GetColor then blends that result toward the
 * final colour by the fixed fade factor.
 */
using System.Linq;
using DALROVIK.Instance.Effects;
using DALROVIK.Util;

namespace DALROVIK.Instance.Effects
{
    public class DALROVIKEffectHighlight : DALROVIKEffect
    {
        DALROVIKColor colorFrom;
        DALROVIKColor colorTo;
        DALROVIKColor final;

        float TwinkleTime;
        float twinkleElapsed;
        float twinkleP;
        float fadeP;

        int MaxLight;
        int MinLight;

        public override int LightRadius { get { return MaxLightRadius; } }

        public DALROVIKEffectHighlight(DALROVIKColor from, DALROVIKColor to, DALROVIKColor finalColor, float fade, float twinkleSeconds) : base(DALROVIKEffectType.Fade)
        {
            Loooped = true;
            Iterations = -1;
            TwinkleTime = twinkleSeconds;
            colorFrom = from;
            colorTo = to;
            final = finalColor;
            EmitsLight = false;
            AlwaysVisible = true;
            fadeP = fade;
            
        }

        public override void Update(float time)
        {
            twinkleElapsed += time;
            if(twinkleElapsed > TwinkleTime)
            {
                // Subtracting keeps the overshoot. With TwinkleTime 0.5, elapsed 0.45 and time
                // 0.1, elapsed becomes 0.55, a new value is drawn, and 0.05 carries over. At most
                // one new value is drawn per Update, even if several periods passed.
                twinkleElapsed -= TwinkleTime;
                twinkleP = DALROVIKRand.Rand.NextDouble();
            }

            base.Update(time);
        }

        public override DALROVIKColor GetColor()
        {
            // The inner blend picks a point between the two twinkle colours using the latest
            // random factor, and the outer blend pulls that toward the final colour by fadeP.
            return DALROVIKColor.Lerp(DALROVIKColor.Lerp(colorTo, colorFrom, twinkleP), final, fadeP);
        }

    }
}
