/*
 * Highlights a set of map tiles (an aim line, the tiles a part can be built on) until it is shut.
 */
using System.Collections.Generic;
using DALROVIK.Instance.Effects;
using DALROVIK.Mapping;
using DALROVIK.Util;

namespace DALROVIK.Probe.Graphics
{
    class LineHighlighter
    {
        private DALROVIKMap map;
        private List<DALROVIKEffect> lit;

        public LineHighlighter(DALROVIKMap map)
        {
            this.map = map;
            lit = new List<DALROVIKEffect>();
        }

        public void SetPoints(List<DALROVIKPoint> points)
        {
            ShutIt();
            foreach (DALROVIKPoint p in points)
            {
                DALROVIKEffect effect = new DALROVIKEffectHighlight(ProbeConsts.PANEL_HIGHLIGHT_COLOR, DALROVIKColor.Red, DALROVIKColor.Black, 0.3f, 0.2f);
                map.PlaceEffect(p.X, p.Y, effect, true, true);
                lit.Add(effect);
            }
        }

        public void ShutIt()
        {
            foreach (DALROVIKEffect effect in lit)
                effect.ShutDown();
            lit.Clear();
        }
    }
}
