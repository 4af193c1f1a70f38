/*
 * Text panel showing the newest lines of the turn tracker's log, oldest at the top, each message
 * in the colour of its DALROVIKLogMessageType. The text is rebuilt when the log or the panel's
 * height changes.
 */
using System;
using System.Collections.Generic;
using DALROVIK.Util;

namespace DALROVIK.Console.Panels
{
    public class DALROVIKPanelLog : DALROVIKPanelText
    {
        int shownChanges = -1;
        int shownHeight = -1;

        public DALROVIKPanelLog(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style)
            : base(parent, bounds, style)
        {
        }

        public override void Update(float time)
        {
            List<KeyValuePair<string, DALROVIKLogMessageType>> log = DALROVIKEngine.TurnTracker.Log;
            int height = Math.Max(margin.Height, 0);
            if (DALROVIKEngine.TurnTracker.LogChanges != shownChanges || height != shownHeight)
            {
                shownChanges = DALROVIKEngine.TurnTracker.LogChanges;
                shownHeight = height;
                fullText.Clear();
                for (int i = Math.Max(log.Count - height, 0); i < log.Count; i++)
                {
                    // Every word carries its own colour tag, so a message keeps its colour when
                    // SizeStrings wraps it.
                    string color = "{" + MessageColor(log[i].Value).ToShortHex() + "}";
                    fullText.Add(color + log[i].Key.Replace(" ", "{#} " + color) + "{#}");
                }
                SizeStrings();
                while (fullText.Count > height)
                {
                    fullText.RemoveAt(0);
                }
                WasUpdated = true;
            }
            base.Update(time);
        }

        DALROVIKColor MessageColor(DALROVIKLogMessageType type)
        {
            switch (type)
            {
                case DALROVIKLogMessageType.Unimportant:
                    return DALROVIKColor.Grey;
                case DALROVIKLogMessageType.Error:
                    return DALROVIKColor.Red;
                case DALROVIKLogMessageType.Warning:
                    return DALROVIKColor.Orange;
                case DALROVIKLogMessageType.INFO:
                    return DALROVIKColor.LightBlue;
                case DALROVIKLogMessageType.ACT:
                    return DALROVIKColor.Yellow;
                case DALROVIKLogMessageType.Neutral:
                    return DALROVIKColor.White;
                default:
                    return Style.TextColor;
            }
        }
    }
}
