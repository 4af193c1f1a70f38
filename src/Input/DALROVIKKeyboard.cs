/*
 * Collects the window's key-down events as DALROVIKKeyPresses, with the modifier keys held and the
 * lock states, and hands them out one at a time. The lock states are kept by toggling on each
 * press of CapsLock, NumLock and ScrollLock, starting off.
 */
using System.Collections.Generic;
using OpenTK;
using OpenTK.Input;

namespace DALROVIK.Input
{
    public class DALROVIKKeyboard
    {
        Queue<DALROVIKKeyPress> presses = new Queue<DALROVIKKeyPress>();
        bool numLock;
        bool capsLock;
        bool scrollLock;

        public DALROVIKKeyboard(GameWindow window)
        {
            window.KeyDown += OnKeyDown;
        }

        void OnKeyDown(object sender, KeyboardKeyEventArgs e)
        {
            if (!e.IsRepeat)
            {
                if (e.Key == Key.NumLock) numLock = !numLock;
                if (e.Key == Key.CapsLock) capsLock = !capsLock;
                if (e.Key == Key.ScrollLock) scrollLock = !scrollLock;
            }
            presses.Enqueue(new DALROVIKKeyPress((DALROVIKKey)e.Key, e.Alt, e.Shift, e.Control, e.IsRepeat, numLock, capsLock, scrollLock));
        }

        /// <summary>
        /// The oldest press not yet handed out, or null when there is none.
        /// </summary>
        public DALROVIKKeyPress GetKeyPress()
        {
            return presses.Count > 0 ? presses.Dequeue() : null;
        }
    }
}
