// Stand-in for CSCore's Core Audio device types. There is no real device list: the enumerator
// offers one stand-in device for every flow.
using System;
using System.Collections.ObjectModel;

namespace CSCore.CoreAudioAPI;

public enum DataFlow { Render }

[Flags]
public enum DeviceState { Active = 1 }

public class MMDevice
{
    internal MMDevice(string friendlyName, string deviceId) => (FriendlyName, DeviceID) = (friendlyName, deviceId);

    public string FriendlyName { get; }
    public string DeviceID { get; }
}

public class MMDeviceCollection : ReadOnlyCollection<MMDevice>
{
    internal MMDeviceCollection(MMDevice[] devices) : base(devices) { }
}

public class MMDeviceEnumerator : IDisposable
{
    static readonly MMDevice Device = new MMDevice("Stand-in audio output", "standin-out-0");

    public MMDeviceCollection EnumAudioEndpoints(DataFlow dataFlow, DeviceState stateMask) =>
        new MMDeviceCollection((stateMask & DeviceState.Active) != 0 ? new[] { Device } : new MMDevice[0]);

    public void Dispose() { }
}
