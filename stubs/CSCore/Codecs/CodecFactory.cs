// Stand-in for CSCore's CodecFactory: opens a WAV file (RIFF/WAVE header) or else an MP3 file.
using System;
using System.IO;
using System.Text;
using CSCore.Codecs.MP3;
using CSCore.Codecs.WAV;

namespace CSCore.Codecs;

public class CodecFactory
{
    CodecFactory() { }

    public static CodecFactory Instance { get; } = new CodecFactory();

    public IWaveSource GetCodec(string filename)
    {
        if (!File.Exists(filename))
            throw new FileNotFoundException("Audio file not found.", filename);
        var head = new byte[12];
        using (var stream = File.OpenRead(filename))
            stream.ReadAtLeast(head, head.Length, false);
        string tag = Encoding.ASCII.GetString(head);
        try
        {
            // This stub chooses only between WAV and MP3, by the file header. CSCore picks a
            // decoder by file extension and offers more formats.
            return tag.StartsWith("RIFF") && tag.EndsWith("WAVE") ? new WaveFileReader(filename) : new Mp3Decoder(filename);
        }
        catch (Exception ex)
        {
            throw new NotSupportedException("Unsupported or damaged audio file: " + filename, ex);
        }
    }
}
