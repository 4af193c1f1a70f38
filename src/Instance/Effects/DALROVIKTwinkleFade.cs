/*
 * A one-shot colour fade whose start colour flickers. The start colour is a random blend between
 * colorTo and colorFrom, rolled again every TwinkleTime seconds. GetColor then blends that colour
 * with final by how far the fade has run, and Invert swaps which end of the fade is weighted
 * toward final.
 */
using DALROVIK.Util;
using static DALROVIK.Util.DALROVIKRand;
using System.Linq;

namespace DALROVIK.Instance.Effects
{
    class DALROVIKTwinkleFade : DALROVIKEffect
    {
        DALROVIKColor colorFrom;
        DALROVIKColor colorTo;
        DALROVIKColor final;

        float TwinkleTime = 0f; // seconds per twinkle swap

        float twinkleElapsed;
        float twinkleP;

        public bool Invert;

        public DALROVIKTwinkleFade(DALROVIKColor from, DALROVIKColor to, DALROVIKColor finalColor, float fadeSeconds, float twinkleSeconds) : base(DALROVIKEffectType.Fade)
        {
            Loooped = false;

            Duration = fadeSeconds;
            colorFrom = from;
            colorTo = to;
            final = finalColor;
            twinkleElapsed = 0;
            TwinkleTime = twinkleSeconds;
        }

        public override void Update(float time)
        {

            twinkleElapsed += time;

            if (twinkleElapsed > TwinkleTime)
            {
                // Only one period is subtracted per update, so any remainder carries over. With
                // TwinkleTime .25 and steps of .1, the third update re-rolls and leaves .05. A
                // TwinkleTime of 0 re-rolls on every update with a positive time.
                twinkleElapsed -= TwinkleTime;

                twinkleP = Rand.NextDouble();
            }

            base.Update(time);
        }

        public override DALROVIKColor GetColor()
        {
            if (Invert)
                return DALROVIKColor.Lerp(DALROVIKColor.Lerp(colorTo, colorFrom, twinkleP), final, PercentDone);
            else
                return DALROVIKColor.Lerp(DALROVIKColor.Lerp(colorTo, colorFrom, twinkleP), final, 1 - PercentDone);
        }
    }
}
