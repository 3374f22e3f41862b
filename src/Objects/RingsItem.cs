using System;
using System.Linq;

namespace Rozhlas.Objects
{
    /// <summary>
    /// School-style rings: on the selected days and zones, the hours of the selected mode ring.
    /// Every mode has the same number of hours.
    /// </summary>
    [Serializable]
    public class RingsItem : DaysItem
    {
        public const int HoursCount = 10;

        public bool Enabled { get; set; }
        public int Selected { get; set; }
        public RingMode[] Modes { get; set; }

        public RingsItem()
        {
            Modes = Resource.GResource.RingModes.Split(';')
                .Select(p => new RingMode() { Name = p, Hours = Enumerable.Range(0, HoursCount).Select(i => new RingHour()).ToArray() })
                .ToArray();
        }

        public void Copy(RingsItem other)
        {
            Enabled = other.Enabled;
            Selected = other.Selected;
            Days = other.Days;
            Zone = other.Zone;
            Modes = Utils.MakeCopy(other.Modes);
        }
    }

    [Serializable]
    public class RingMode
    {
        public string Name { get; set; }
        public RingHour[] Hours { get; set; }
    }
}
