/*
 * A game component that holds the sprite and one byte of extra render data for its parent object.
 * It is registered under the fixed name "Render" and returns false for every event.
 */
using DALROVIK.AlphaBeta;
using DALROVIK.GameData.Sprites;

namespace DALROVIK.Component.Components
{
    public class Render : GameComponent
    {
        public DALROVIKSprite Sprite { get; set; }
        public byte RenderData { get; set; }

        public Render(string componentId, GameObject parent) : base("Render", parent)
        {
            RenderData = 0;
        }

        public override bool Event(GameEvent e)
        {
            var eventId = e.Id;
            return false;
        }
    }
}
