/*
 * The view panel: the name of what is looked at as its title and its description as the text,
 * wrapped again whenever the panel changes size.
 */
using System.Collections.Generic;
using DALROVIK.Console;
using DALROVIK.Console.Panels;
using DALROVIK.Util;

namespace DALROVIK.Probe.UI
{
    class ProbePanelView : DALROVIKPanelText
    {
        //The text before it is wrapped to the panel's width
        protected List<string> Lines = new List<string>();

        public ProbePanelView(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style, string name, string description) : base(parent, bounds, style)
        {
            SetItem(name, description);
        }

        public void SetItem(string name, string description)
        {
            SetLines(name, description);
        }

        protected void SetLines(string title, params string[] lines)
        {
            TitleString = title;
            Lines.Clear();
            Lines.AddRange(lines);
            Fill();
        }

        public override void Resize(float p)
        {
            base.Resize(p);
            Fill();
            Print();
        }

        private void Fill()
        {
            ClearText();
            fullText.AddRange(Lines);
            SizeStrings();
        }
    }
}
