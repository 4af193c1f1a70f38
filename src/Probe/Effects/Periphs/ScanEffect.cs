/*
 * The flash a radar sweep leaves on each tile it scans.
 */
using DALROVIK.Instance.Effects;
using DALROVIK.Util;

namespace DALROVIK.Probe.Effects.Periphs
{
    class ScanEffect : DALROVIKEffectFade
    {
        public ScanEffect() :
            base(DALROVIKColor.LightBlue, DALROVIKColor.Black, 0.4f)
        {
        }
    }
}
