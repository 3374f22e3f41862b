// Stand-in for CSCore's Extensions: source conversions, chaining and time positions.
using System;

namespace CSCore;

public static class Extensions
{
    public static ISampleSource ToSampleSource(this IWaveSource source) => new WaveToSampleSource(source);

    public static IWaveSource ToWaveSource(this ISampleSource source) => new SampleToWaveSource(source, 16);

    public static TResult AppendSource<TInput, TResult>(this TInput input, Func<TInput, TResult> func, out TResult outputSource)
        where TInput : IAudioSource
        where TResult : IAudioSource
    {
        outputSource = func(input);
        return outputSource;
    }

    public static void SetPosition(this IAudioSource source, TimeSpan position) =>
        source.Position = source.WaveFormat.MillisecondsToBytes(position.TotalMilliseconds) / ElementSize(source);

    public static TimeSpan GetLength(this IAudioSource source) => ToTime(source, source.Length);

    static TimeSpan ToTime(IAudioSource source, long elements) =>
        TimeSpan.FromMilliseconds(source.WaveFormat.BytesToMilliseconds(elements * ElementSize(source)));

    // A sample source counts floats and its WaveFormat is 32-bit float, so one element is 4 bytes.
    static int ElementSize(IAudioSource source) => source is ISampleSource ? source.WaveFormat.BitsPerSample / 8 : 1;
}
