/*
 * One game's score: who played (probe and planet names), whether the names may be shown publicly,
 * how the mission ended and its figures. Posted to the score server as a form and read back from
 * the SCORE elements of its lists.
 */
using System;
using System.Xml;

namespace DALROVIK.Probe.Scoring
{
    class Score
    {
        public string ProbeName = "";
        public string PlanetName = "";
        public bool Flagged;
        public bool Won;
        public int Threat;
        public int Turns;
        public int ProbeMass;

        public Score()
        {
        }

        public Score(XmlNode scoreNode)
        {
            ProbeName = scoreNode.Attributes["ProbeName"].Value;
            PlanetName = scoreNode.Attributes["PlanetName"].Value;
            Flagged = bool.Parse(scoreNode.Attributes["Flagged"].Value);
            Won = bool.Parse(scoreNode.Attributes["Won"].Value);
            Threat = int.Parse(scoreNode.Attributes["Threat"].Value);
            Turns = int.Parse(scoreNode.Attributes["Turns"].Value);
            ProbeMass = int.Parse(scoreNode.Attributes["ProbeMass"].Value);
        }

        public string ToPostString()
        {
            return "ProbeName=" + Uri.EscapeDataString(ProbeName) +
                "&PlanetName=" + Uri.EscapeDataString(PlanetName) +
                "&Flagged=" + Flagged +
                "&Won=" + Won +
                "&Threat=" + Threat +
                "&Turns=" + Turns +
                "&ProbeMass=" + ProbeMass;
        }
    }
}
