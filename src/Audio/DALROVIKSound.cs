/*
 * Loads the sample data of a RIFF/WAVE file into an OpenAL buffer tied to a single source, and
 * lets the caller play, stop and loop it. The constructor generates the buffer and source, parses
 * the file with LoadWave, picks an ALFormat from the channel count and bit depth, and uploads the
 * samples. Play binds the buffer and starts the source. Update has to be called repeatedly,
 * because looping is done by restarting the source once it has stopped. Dispose stops the source
 * and deletes both handles. Each OpenAL call sits behind DALROVIKEngine.OpenAL, so with that flag
 * off no handles exist and every method does nothing.
 */
using System.IO;
using OpenTK.Audio.OpenAL;


namespace DALROVIK.Audio
{
    internal class DALROVIKSound : System.IDisposable
    {
        /// <summary>
        /// OpenAL handles created in the constructor and released in Dispose.
        /// </summary>
        int buffer;
        int source;
        /// <summary>
        /// Scratch value that receives the source state each time it is queried.
        /// </summary>
        int state;

        string filename;

        /// <summary>
        /// Filled from the wave header through LoadWave's out parameters and used to choose the
        /// buffer format and rate.
        /// </summary>
        int channels;
        int bitsPerSample;
        int sampleRate;

        byte[] soundData;

        /// <summary>
        /// Set by Play and cleared by Stop; Update only polls the source while this is true.
        /// </summary>
        bool playing = false;
        /// <summary>
        /// Remembered from the last Play call so that Update knows whether to restart a finished
        /// source.
        /// </summary>
        bool loop = false;

        /// <summary>
        /// Single sound instance, new instance for overlaping playthrough
        /// </summary>
        /// <param name="fileName">Name of file to load</param>
        public DALROVIKSound(string fileName)
        {
            if(DALROVIKEngine.OpenAL)
            {
                buffer = AL.GenBuffer();
                source = AL.GenSource();

                // The file stream is handed to LoadWave, whose BinaryReader closes it when reading
                // ends; a missing file makes File.OpenRead throw here.
                soundData = this.LoadWave(File.OpenRead(fileName), out channels, out bitsPerSample, out sampleRate);

                // Every switch case assigns or throws, so this initial value only satisfies
                // definite assignment.
                ALFormat soundFormat = ALFormat.Mono16;
                switch (channels)
                {
                    case 1:
                    // Any bit depth other than 8 selects the 16-bit format.
                    soundFormat = bitsPerSample == 8 ? ALFormat.Mono8 : ALFormat.Mono16;
                    break;
                    case 2:
                    soundFormat = bitsPerSample == 8 ? ALFormat.Stereo8 : ALFormat.Stereo16;
                    break;
                    default:
                    throw new System.NotSupportedException("The specified sound format is not supported.");
                }
                // The whole data chunk is uploaded in one call, with the sample rate read from the
                // header.
                AL.BufferData(buffer, soundFormat, soundData, soundData.Length, sampleRate);
            }
        }

        /// <summary>
        /// Play the sound
        /// </summary>
        /// <param name="loopIt">Should it loop</param>
        public void Play(bool loopIt)
        {
            if(DALROVIKEngine.OpenAL)
            {
                // OpenAL does not allow a buffer to be attached to a playing source, so a source
                // that is still playing is stopped first; the sound then starts again from the
                // beginning.
                AL.GetSource(source, ALGetSourcei.SourceState, out state);
                if(state == (int)ALSourceState.Playing)
                    AL.SourceStop(source);

                AL.Source(source, ALSourcei.Buffer, buffer);
                AL.SourcePlay(source);
                playing = true;
                // Stored after the start so that Update can restart the source when it finishes.
                loop = loopIt;
            }
        }

        /// <summary>
        /// Stop the sound from playing if active
        /// </summary>
        public void Stop()
        {
            if(DALROVIKEngine.OpenAL)
            {
                AL.GetSource(source, ALGetSourcei.SourceState, out state);
                if(state == (int)ALSourceState.Playing)
                    AL.SourceStop(source);
                playing = false;
            }
        }
        
        /// <summary>
        /// Check the status of the buffer to determine if/when to play back the sound
        /// </summary>
        public void Update()
        {
            // Polls the source, so a looping sound restarts only as often as Update is called. A
            // finished non-looping source is stopped explicitly, while a looping one goes back
            // through Play(true), which rebinds and starts it again.
            if(playing && DALROVIKEngine.OpenAL)
            {
                AL.GetSource(source, ALGetSourcei.SourceState, out state);
                if (state != (int)ALSourceState.Playing)
                {
                    if(!loop)
                        AL.SourceStop(source);
                    else
                        Play(true);
                }
            }

        }

        public void Dispose()
        {
            if(DALROVIKEngine.OpenAL)
            {
                // The source is stopped before deletion, because the buffer attached to it cannot
                // be deleted while it is in use.
                AL.SourceStop(source);
                AL.DeleteSource(source);
                AL.DeleteBuffer(buffer);
            }
        }

        /// <summary>
        /// Load a wave file
        /// </summary>
        /// <param name="stream">waveform to operate on</param>
        /// <param name="channels">retrieved channels</param>
        /// <param name="bits">retrieved bits</param>
        /// <param name="rate">retrieved rate</param>
        /// <returns></returns>
        public byte[] LoadWave(Stream stream, out int channels, out int bits, out int rate)
        {
            // A null stream is rejected before a reader is built around it.
            if (stream == null)
                throw new System.ArgumentNullException("stream");

            // Disposing the BinaryReader also closes the stream it wraps, so the caller's stream
            // is not usable afterwards.
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // RIFF header
                string signature = new string(reader.ReadChars(4));
                if (signature != "RIFF")
                    throw new System.NotSupportedException("Specified stream is not a wave file.");

                // RIFF chunk size, skipped.
                reader.ReadInt32();

                string formType = new string(reader.ReadChars(4));
                if (formType != "WAVE")
                    throw new System.NotSupportedException("Specified stream is not a wave file.");

                // WAVE header
                string formatSignature = new string(reader.ReadChars(4));
                if (formatSignature != "fmt ")
                    throw new System.NotSupportedException("Specified wave file is not supported.");

                // Format chunk size and audio format code are skipped, so neither is checked.
                reader.ReadInt32();
                reader.ReadInt16();

                int fileChannels = reader.ReadInt16();
                int fileSampleRate = reader.ReadInt32();

                // Byte rate and block align are skipped; the format chosen later depends only on
                // channels and bits per sample.
                reader.ReadInt32();
                reader.ReadInt16();

                int fileBitsPerSample = reader.ReadInt16();

                string dataSignature = new string(reader.ReadChars(4));
                if (dataSignature != "data")
                    throw new System.NotSupportedException("Specified wave file is not supported.");

                // ReadBytes below returns fewer bytes than this when the stream ends early, and
                // the shorter array is what gets uploaded.
                int dataChunkSize = reader.ReadInt32();

                // The out values are assigned only after all signatures have passed, so a throw
                // leaves the caller with nothing.
                channels = fileChannels;
                bits = fileBitsPerSample;
                rate = fileSampleRate;

                return reader.ReadBytes(dataChunkSize);
            }
        }
    }
}
