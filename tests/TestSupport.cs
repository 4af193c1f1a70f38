/*
 * Shared test setup: the engine's state is static, so tests run one at a time; Init starts the
 * engine on the shipped data and Press makes the input a frame would carry for one key press.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using DALROVIK.GameStates;
using DALROVIK.Input;
using DALROVIK.Probe;
using DALROVIK.Probe.Instances;
using DALROVIK.Probe.PlanetDefs;
using DALROVIK.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DALROVIK.Tests
{
    internal static class TestSupport
    {
        public static void Init()
        {
            string docs = Path.Combine(Path.GetTempPath(), "dalrovik-tests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            DALROVIKEngine.Init(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, docs);
        }

        public static DALROVIKInput Press(DALROVIKKey key, bool shift = false, bool control = false)
        {
            DALROVIKInput input = (DALROVIKInput)FormatterServices.GetUninitializedObject(typeof(DALROVIKInput));
            input.LastKeyPress = new DALROVIKKeyPress(key, false, shift, control);
            return input;
        }

        public static DALROVIKInput NoKey()
        {
            return (DALROVIKInput)FormatterServices.GetUninitializedObject(typeof(DALROVIKInput));
        }

        // A new game on the named planet, its content loaded and its names set as the title does.
        public static ProbePlayState NewGame(string probeName, string planetName)
        {
            Init();
            RoverData.LoadContent();
            ProbeConsts.ResetScore();
            ProbeConsts.GameScore.ProbeName = probeName;
            ProbeConsts.GameScore.PlanetName = planetName;
            return new ProbePlayState(new DALROVIKGame());
        }

        // Runs n turns, as the engine does after the player acts.
        public static void Turns(int n)
        {
            DALROVIKEngine.TurnTracker.NextPlayerTurn = DALROVIKEngine.TurnTracker.CurrentTurn + n;
            DALROVIKEngine.TurnTracker.Advance();
        }

        // The tile n steps from the core toward the middle of the map (sideways: along y).
        public static DALROVIKPoint From(ProbeEntity probe, int n, bool sideways = false)
        {
            int dx = probe.Core.X < probe.Map.Width / 2 ? 1 : -1, dy = probe.Core.Y < probe.Map.Height / 2 ? 1 : -1;
            return sideways ? new DALROVIKPoint(probe.Core.X, probe.Core.Y + n * dy) : new DALROVIKPoint(probe.Core.X + n * dx, probe.Core.Y);
        }

        // Lays conduit from the core toward the middle of the map.
        public static List<DALROVIKPoint> Lay(ProbeEntity probe, int length)
        {
            List<DALROVIKPoint> tiles = Enumerable.Range(1, length).Select(i => From(probe, i)).ToList();
            tiles.ForEach(p => probe.AddConduit(p.X, p.Y));
            return tiles;
        }
    }
}
