// Stand-in for CSCore's WasapiCapture (the microphone): a background thread delivers silence at
// real-time pace, about every 100 ms.
using System;
using System.Diagnostics;
using System.Threading;

namespace CSCore.SoundIn;

public class WasapiCapture : ISoundIn, IDisposable
{
    readonly object m_lock = new object();
    Thread m_thread;
    CancellationTokenSource m_cancel;

    public WaveFormat WaveFormat { get; private set; }
    public RecordingState RecordingState { get; private set; }

    // Raised on the capture thread.
    public event EventHandler<DataAvailableEventArgs> DataAvailable;

    /// <summary>
    /// Always 44,100 Hz, 16-bit stereo here, whereas CSCore's WasapiCapture takes its format from
    /// the capture device.
    /// </summary>
    public void Initialize() => WaveFormat = new WaveFormat(44100, 16, 2);

    public void Start()
    {
        lock (m_lock)
        {
            if (WaveFormat == null)
                throw new InvalidOperationException("Call Initialize first.");
            if (RecordingState == RecordingState.Recording)
                return;
            var token = (m_cancel = new CancellationTokenSource()).Token;
            m_thread = new Thread(() => Capture(token)) { IsBackground = true, Name = "WasapiCapture stand-in" };
            RecordingState = RecordingState.Recording;
            m_thread.Start();
        }
    }

    // Waits for the capture thread unless called from it.
    public void Stop()
    {
        Thread thread;
        lock (m_lock)
        {
            if (RecordingState == RecordingState.Stopped)
                return;
            // Unlike CSCore's WasapiCapture, this stub has no Stopped event to raise when
            // recording ends.
            m_cancel.Cancel();
            thread = m_thread;
            RecordingState = RecordingState.Stopped;
        }
        if (thread != Thread.CurrentThread)
            thread.Join();
    }

    public void Dispose() => Stop();

    void Capture(CancellationToken token)
    {
        var format = WaveFormat;
        var clock = Stopwatch.StartNew();
        long sent = 0;
        while (!token.WaitHandle.WaitOne(100))
        {
            long due = format.MillisecondsToBytes(clock.Elapsed.TotalMilliseconds);
            int count = (int)(due - sent);
            sent = due;
            if (count > 0)
                DataAvailable?.Invoke(this, new DataAvailableEventArgs(new byte[count], 0, count));
        }
    }
}
