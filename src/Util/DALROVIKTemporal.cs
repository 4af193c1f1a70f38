/*
 * The turn tracker. Turn takers are scheduled a number of turns ahead; when the player acts it sets
 * NextPlayerTurn, and Advance moves CurrentTurn up to it, calling every taker whose turn comes.
 * Takers that act again schedule themselves again. It also keeps the action log.
 */
using System.Collections.Generic;
using System.Linq;

using DALROVIK.Instance;

namespace DALROVIK.Util
{
    public class DALROVIKTemporal
    {
        private const int LogLength = 100;

        private SortedDictionary<int, List<IKRLTurnTaker>> schedule = new SortedDictionary<int, List<IKRLTurnTaker>>();

        public int CurrentTurn { get; private set; }

        public int NextPlayerTurn { get; set; }

        /// <summary>
        /// True while turns remain to run before the player may act.
        /// </summary>
        public bool OnHold { get { return CurrentTurn < NextPlayerTurn; } }

        public List<KeyValuePair<string, DALROVIKLogMessageType>> Log { get; private set; }

        /// <summary>
        /// Goes up on every change to Log, whose length stays the same once it is full.
        /// </summary>
        public int LogChanges { get; private set; }

        public DALROVIKTemporal()
        {
            Log = new List<KeyValuePair<string, DALROVIKLogMessageType>>();
        }

        public void ScheduleUpdate(int delayTurns, IKRLTurnTaker taker)
        {
            List<IKRLTurnTaker> takers;
            int due = CurrentTurn + delayTurns;
            if (!schedule.TryGetValue(due, out takers))
            {
                takers = new List<IKRLTurnTaker>();
                schedule.Add(due, takers);
            }
            takers.Add(taker);
        }

        public void Advance()
        {
            while (CurrentTurn < NextPlayerTurn)
            {
                CurrentTurn++;
                RunDue();
            }
        }

        private void RunDue()
        {
            while (schedule.Count > 0)
            {
                KeyValuePair<int, List<IKRLTurnTaker>> due = schedule.First();
                if (due.Key > CurrentTurn)
                {
                    return;
                }
                schedule.Remove(due.Key);
                foreach (IKRLTurnTaker taker in due.Value)
                {
                    taker.TakeTurn(this);
                }
            }
        }

        public void Reset()
        {
            schedule.Clear();
            Log.Clear();
            LogChanges++;
            CurrentTurn = 0;
            NextPlayerTurn = 0;
        }

        public void LogAction(string message, DALROVIKLogMessageType type)
        {
            Log.Add(new KeyValuePair<string, DALROVIKLogMessageType>(message, type));
            LogChanges++;
            if (Log.Count > LogLength)
            {
                Log.RemoveAt(0);
            }
        }
    }
}
