/*
 * Shows a yes/no prompt panel, either to submit a score or to quit, and reports the answer through
 * public flags. SetText or SetScore only build the Lines list. Resize copies that list into the
 * displayed text and prints it, so the text must be set before Resize runs. Update checks the last
 * key press, and the owner polls Done and YesPressed to decide when to close the panel and what to
 * do.
 */
using DALROVIK.Console.Panels;
using DALROVIK.Input;
using DALROVIK.Util;
using System.Collections.Generic;

namespace DALROVIK.Probe.UI
{
    class PanelPromptUpload : DALROVIKPanelText
    {
        //A modifiable lines collection
        List<string> Lines;

        //True if the panel is done and should be closed
        public bool Done;

        //If yes was pressed
        public bool YesPressed;

        //Dialog mode
        string dialogMode;

        /// <summary>
        /// Any mode other than SUBMIT or QUIT leaves whatever title the base panel set; the mode is
        /// also kept for SetText.
        /// </summary>
        public PanelPromptUpload(DALROVIK.Console.DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style, string mode) : base(parent, bounds, style)
        {
            dialogMode = mode;
            if (mode == "SUBMIT")
            {
                TitleString = "submit your score?";
            }
            else if (mode == "QUIT")
            {
                TitleString = "quit?";
            }

            MarginTitle = 2;
            Done = false;
            YesPressed = false;
            Lines = new List<string>();

            
        }

        /// <summary>
        /// Appends to Lines without clearing them, so the yes/no line always comes last; only QUIT
        /// mode adds the question line.
        /// </summary>
        public void SetText()
        {
            Lines.Add("");
            if (dialogMode == "QUIT")
            {
                Lines.Add("abondon this probe and return to the main menu?");
            }
            Lines.Add("");
            Lines.Add("          {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[y]{#}es      {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[n]{#}o");
            
        }

        /// <summary>
        /// Clears Lines and rebuilds them from ProbeConsts.GameScore: the win or loss banner, then
        /// threat, mass and turns in the highlight color, then the yes/no choice.
        /// </summary>
        public void SetScore(int tunrs, int kills)
        {
            Lines.Clear();
            Lines.Add("");
            if(ProbeConsts.GameScore.Won)
            {
                Lines.Add("          {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}MISSION SUCCESS!{#}");
            }
            else
            {
                Lines.Add("          {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}MISSION FAILURE!{#}");
            }
            Lines.Add("");
            Lines.Add("          Threat : {" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}" + ProbeConsts.GameScore.Threat + "{#}");
            Lines.Add("          Mass   : {" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}" + ProbeConsts.GameScore.ProbeMass + "{#}");
            Lines.Add("          Turns  : {" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}" + ProbeConsts.GameScore.Turns + "{#}");
            Lines.Add("");
            Lines.Add("          {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[y]{#}es      {" + ProbeConsts.PANEL_SHORTCUT_COLOR.ToShortHex() + "}[n]{#}o");
        }

        public override void Resize(float p)
        {
            base.Resize(p);
            // This is the only place in this class where Lines are copied into fullText, so text
            // set with SetText or SetScore is printed by the next call to Resize.
            fullText.Clear();
            fullText.AddRange(Lines);
            SizeStrings();
            Print();
        }

        public void Update(DALROVIKInput input, float time)
        {
            base.Update(time);
            // Only Y and N react; any other key, or no key, leaves both flags unchanged. N sets
            // Done without YesPressed, so a no answer reads as Done true and YesPressed false.
            if (input.LastKeyPress != null)
            {
                if (input.LastKeyPress.Key == DALROVIKKey.Y)
                {
                    //submit
                    Done = true;
                    YesPressed = true;
                    
                }
                else if(input.LastKeyPress.Key == DALROVIKKey.N)
                {
                    //Done
                    Done = true;
                }
            }
        }
    }
}
