/*
 * A game component that holds four movement and sight flags for its parent object, all false until
 * they are set. It is registered under the fixed name "Physics", and its Event handler returns
 * false for every event.
 */
using DALROVIK.AlphaBeta;

namespace DALROVIK.Component.Components
{
    public class Physics : GameComponent
    {
        public bool Solid { get; set; }

        public bool Transparent { get; set; }

        public bool Path { get; set; }

        public bool AlwaysVisible { get; set; }

        public Physics(string componentId, GameObject parent) : base("Physics", parent)
        {
            Solid = false;
            Transparent = false;
            Path = false;
            AlwaysVisible = false;
        }

        public override bool Event(GameEvent e)
        {
            var eventId = e.Id;
            return false;
        }
    }
}
