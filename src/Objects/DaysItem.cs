/*
 * Stores the days of the week an item applies to as a bit mask in one integer, with Monday in the
 * lowest bit and Sunday in the seventh. SetDays builds the mask from booleans and writes it
 * through Days. The Is-day properties each test one bit, and DayFormatted joins the localized
 * names of the set days into a comma-separated list.
 */
using System;

namespace Rozhlas.Objects
{
    [Serializable]
    public abstract class DaysItem : ZoneItem
    {
        /// <summary>
        /// Do kterých dnů patří.
        /// Pro bool array uiožnuje 7 de facto bitů
        /// </summary>
        private int m_days;
        /// <summary>
        /// Writes go through the inherited Set helper with the property name, and SetDays also
        /// changes the mask through this setter.
        /// </summary>
        public int Days
        {
            get
            {
                return m_days;
            }
            set
            {
                Set<int>("Days", ref m_days, value);
            }
        }

        /// <summary>
        /// Nastavení pole dnů
        /// </summary>
        public void SetDays(params bool[] days)
        {
            // The first argument sets bit value 1, and each later argument doubles the value. For
            // example, SetDays(true, false, true) gives 1 | 4 = 5, which is Monday and Wednesday.
            // No day property here reads the bits for arguments past the seventh.
            int d = 0;
            int a = 1;
            foreach(bool day in days)
            {
                if(day)
                {
                    d |= a;
                }
                a *= 2;
            }
            Days = d;
        }

        public bool IsMonday
        {
            get
            {
                return (Days & 1) == 1;
            }
        }
        public bool IsTuesday
        {
            get
            {
                return (Days & 2) == 2;
            }
        }
        public bool IsWednesday
        {
            get
            {
                return (Days & 4) == 4;
            }
        }
        public bool IsThursday
        {
            get
            {
                return (Days & 8) == 8;
            }
        }
        public bool IsFriday
        {
            get
            {
                return (Days & 16) == 16;
            }
        }
        public bool IsSaturday
        {
            get
            {
                return (Days & 32) == 32;
            }
        }
        public bool IsSunday
        {
            get
            {
                return (Days & 64) == 64;
            }
        }

        public string DayFormatted
        {
            get
            {
                string r = string.Empty;

                if (IsMonday)
                {
                    r += Resource.GResource.Monday + ", ";
                }
                if (IsTuesday)
                {
                    r += Resource.GResource.Tuesday + ", ";
                }
                if (IsWednesday)
                {
                    r += Resource.GResource.Wednesday + ", ";
                }
                if (IsThursday)
                {
                    r += Resource.GResource.Thursday + ", ";
                }
                if (IsFriday)
                {
                    r += Resource.GResource.Friday + ", ";
                }
                if (IsSaturday)
                {
                    r += Resource.GResource.Saturday + ", ";
                }
                if (IsSunday)
                {
                    r += Resource.GResource.Sunday + ", ";
                }

                // Each day adds its name plus ", ", so Trim drops the final space and TrimEnd
                // drops the final comma. Mask 5 gives "Monday, Wednesday", and mask 0 gives an
                // empty string.
                return r.Trim().TrimEnd(',');
            }
        }
    }
}
