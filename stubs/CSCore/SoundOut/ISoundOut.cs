// Stand-in for CSCore's playback types: ISoundOut, PlaybackState and PlaybackStoppedEventArgs.
using System;

namespace CSCore.SoundOut;

public enum PlaybackState { Stopped, Playing }

public interface ISoundOut : IDisposable
{
    event EventHandler<PlaybackStoppedEventArgs> Stopped;
    void Initialize(IWaveSource source);
    void Play();
    void Stop();
}

public class PlaybackStoppedEventArgs : EventArgs { }
