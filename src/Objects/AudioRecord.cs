/*
 * Records from a WASAPI capture device into an MP3 file and can also feed a copy of the audio to a
 * buffering source for output. SetupRecord builds the chain capture → SoundInSource → sample
 * source → peak meter → wave source. It then attaches a DataAvailable handler that drains that
 * chain into either a Media Foundation encoder or a LAME-based writer. StartRecord must follow
 * SetupRecord. Pause, Resume and PauseResume stop and restart capture while adding up elapsed
 * seconds for GetRecordTime. StopRecord disposes everything and returns the object to its unset
 * state.
 */
using System;
using System.Linq;
using CSCore.SoundIn;
using CSCore.Streams;
using CSCore;
using CSCore.MediaFoundation;
using CSCore.Codecs.MP3;

namespace Rozhlas.Objects
{
    public class AudioRecord : AudioBase
    {
        WasapiCapture m_record = null;
        SoundInSource m_soundInSource = null;
        WriteableBufferingSource m_writableBuffer;
        /// <summary>
        /// Starts empty; SetupRecord sizes it to five seconds of audio in the final format.
        /// </summary>
        byte[] m_buffer = new byte[0];

        /// <summary>
        /// Selects which writer receives audio. Only m_encoder or m_writer is created per setup.
        /// </summary>
        bool m_encoderAvailable = false;
        MP3Writer m_writer = null;
        MediaFoundationEncoder m_encoder = null;

        IWaveSource m_finalSource = null;

        /// <summary>
        /// Seconds recorded in finished segments. The running segment since m_recordStart is added
        /// on top while capture runs.
        /// </summary>
        double m_totalSeconds = 0;
        DateTime m_recordStart;

        public IWaveSource SetupRecord(string filePath, bool createOutput = false)
        {
            try
            {
                // Releases any earlier capture, writers and meter before building a new chain.
                StopRecord();

                m_record = new WasapiCapture();
                m_record.Initialize();

                m_soundInSource = new SoundInSource(m_record);
                var ss = m_soundInSource.ToSampleSource();

                var peakSource = AddPeakMeter(ss, 30);

                //add encoder

                MFMediaType[] encoders = MediaFoundationEncoder.GetEncoderMediaTypes(AudioSubTypes.MpegLayer3);
                // Media Foundation is used when the system lists any MP3 encoder media type;
                // otherwise the LAME-based writer creates the file.
                m_encoderAvailable = true;
                if (!encoders.Any())
                    m_encoderAvailable = false;

                if (m_encoderAvailable)
                {
                    // 192000 is the bit rate in bits per second.
                    m_encoder = MediaFoundationEncoder.CreateMP3Encoder(peakSource.WaveFormat, filePath, 192000);
                }
                else
                {
                    m_writer = new MP3Writer(filePath, peakSource.WaveFormat, NAudio.Lame.LAMEPreset.STANDARD);
                }

                // Reads of m_finalSource pull audio through the peak meter, so peaks update only
                // while the handler below drains it.
                m_finalSource = peakSource;

                // create some output
                if (createOutput)
                    m_writableBuffer = new WriteableBufferingSource(m_finalSource.WaveFormat, m_finalSource.WaveFormat.BytesPerSecond * 10);

                // The buffer is kept across setups when the byte rate is unchanged. At 176400
                // bytes per second it would hold 882000 bytes.
                if (m_buffer.Length != m_finalSource.WaveFormat.BytesPerSecond * 5)
                    m_buffer = new byte[m_finalSource.WaveFormat.BytesPerSecond * 5];

                // Each time capture data arrives, reads repeat until the chain returns 0. Every
                // block goes to the file and, when set, to the output buffer.
                m_soundInSource.DataAvailable += (s, e) =>
                {
                    int read;
                    while ((read = m_finalSource.Read(m_buffer, 0, m_buffer.Length)) > 0)
                    {
                        if (m_encoderAvailable)
                            m_encoder.Write(m_buffer, 0, read);
                        else
                            m_writer.Write(m_buffer, 0, read);

                        if (m_writableBuffer != null)
                            m_writableBuffer.Write(m_buffer, 0, read);
                    }
                };

            }
            catch (Exception ex)
            {
                // Frees whatever was created before the failure, then rethrows.
                StopRecord();

                throw ex;
            }

            // Null unless createOutput was set.
            return m_writableBuffer;
        }

        public void StartRecord()
        {
            // Does nothing before SetupRecord. Starting resets the elapsed time to zero.
            if (IsRecording)
            {
                m_record.Start();

                m_totalSeconds = 0;
                m_recordStart = DateTime.Now;
            }
        }

        public bool IsRecording
        {
            get
            {
                // True from setup until StopRecord, whether capturing or paused.
                return m_record != null;
            }
        }

        public bool IsStopped
        {
            get
            {
                return m_record == null || m_record.RecordingState == RecordingState.Stopped;
            }
        }

        public TimeSpan GetRecordTime()
        {
            if (IsRecording)
            {
                if (m_record.RecordingState == RecordingState.Recording)
                {
                    // Hours fold into minutes: 3725 s gives TimeSpan(0, 62, 5), which TimeSpan
                    // normalises to 1:02:05. Fractions of a second are dropped.
                    var total = (m_totalSeconds + DateTime.Now.Subtract(m_recordStart).TotalSeconds);
                    return new TimeSpan(0, (int)(total / 60), (int)(total % 60));
                }
                else
                {
                    var total = m_totalSeconds;
                    return new TimeSpan(0, (int)(total / 60), (int)(total % 60));
                }
            }

            return TimeSpan.Zero;
        }


        public bool Pause()
        {
            // Adds the running segment to m_totalSeconds so the time keeps counting across pauses.
            // Returns whether capture is still running, so a successful pause returns false.
            if (IsRecording && m_record.RecordingState == RecordingState.Recording)
            {
                m_record.Stop();

                m_totalSeconds += DateTime.Now.Subtract(m_recordStart).TotalSeconds;
            }

            return IsRecording && m_record.RecordingState == RecordingState.Recording;
        }

        public bool Resume()
        {
            // Opens a new timing segment. Returns true when capture is running afterwards.
            if (IsRecording && m_record.RecordingState == RecordingState.Stopped)
            {
                m_record.Start();

                m_recordStart = DateTime.Now;
            }

            return IsRecording && m_record.RecordingState == RecordingState.Recording;
        }

        public bool PauseResume()
        {
            // Toggles between the Pause and Resume steps with the same time bookkeeping.
            if (IsRecording)
            {
                if (m_record.RecordingState == RecordingState.Recording)
                {
                    m_record.Stop();

                    m_totalSeconds += DateTime.Now.Subtract(m_recordStart).TotalSeconds;
                }
                else
                {
                    m_record.Start();

                    m_recordStart = DateTime.Now;
                }
            }
            return IsRecording && m_record.RecordingState == RecordingState.Recording;
        }

        public void StopRecord()
        {
            if (m_record != null)
            {
                // Capture is stopped first, then the file writers are disposed to finish the MP3
                // file, then the sources. m_record is nulled last so IsRecording turns false.
                StopFilters();

                m_record.Stop();


                if (m_encoder != null)
                {
                    m_encoder.Dispose();
                    m_encoder = null;
                }

                if (m_writer != null)
                {
                    m_writer.Dispose();
                    m_writer = null;
                }

                if (m_soundInSource != null)
                {
                    m_soundInSource.Dispose();
                    m_soundInSource = null;
                }

                if (m_writableBuffer != null)
                {
                    m_writableBuffer.Dispose();
                    m_writableBuffer = null;
                }

                m_record.Dispose();
                m_record = null;
            }
        }


    }
}
