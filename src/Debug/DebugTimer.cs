/*
 * Adds up whole milliseconds over repeated Start/Stop pairs and reports the count of calls and the
 * average time per call.
 */
using System.Diagnostics;

namespace DALROVIK.Debug
{
    class DebugTimer
    {
        private string name;
        private double totalTime;
        private int calls;

        private Stopwatch watch;
        /// <summary>
        /// Returns 0 before any call, because dividing the double total by zero calls would
        /// otherwise give NaN.
        /// </summary>
        public double TimePerCall { get { if (calls == 0) return 0; return totalTime / calls; } }

        public DebugTimer(string timerName)
        {
            name = timerName;
            totalTime = 0;
            calls = 0;
        }

        public void Start()
        {
            watch = Stopwatch.StartNew();
        }

        public void Stop()
        {
            watch.Stop();
            calls++;
            // ElapsedMilliseconds counts only whole milliseconds, so a run shorter than one
            // millisecond adds 0.
            totalTime += watch.ElapsedMilliseconds;
        }

        public override string ToString()
        {
            return name + " " + calls + " : " + TimePerCall;
        }
    }
}
