/*
 * Holds shared game settings: the current score, energy and turn numbers for the camera and laser
 * structures, and panel colors. All fields are public static and not readonly, so any code can
 * change them at runtime.
 */
using DALROVIK.Util;

namespace DALROVIK.Probe
{
    static class ProbeConsts
    {
        /// <summary>
        /// Stays null until ResetScore is first called.
        /// </summary>
        public static Scoring.Score GameScore;

        public static void ResetScore()
        {
            ProbeConsts.GameScore = new Scoring.Score();
        }

        public static int CAMERA_STRUCTURE_ENERGY = 30;
        public static int CAMERA_STRUCTURE_ENERGY_USE = 5;
        public static int CAMERA_STRUCTURE_TURNS = 5;

        public static int LASER_STRUCTURE_ENERGY = 50;
        public static int LASER_STRUCTURE_ENERGY_USE = 10;
        public static int LASER_STRUCTURE_TURNS = 10;

        public static DALROVIKColor PANEL_BORDER_COLOR = DALROVIKColor.Blue;
        public static DALROVIKColor PANEL_TEXT_COLOR = DALROVIKColor.Blue;
        public static DALROVIKColor PANEL_SHORTCUT_COLOR = DALROVIKColor.Yellow;
        public static DALROVIKColor PANEL_HIGHLIGHT_COLOR = DALROVIKColor.Orange;
    }
}
