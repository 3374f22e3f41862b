/*
 * Keeps four zones as bits 1, 2, 4 and 8 of one Zone integer, raising change notification through
 * Set on each assignment. AllZones is 15, meaning all four zones.
 */
using Rozhlas.Resource;
using System;

namespace Rozhlas.Objects
{
    [Serializable]
    public class ZoneItem : NotifyChanged, IZoneObject
    {
        int m_zone = 0;

        public static int AllZones { get { return 1 + 2 + 4 + 8; } }
        public int Zone { get => m_zone; set => Set<int>(nameof(Zone), ref m_zone, value); }

        /// <summary>
        /// The first flag sets bit 1 and each later flag doubles it, so SetZone(true, false, true)
        /// stores 5. Flags past the fourth set bits that the IsZone properties ignore.
        /// </summary>
        public void SetZone(params bool[] zones)
        {
            int z = 0;
            int c = 1;
            foreach (bool w in zones)
            {
                if (w)
                    z |= c;
                c <<= 1;
            }
            this.Zone = z;
        }

        public bool IsZone1 { get { return (this.Zone & 1) == 1; } }
        public bool IsZone2 { get { return (this.Zone & 2) == 2; } }
        public bool IsZone3 { get { return (this.Zone & 4) == 4; } }
        public bool IsZone4 { get { return (this.Zone & 8) == 8; } }

        /// <summary>
        /// With zones disabled this always returns true; with zones enabled at least one of the
        /// four bits must be set.
        /// </summary>
        public bool IsAnyZone(Setting setting)
        {
            if (!setting.IsZoneEnabled) return true;

            if (setting.IsZoneEnabled)
            {
                if (IsZone1 || IsZone2 || IsZone3 || IsZone4) return true;
            }

            return false;
        }

        public string ZoneFormatted
        {
            get
            {
                // Names are joined with spaces and the trailing space trimmed; with no zone set
                // the result is empty.
                string z = string.Empty;
                    if (IsZone1) z += GResource.Zone1 + " ";
                    if (IsZone2) z += GResource.Zone2 + " ";
                    if (IsZone3) z += GResource.Zone3 + " ";
                    if (IsZone4) z += GResource.Zone4 + " ";
                return z.Trim();
            }
        }
    }
}
