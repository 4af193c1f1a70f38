/*
 * Base game state that keeps a name and the owning game, with empty virtual Update and CleanUp
 * hooks for subclasses to override.
 */
using DALROVIK.Input;

namespace DALROVIK
{
    public class DALROVIKGameState
    {
        public string Name { get; private set; }

        protected DALROVIKGame Game;

        public DALROVIKGameState(string name, DALROVIKGame game)
        {
            Game = game;
            Name = name;
        }

        public virtual void Update(byte animationOffset, DALROVIKInput input, float time)
        {

        }

        public virtual void CleanUp()
        {

        }
    }
}
