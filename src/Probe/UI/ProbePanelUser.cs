/*
 * The name entry box of the title screen: "USER" asks for the probe's name, "PLANET" for the
 * planet's. Typed keys add characters, Backspace removes one, Enter finishes a non-empty entry.
 * An entry holding a word from the list below is flagged and kept off the public leaderboard.
 */
using System.Linq;
using System.Text.RegularExpressions;
using DALROVIK.Console;
using DALROVIK.Console.Panels;
using DALROVIK.Input;
using DALROVIK.Util;

namespace DALROVIK.Probe.UI
{
    class ProbePanelUser : DALROVIKPanelText
    {
        //names not shown on the public leaderboard
        static readonly string[] flaggedWords = { "fuck", "shit", "piss", "cunt", "bitch", "bastard" };
        const int MaxLength = 20;

        public string Entry = "";
        public bool Done;
        public bool entryFlagged;

        public ProbePanelUser(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style, string mode) : base(parent, bounds, style)
        {
            TitleString = mode == "PLANET" ? "name the planet" : "name your probe";
            ShowEntry();
        }

        public void Update(DALROVIKInput input, float time)
        {
            base.Update(time);
            //keys count only once the box is open, so the key that opened it isn't typed
            if (input.LastKeyPress == null || Done || PopupState == DALROVIKPopupState.Opening)
                return;

            if (input.LastKeyPress.Key == DALROVIKKey.Enter)
            {
                Done = Entry.Length > 0;
            }
            else if (input.LastKeyPress.Key == DALROVIKKey.BackSpace)
            {
                if (Entry.Length > 0)
                    Entry = Entry.Substring(0, Entry.Length - 1);
            }
            else if (input.LastKeyPress.Char != null && Entry.Length < MaxLength)
            {
                Entry += input.LastKeyPress.Char;
            }
            entryFlagged = Regex.Split(Entry.ToLower(), "[^a-z]+").Any(word => flaggedWords.Contains(word));
            ShowEntry();
            Print();
        }

        void ShowEntry()
        {
            ClearText();
            AddText("");
            AddText("> " + Entry + "_");
        }
    }
}
