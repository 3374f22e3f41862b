// Stand-in for CSCore's SampleAggregatorBase: a sample source that passes another one through.
using System;

namespace CSCore;

public abstract class SampleAggregatorBase : ISampleSource
{
    protected SampleAggregatorBase(ISampleSource source) =>
        BaseSource = source ?? throw new ArgumentNullException(nameof(source));

    public ISampleSource BaseSource { get; }
    public WaveFormat WaveFormat => BaseSource.WaveFormat;
    public long Length => BaseSource.Length;
    public long Position { get => BaseSource.Position; set => BaseSource.Position = value; }

    public virtual int Read(float[] buffer, int offset, int count) => BaseSource.Read(buffer, offset, count);

    public void Dispose() => BaseSource.Dispose();
}
