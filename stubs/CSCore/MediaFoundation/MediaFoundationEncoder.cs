// Stand-in for CSCore's Media Foundation encoder. Media Foundation is a Windows OS component; here
// no encoder is registered, so no media types are offered and no encoder can be created.
using System;

namespace CSCore.MediaFoundation;

public class MFMediaType { }

public class MediaFoundationEncoder : IDisposable
{
    MediaFoundationEncoder() { }

    public static MFMediaType[] GetEncoderMediaTypes(Guid subType) => new MFMediaType[0];

    public static MediaFoundationEncoder CreateMP3Encoder(WaveFormat format, string fileName, int bitRate) =>
        throw new NotSupportedException("No Media Foundation MP3 encoder is registered.");

    public void Write(byte[] buffer, int offset, int count) =>
        throw new NotSupportedException("No Media Foundation encoder is registered.");

    public void Dispose() { }
}
