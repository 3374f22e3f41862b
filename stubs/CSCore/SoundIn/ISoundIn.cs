// Stand-in for CSCore's capture types: ISoundIn, RecordingState and DataAvailableEventArgs.
using System;

namespace CSCore.SoundIn;

public enum RecordingState { Stopped, Recording }

public interface ISoundIn : IDisposable
{
    WaveFormat WaveFormat { get; }
    RecordingState RecordingState { get; }
    event EventHandler<DataAvailableEventArgs> DataAvailable;
    void Initialize();
    void Start();
    void Stop();
}

public class DataAvailableEventArgs : EventArgs
{
    public DataAvailableEventArgs(byte[] data, int offset, int byteCount, WaveFormat format)
    {
        Data = data;
        Offset = offset;
        ByteCount = byteCount;
        Format = format;
    }

    public byte[] Data { get; }
    public int Offset { get; }
    public int ByteCount { get; }
    public WaveFormat Format { get; }
}
