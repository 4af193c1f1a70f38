/*
 * Named debug timers: Start and Stop time a section under its name, Dump prints every timer.
 */
using System.Collections.Generic;

namespace DALROVIK.Debug
{
    public static class Debugger
    {
        private static Dictionary<string, DebugTimer> timers = new Dictionary<string, DebugTimer>();

        public static void Start(string name)
        {
            if (!timers.ContainsKey(name))
            {
                timers.Add(name, new DebugTimer(name));
            }
            timers[name].Start();
        }

        public static void Stop(string name)
        {
            timers[name].Stop();
        }

        public static void Dump()
        {
            foreach (DebugTimer timer in timers.Values)
            {
                System.Console.WriteLine(timer.ToString());
            }
        }
    }
}
