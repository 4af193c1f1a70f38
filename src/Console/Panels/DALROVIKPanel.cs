/*
 * Base of the console panels: a rectangle of the parent console, drawn in a style, that moves
 * through named transitions. Transition(name) puts the panel at the transition's From bounds and
 * Update blends it to its To bounds over the transition's time, resizing through Resize and
 * SetBounds; PopupState is Opening meanwhile and Stable once the panel is at To, when the
 * transition's text effect starts. A panel with no transition keeps the bounds it was built with.
 * Bounds are kept inside the console.
 */
using System;
using System.Collections.Generic;
using DALROVIK.Util;

namespace DALROVIK.Console.Panels
{
    public class DALROVIKPanel
    {
        DALROVIKPanelTransition transition;
        float transitionElapsed;

        protected Dictionary<string, DALROVIKPanelTransition> Transitions;
        protected bool renderText;
        protected float effectElapsed;

        public DALROVIKRect Bounds { get; private set; }
        public string CurrentState { get; protected set; }
        public DALROVIKPopupState PopupState { get; private set; }
        public DALROVIKPanelUpdateOption UpdateOption { get; set; }
        protected DALROVIKPanelStyle Style { get; private set; }
        protected DALROVIKConsole ParentConsole { get; private set; }
        protected bool EffectActive { get; set; }
        protected bool WasUpdated { get; set; }

        /// <summary>
        /// A panel set to UpdateWhenChanged draws only after a change; the other options draw every frame.
        /// </summary>
        protected bool IShouldUpdate
        {
            get { return WasUpdated || UpdateOption != DALROVIKPanelUpdateOption.UpdateWhenChanged; }
        }

        public DALROVIKPanel(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style)
        {
            ParentConsole = parent;
            Style = style;
            Bounds = InConsole(bounds);
            CurrentState = "";
            PopupState = DALROVIKPopupState.Stable;
            Transitions = new Dictionary<string, DALROVIKPanelTransition>();
        }

        public void AddTransition(string name, DALROVIKPanelTransition t)
        {
            Transitions[name] = t;
        }

        /// <summary>
        /// blankConsole first covers the panel's present area with its background.
        /// </summary>
        public virtual void Transition(string state, bool blankConsole = true)
        {
            CurrentState = state;
            transition = Transitions[state];
            transitionElapsed = 0f;
            PopupState = DALROVIKPopupState.Opening;
            renderText = transition.RenderDuring;
            if (blankConsole)
            {
                BlankConsole();
            }
            Resize(1f);
        }

        public virtual void Update(float time)
        {
            if (EffectActive)
            {
                effectElapsed += time;
                if (effectElapsed >= Style.TextRenderTime)
                {
                    EffectActive = false;
                    WasUpdated = true;
                }
            }

            if (PopupState == DALROVIKPopupState.Opening)
            {
                transitionElapsed += time;
                if (transitionElapsed < transition.Time)
                {
                    Resize(1f - transitionElapsed / transition.Time);
                }
                else
                {
                    Resize(0f);
                    PopupState = DALROVIKPopupState.Stable;
                    if (transition.TextEffect == DALROVIKTriggerTextEffect.Clear)
                    {
                        Clear();
                    }
                    else if (transition.TextEffect != DALROVIKTriggerTextEffect.None)
                    {
                        EffectActive = true;
                        effectElapsed = 0f;
                    }
                }
            }
        }

        /// <summary>
        /// p runs from 1 at the transition's From bounds to 0 at its To bounds. During a last act
        /// the console cells the panel leaves are blanked.
        /// </summary>
        public virtual void Resize(float p)
        {
            DALROVIKRect old = Bounds;
            SetBounds(DALROVIKMath.Lerp(transition.From, transition.To, p));
            if (transition.LastAct)
            {
                for (int x = old.X; x < old.X + old.Width; x++)
                {
                    for (int y = old.Y; y < old.Y + old.Height; y++)
                    {
                        if (x < Bounds.X || x >= Bounds.X + Bounds.Width || y < Bounds.Y || y >= Bounds.Y + Bounds.Height)
                        {
                            ParentConsole[x, y].Glyph = "BLANK";
                            ParentConsole[x, y].BackgroundColor = DALROVIKColor.Black;
                            ParentConsole[x, y].ForegroundColor = DALROVIKColor.Black;
                        }
                    }
                }
            }
        }

        public virtual void SetBounds(DALROVIKRect bounds)
        {
            Bounds = InConsole(bounds);
            WasUpdated = true;
        }

        public virtual void Clear()
        {
        }

        public virtual void BlankConsole()
        {
        }

        public virtual void UpdateConsole(byte animationOffset)
        {
        }

        /// <summary>
        /// The part of r that lies on the console; transitions may start or end off screen.
        /// </summary>
        DALROVIKRect InConsole(DALROVIKRect r)
        {
            int left = Math.Max(r.X, 0);
            int top = Math.Max(r.Y, 0);
            int right = Math.Min(r.X + r.Width, ParentConsole.TilesWide);
            int bottom = Math.Min(r.Y + r.Height, ParentConsole.TilesHigh);
            return new DALROVIKRect(left, top, Math.Max(right - left, 0), Math.Max(bottom - top, 0), r.IncludeBorders);
        }
    }
}
