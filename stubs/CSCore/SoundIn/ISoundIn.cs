// Stand-in for CSCore's capture types: ISoundIn, RecordingState and DataAvailableEventArgs.
using System;

namespace CSCore.SoundIn;

/// <summary>
/// Unlike CSCore's ISoundIn, this stub declares no Initialize, Start or Stop.
/// </summary>
public enum RecordingState { Stopped, Recording }

public interface ISoundIn
{
    WaveFormat WaveFormat { get; }
    event EventHandler<DataAvailableEventArgs> DataAvailable;
}

public class DataAvailableEventArgs : EventArgs
{
    public DataAvailableEventArgs(byte[] data, int offset, int byteCount)
    {
        Data = data;
        Offset = offset;
        ByteCount = byteCount;
    }

    public byte[] Data { get; }
    public int Offset { get; }
    public int ByteCount { get; }
}
