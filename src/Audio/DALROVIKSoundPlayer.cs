/*
 * Creates an OpenAL context when built and records success in the engine's OpenAL flag, which
 * every other method checks before touching audio. Without OpenAL all loading and playback calls
 * do nothing. Named sound effects play once when sound is enabled, while a single music track
 * loops, is advanced by Update and follows the PlayMusic setting when UpdateSettings runs.
 */
using System;
using System.Collections.Generic;

namespace DALROVIK.Audio
{
	public class DALROVIKSoundPlayer : IDisposable
	{
		private OpenTK.Audio.AudioContext AC;
		private OpenTK.Audio.OpenAL.XRamExtension XRam;
		private DALROVIKSound Ambient;

		/// <summary>
		/// Call after the settings change so the music starts or stops to match them.
		/// </summary>
		public void UpdateSettings()
		{
			// Enable or disable the audio player.
			if (DALROVIKEngine.OpenAL)
			{
				if (DALROVIKEngine.Settings.PlayMusic)
				{
					// Music must already be loaded by LoadMusic, since Ambient is only assigned
					// there.
					PlayMusic();
				}
				else
				{
					StopMusic();
				}
			}
		}

		Dictionary<string, DALROVIKSound> Sounds = new Dictionary<string, DALROVIKSound>();
		
		public DALROVIKSoundPlayer()
		{
			try
			{
				AC = new OpenTK.Audio.AudioContext();
				XRam = new OpenTK.Audio.OpenAL.XRamExtension();
				// Set only after both objects are created, so a failure in either leaves audio
				// off.
				DALROVIKEngine.OpenAL = true;
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("Your OpenAL install is all messed up or not there, yo.");
				System.Console.WriteLine(ex.Message);
				DALROVIKEngine.OpenAL = false;
			}
		}

		public void LoadMusic(string fileName)
		{
			if (DALROVIKEngine.OpenAL)
			{
				Ambient = new DALROVIKSound(fileName);
			}
		}

		public void LoadSound(string name, string fileName)
		{
			if (DALROVIKEngine.OpenAL)
			{
				// Adding a name that is already loaded makes Dictionary.Add throw.
				Sounds.Add(name, new DALROVIKSound(fileName));
			}
		}

		public void Play(string name)
		{
			DALROVIKSound sound;
			// A name that was never loaded is ignored quietly.
			if (DALROVIKEngine.OpenAL 
				&& DALROVIKEngine.Settings.PlaySound 
				&& Sounds.TryGetValue(name, out sound))
			{
				sound.Play(false);
			}
		}

		public void PlayMusic()
		{
			if (DALROVIKEngine.Settings.PlayMusic && DALROVIKEngine.OpenAL)
			{
				Ambient.Play(true);
			}
		}

		public void StopMusic()
		{
			if (DALROVIKEngine.OpenAL)
			{
				if (Ambient != null) Ambient.Stop();
			}
		}

		public void Update()
		{
			if (DALROVIKEngine.OpenAL)
			{
				if (DALROVIKEngine.Settings.PlayMusic)
				{
					Ambient.Update();
				}
			}
		}

		public void Dispose()
		{
			if (DALROVIKEngine.OpenAL)
			{
				foreach (var soundPair in Sounds)
				{
					if (soundPair.Value != null) soundPair.Value.Dispose();
				}
				if (Ambient != null) Ambient.Dispose();
				
				// The context is released after the sounds are disposed.
				if (AC != null) AC.Dispose();
			}
		}
	}
}
