// Stand-in for NAudio.Lame's LAMEPreset: LAME quality presets (the stand-in writer ignores them).
namespace NAudio.Lame;

public enum LAMEPreset
{
    ABR_8 = 8,
    ABR_128 = 128,
    ABR_320 = 320,
    STANDARD = 1001,
    EXTREME = 1002,
    INSANE = 1003,
    MEDIUM = 1006
}
