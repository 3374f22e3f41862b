// Stand-in for CSCore's playback types: ISoundOut, PlaybackState and PlaybackStoppedEventArgs.
using System;

namespace CSCore.SoundOut;

public enum PlaybackState { Stopped, Playing }

public interface ISoundOut : IDisposable
{
    PlaybackState PlaybackState { get; }
    IWaveSource WaveSource { get; }
    event EventHandler<PlaybackStoppedEventArgs> Stopped;
    void Initialize(IWaveSource source);
    void Play();
    void Stop();
}

public class PlaybackStoppedEventArgs : EventArgs
{
    public PlaybackStoppedEventArgs(Exception exception = null) => Exception = exception;

    public Exception Exception { get; }
}
