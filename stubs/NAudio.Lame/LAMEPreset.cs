// Stand-in for NAudio.Lame's LAMEPreset: LAME quality presets (the stand-in writer ignores them).
namespace NAudio.Lame;

public enum LAMEPreset
{
    STANDARD = 1001
}
