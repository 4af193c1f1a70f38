/*
 * Holds one global table from action names to the key presses bound to them. Map adds bindings and
 * WasKeyPressed tests the last key press against an action's bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK.Input;

namespace DALROVIK.Input
{
    public static class DALROVIKKeyMapping
    {
        public static Dictionary<string, List<DALROVIKKeyPress>> Mapping = new Dictionary<string, List<DALROVIKKeyPress>>();

        public static void Map(string action, DALROVIKKeyPress key)
        {
            if (!Mapping.ContainsKey(action))
                Mapping.Add(action, new List<DALROVIKKeyPress>());

            // Duplicates are not filtered, and the same key may be bound to several actions.
            Mapping[action].Add(key);
        }

        public static bool WasKeyPressed(string action, DALROVIKKeyPress lastKey)
        {
            // An action that was never mapped is simply false; List.Contains compares presses with
            // DALROVIKKeyPress's Equals.
            if (Mapping.ContainsKey(action) && Mapping[action].Contains(lastKey))
            {
                return true;
            }

            return false;
        }
    }
}
