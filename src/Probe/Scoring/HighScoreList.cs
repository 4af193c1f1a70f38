/*
 * Parses an XML score document into personal and ranked score lists. The constructor reads each
 * SCORELIST child of the root element and routes it by its ID attribute. PERSONAL_WAR and
 * PERSONAL_DIPLO keep only their first SCORE, DIPLOMAT fills DiploScores, and any other list,
 * including one with no ID, fills WarScores.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DALROVIK.Probe.Scoring
{
    class HighScoreList
    {
        public List<Score> DiploScores { get; private set; }
        public List<Score> WarScores { get; private set; }
        public Score PersoalScoreDiplo { get; private set; }
        public Score PersoalScoreWar { get; private set; }

        public HighScoreList(string xmlData)
        {
            // Both lists are created before parsing, so they start empty rather than null. The
            // personal scores stay null when their lists are absent.
            this.DiploScores = new List<Score>();
            this.WarScores = new List<Score>();

            try
            {
                XmlDocument d = new XmlDocument();
                d.LoadXml(xmlData);
                XmlNode data = d.DocumentElement;
                XmlNodeList scoreLists = data.SelectNodes("SCORELIST");
                foreach (XmlNode scoreData in scoreLists)
                {
                    XmlNodeList scores = scoreData.SelectNodes("SCORE");
                    if (scoreData.Attributes["ID"] != null && scoreData.Attributes["ID"].Value == "PERSONAL_WAR")
                    {
                        // If a second PERSONAL_WAR list appears, it replaces the first one's
                        // score.
                        this.PersoalScoreWar = new Score(scores[0]);
                    }
                    else if (scoreData.Attributes["ID"] != null && scoreData.Attributes["ID"].Value == "PERSONAL_DIPLO")
                    {
                        this.PersoalScoreDiplo = new Score(scores[0]);
                    }
                    else if (scoreData.Attributes["ID"] != null && scoreData.Attributes["ID"].Value == "DIPLOMAT")
                    {
                        foreach (XmlNode scoreNode in scores)
                        {
                            this.DiploScores.Add(new Score(scoreNode));
                        }
                    }
                    else
                    {
                        foreach (XmlNode scoreNode in scores)
                        {
                            this.WarScores.Add(new Score(scoreNode));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether malformed XML or an exception thrown while building a
                // Score, is rethrown as a plain Exception with the original kept as
                // InnerException.
                throw new Exception("XML Parse Error", ex);
            }
         }
     }
}
