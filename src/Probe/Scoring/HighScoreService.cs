/*
 * Sends scores to a remote service and reads score lists back, using form-encoded HTTP POSTs that
 * all go through WebPost. PostScore turns the reply into a numeric id, and GetScores wraps a
 * non-empty reply in a HighScoreList. Network and HTTP errors are not caught here and reach the
 * caller.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using DALROVIK.Util;

namespace DALROVIK.Probe.Scoring
{
    class HighScoreService
    {
        private string postURL;
        private string postPassword;
        public HighScoreService()
        {

        }

        /// <summary>
        /// The reply body is read as an integer id, so "42" returns 42. Any body that does not
        /// parse, including an empty one, returns -1.
        /// </summary>
        public int PostScore(Score score)
        {
            string result = WebPost("http://scores.example/dalrovikTesting/addScore.php", score.ToPostString());
            if (DALROVIKEngine.DebugMode)
                System.Console.WriteLine(result);

            int id = 0;
            if (Int32.TryParse(result, out id))
                return id;
            else
                return -1;
        }

        public HighScoreList GetScores(string format, int scoreId = 0)
        {
            // The form body is built by plain concatenation. For example, format "A" and id 0 give
            // Action=SCORE&Format=A&ID=0. An empty reply yields null.
            string data = "Action=SCORE&Format=" + format + "&ID=" + scoreId;
            string result = WebPost("http://scores.example/dalrovikTesting/scores.php", data);
            if (result != "")
            {
                return new HighScoreList(result);
            }

            return null;
        }

        private string WebPost(string _URI, string _postString)
        {
            WebResponse webResponse = null;
            string responseString = null;
            WebRequest webRequest = WebRequest.Create(_URI);
            webRequest.Method = "POST";
            // The body is encoded once so that ContentLength matches the exact UTF-8 byte count.
            // Both headers are set before GetRequestStream opens the request stream.
            byte[] postData = System.Text.Encoding.UTF8.GetBytes(_postString);
            // Set the content type for the request.
            webRequest.ContentType = "application/x-www-form-urlencoded";
            // Set the content length of the string being posted.
            webRequest.ContentLength = postData.Length;
           
            using (Stream newStream = webRequest.GetRequestStream())
            {
                newStream.Write(postData, 0, postData.Length);
            }

            // GetResponse blocks until the reply arrives and throws WebException on error
            // statuses, so the reading below runs only for a successful response.
            webResponse = webRequest.GetResponse();

            if (DALROVIKEngine.DebugMode)
                System.Console.WriteLine(((HttpWebResponse)webResponse).StatusDescription);

            using (Stream stream = webResponse.GetResponseStream())
            {
                using (StreamReader SR = new StreamReader(stream))
                {
                    responseString = SR.ReadToEnd();
                    if (DALROVIKEngine.DebugMode)
                        System.Console.WriteLine(responseString);
                }
            }

                if (webResponse != null)
                    webResponse.Close();

            return responseString;
        }


    }
}
