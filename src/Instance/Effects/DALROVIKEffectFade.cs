/*
 * A fade effect that plays once over the given seconds and reports a colour blended from its two
 * colours by the base effect's PercentDone.
 */
using DALROVIK.Util;

namespace DALROVIK.Instance.Effects
{
	public class DALROVIKEffectFade : DALROVIKEffect
	{
		private DALROVIKColor colorFrom;
		private DALROVIKColor colorTo;

		public DALROVIKEffectFade(DALROVIKColor from, DALROVIKColor to, float seconds)
			: base(DALROVIKEffectType.Fade)
		{
			Loooped = false;
			Duration = seconds;

			colorFrom = from;
			colorTo = to;
		}

		public override DALROVIKColor GetColor()
		{
			return DALROVIKColor.Lerp(colorTo, colorFrom, PercentDone);
		}
	}
}
