/*
 * The engine's static hub. Init builds the settings, game data, console, turn tracker and sound
 * player without opening a window. Run opens the window and, each update, reads input, runs the
 * turns that are due, updates the game and the music; each render draws the console. ShutDown
 * closes the window, which ends Run.
 */
using OpenTK;
using OpenTK.Graphics;
using DALROVIK.Audio;
using DALROVIK.Console;
using DALROVIK.GameData;
using DALROVIK.Input;
using DALROVIK.Util;

namespace DALROVIK
{
    public static class DALROVIKEngine
    {
        // Seconds each animation frame is shown; animationOffset steps once per period.
        const float AnimationPeriod = 0.25f;

        static GameWindow window;
        static float animationElapsed;
        static byte animationOffset;

        public static bool OpenAL { get; set; }

        public static bool DebugMode { get; set; }

        public static DALROVIKGame Game { get; set; }

        public static DALROVIKSettings Settings { get; private set; }

        public static DALROVIKConsole Console { get; private set; }

        public static DALROVIKTemporal TurnTracker { get; private set; }

        public static DALROVIKSoundPlayer SoundPlayer { get; private set; }

        public static void Init(string baseDirectory, string docsDirectory)
        {
            Settings = new DALROVIKSettings(baseDirectory, docsDirectory);
            Settings.LoadSettings();
            LoadedData.Load(Settings.CurrentDataFile);
            Console = new DALROVIKConsole(Settings.ScreenTileWidth, Settings.ScreenTileHeight);
            TurnTracker = new DALROVIKTemporal();
            if (SoundPlayer != null)
                SoundPlayer.Dispose();
            SoundPlayer = new DALROVIKSoundPlayer();
        }

        public static void Run(string windowTitle)
        {
            using (window = new GameWindow(Settings.ScreenPixelWidth, Settings.ScreenPixelHeight, GraphicsMode.Default, windowTitle, GameWindowFlags.FixedWindow))
            using (DALROVIKRenderer renderer = new DALROVIKRenderer(Settings))
            {
                DALROVIKInput input = new DALROVIKInput(window);

                window.UpdateFrame += (sender, e) =>
                {
                    float seconds = (float)e.Time;
                    animationElapsed += seconds;
                    while (animationElapsed >= AnimationPeriod)
                    {
                        animationElapsed -= AnimationPeriod;
                        animationOffset++;
                    }

                    input.Update();
                    TurnTracker.Advance();
                    Game.Update(animationOffset, input, seconds);
                    SoundPlayer.Update();
                };

                window.RenderFrame += (sender, e) =>
                {
                    renderer.Draw(Console, window.Width, window.Height);
                    window.SwapBuffers();
                };

                window.Run(60.0, 60.0);
            }
            window = null;
        }

        public static void ShutDown()
        {
            window.Exit();
        }

        /// <summary>
        /// Writes a line to standard output. Callers always pass false for both flags, whose
        /// meaning the callers do not show; they change nothing here.
        /// </summary>
        public static void Log(string message, bool flag1, bool flag2)
        {
            System.Console.WriteLine(message);
        }
    }
}
