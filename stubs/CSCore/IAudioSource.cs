// Stand-in for CSCore's source interfaces and AudioSubTypes.
using System;

namespace CSCore;

// Position and Length count elements: bytes for IWaveSource, float samples for ISampleSource.
public interface IAudioSource : IDisposable
{
    WaveFormat WaveFormat { get; }
    long Position { get; set; }
    long Length { get; }
}

public interface IReadableAudioSource<T> : IAudioSource
{
    int Read(T[] buffer, int offset, int count);
}

public interface IWaveSource : IReadableAudioSource<byte> { }

public interface ISampleSource : IReadableAudioSource<float> { }

public static class AudioSubTypes
{
    public static readonly Guid MpegLayer3 = new Guid("00000055-0000-0010-8000-00aa00389b71");
}
