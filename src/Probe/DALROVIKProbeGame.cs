/*
 * The Probe game: loads the probe's content and the sounds once, maps the state names to their
 * states (each built fresh when switched to) and starts on the title.
 */
using DALROVIK.GameStates;
using DALROVIK.Probe.PlanetDefs;

namespace DALROVIK.Probe
{
    class DALROVIKProbeGame : DALROVIKGame
    {
        public DALROVIKProbeGame()
        {
            RoverData.LoadContent();

            string audio = DALROVIKEngine.Settings.CurrentAudioPath;
            DALROVIKEngine.SoundPlayer.LoadSound("BEEP", audio + "BEEP.wav");
            DALROVIKEngine.SoundPlayer.LoadSound("OPEN", audio + "OPEN.wav");
            DALROVIKEngine.SoundPlayer.LoadSound("CONDUIT_BUILD", audio + "CONDUIT_BUILD.wav");
            DALROVIKEngine.SoundPlayer.LoadSound("FIRELASER", audio + "FIRELASER.wav");
            DALROVIKEngine.SoundPlayer.LoadMusic(audio + "ambient.wav");
            DALROVIKEngine.SoundPlayer.UpdateSettings();

            States["Title"] = () => new TitleState(this);
            States["Play"] = () => new ProbePlayState(this);
            States["GameOver"] = () => new GameOverState(this);
            SwitchState("Title");
        }
    }
}
