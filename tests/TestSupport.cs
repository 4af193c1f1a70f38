/*
 * Shared test setup: the engine's state is static, so tests run one at a time; Init starts the
 * engine on the shipped data and Press makes the input a frame would carry for one key press.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using DALROVIK.Input;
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
    }
}
