using System;

namespace Rozhlas.Objects
{
    /// <summary>
    /// How a play is started or ended. CloseRelay closes the zone relays when the play stops.
    /// </summary>
    [Flags]
    public enum PlaySetting
    {
        None = 0,
        ShowControl = 1,
        LoopEnabled = 2,
        InRecordControl = 4,
        CloseRelay = 8
    }
}
