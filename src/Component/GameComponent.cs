/*
 * Base of the components a GameObject is made of: each has a fixed name and knows its parent.
 * Event gets the object's events and returns true when the component handled one.
 */
using DALROVIK.AlphaBeta;

namespace DALROVIK.Component
{
    public abstract class GameComponent
    {
        public string Id { get; private set; }
        public GameObject Parent { get; private set; }

        protected GameComponent(string componentId, GameObject parent)
        {
            Id = componentId;
            Parent = parent;
        }

        public virtual bool Event(GameEvent e)
        {
            return false;
        }
    }
}
