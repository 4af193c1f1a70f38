/*
 * Initialises the engine with the app folder and a DALROVIK folder under the user's Personal
 * folder, then installs and runs the probe game.
 */
using DALROVIK.Probe;
using System;

namespace DALROVIK
{
    class Program
    {
        static void Main(string[] args)
        {
            DALROVIKEngine.Init(AppDomain.CurrentDomain.BaseDirectory, Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\DALROVIK\\");
            DALROVIKEngine.Game = new DALROVIKProbeGame();
            DALROVIKEngine.Run("Probe Game!");
        }
    }
}
