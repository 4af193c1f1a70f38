/*
 * A named move of a panel: its bounds go from From to To over Time seconds. RenderDuring and
 * RenderAfter say whether the text shows while it runs and once it ends, TextEffect starts at the
 * end, and LastAct marks a move after which the panel leaves nothing drawn where it was.
 * Anchor and Style name the look of the move; the bounds blend alone carries it out.
 */
using DALROVIK.Util;

namespace DALROVIK.Console.Panels
{
    public class DALROVIKPanelTransition
    {
        public DALROVIKRect From { get; private set; }
        public DALROVIKRect To { get; private set; }
        public DALROVIKPopupAnchor Anchor { get; private set; }
        public DALROVIKPopupStyle Style { get; private set; }
        public float Time { get; private set; }
        public bool RenderDuring { get; private set; }
        public bool RenderAfter { get; private set; }
        public DALROVIKTriggerTextEffect TextEffect { get; private set; }
        public bool LastAct { get; private set; }

        public DALROVIKPanelTransition(DALROVIKRect from, DALROVIKRect to, DALROVIKPopupAnchor anchor, DALROVIKPopupStyle style, float time, bool renderDuring, bool renderAfter, DALROVIKTriggerTextEffect textEffect, bool lastAct = false)
        {
            From = from;
            To = to;
            Anchor = anchor;
            Style = style;
            Time = time;
            RenderDuring = renderDuring;
            RenderAfter = renderAfter;
            TextEffect = textEffect;
            LastAct = lastAct;
        }
    }
}
