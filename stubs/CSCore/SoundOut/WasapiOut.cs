// Stand-in for CSCore's WasapiOut (the sound card): a background thread reads the source at
// real-time pace and discards the audio.
using System;
using System.Diagnostics;
using System.Threading;
using CSCore.CoreAudioAPI;

namespace CSCore.SoundOut;

public class WasapiOut : ISoundOut
{
    readonly object m_lock = new object();
    Thread m_thread;
    CancellationTokenSource m_cancel;

    public MMDevice Device { get; set; }
    PlaybackState PlaybackState { get; set; }
    IWaveSource WaveSource { get; set; }

    // Raised once per Play, when the source ends or Stop is called: posted to the
    // SynchronizationContext current at Play, else raised on the playback thread.
    public event EventHandler<PlaybackStoppedEventArgs> Stopped;

    public void Initialize(IWaveSource source)
    {
        Stop();
        WaveSource = source ?? throw new ArgumentNullException(nameof(source));
    }

    public void Play()
    {
        lock (m_lock)
        {
            if (WaveSource == null)
                throw new InvalidOperationException("Call Initialize first.");
            if (PlaybackState == PlaybackState.Stopped)
            {
                var cancel = m_cancel = new CancellationTokenSource();
                var (source, context) = (WaveSource, SynchronizationContext.Current);
                m_thread = new Thread(() => Run(source, cancel, context)) { IsBackground = true, Name = "WasapiOut stand-in" };
                m_thread.Start();
            }
            PlaybackState = PlaybackState.Playing;
        }
    }

    // Safe from any thread; waits up to a second for the playback thread unless called from it.
    public void Stop()
    {
        Thread thread;
        lock (m_lock)
        {
            if (m_cancel == null)
                return;
            m_cancel.Cancel();
            m_cancel = null;
            thread = m_thread;
            PlaybackState = PlaybackState.Stopped;
        }
        if (thread != Thread.CurrentThread)
            thread.Join(1000);
    }

    public void Dispose() => Stop();

    void Run(IWaveSource source, CancellationTokenSource cancel, SynchronizationContext context)
    {
        try
        {
            var format = source.WaveFormat;
            var buffer = new byte[Math.Max(format.BlockAlign, format.MillisecondsToBytes(50))];
            var clock = Stopwatch.StartNew();
            long played = 0;
            int read = 1;
            while (!cancel.IsCancellationRequested && read > 0)
            {
                read = source.Read(buffer, 0, buffer.Length);
                played += Math.Max(read, 0);
                long ahead = format.BytesToMilliseconds(played) - clock.ElapsedMilliseconds;
                if (ahead > 0)
                    cancel.Token.WaitHandle.WaitOne((int)ahead);
            }
        }
        catch (Exception)
        {
            // A failing source ends the play.
        }
        lock (m_lock)
        {
            if (m_cancel == cancel)
            {
                m_cancel = null;
                PlaybackState = PlaybackState.Stopped;
            }
        }
        var args = new PlaybackStoppedEventArgs();
        if (context != null)
            context.Post(_ => Stopped?.Invoke(this, args), null);
        else
            Stopped?.Invoke(this, args);
    }
}
