/*
 * Base game: holds the current game state and switches between states by name. Subclasses fill
 * States with a constructor for each name; a state is built fresh each time it is switched to,
 * and the state left behind gets CleanUp.
 */
using System;
using System.Collections.Generic;
using DALROVIK.Input;

namespace DALROVIK
{
    public class DALROVIKGame
    {
        protected Dictionary<string, Func<DALROVIKGameState>> States = new Dictionary<string, Func<DALROVIKGameState>>();

        string stateName;

        public DALROVIKGameState State { get; private set; }

        /// <summary>
        /// Does nothing when the game is already in the named state.
        /// </summary>
        public void SwitchState(string name)
        {
            if (name == stateName)
                return;

            if (State != null)
                State.CleanUp();

            stateName = name;
            State = States[name]();
        }

        public virtual void Update(byte animationOffset, DALROVIKInput input, float time)
        {
            State.Update(animationOffset, input, time);
        }
    }
}
