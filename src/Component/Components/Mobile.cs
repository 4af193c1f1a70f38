/*
 * A game component for a parent that moves: its tile position, speed, sight radius and a road-only
 * flag, all zero or false at the start. It is registered under the fixed name "Mobile" and returns
 * false for every event.
 */
using DALROVIK.AlphaBeta;

namespace DALROVIK.Component.Components
{
    public class Mobile : GameComponent
    {
        public int X { get; set; }
        public int Y { get; set; }

        public int Speed { get; set; }

        public int SightRadius { get; set; }

        public bool LimitedToRoad { get; set; }

        public Mobile(string componentId, GameObject parent) : base("Mobile", parent)
        {
            X = 0;
            Y = 0;
            Speed = 0;
            SightRadius = 0;
            LimitedToRoad = false;
        }

        public override bool Event(GameEvent e)
        {
            var eventId = e.Id;
            return false;
        }
    }
}
