using System;
using System.Xml.Serialization;

namespace Rozhlas.Objects
{
    /// <summary>
    /// Bell signal pair for one period: RingBefore plays at PlayTimeStart and RingAfter at
    /// PlayTimeEnd, each as a MessageItem returned by IsReadyToPlay.
    /// </summary>
    [Serializable]
    public class RingHour
    {
        public RingHour()
        {
            RingBefore = string.Empty;
            RingAfter = string.Empty;
            Enabled = false;
            PlayTimeStart = TimeSpan.Zero;
            PlayTimeEnd = TimeSpan.Zero;
        }

        public bool Enabled { get; set; }

        [XmlIgnore]
        public TimeSpan PlayTimeStart
        {
            get { return m_playTimeStart; }
            set { m_playTimeStart = value; }
        }

        /// <summary>
        /// Times are stored as "hh:mm" text in the XML; ParseExact throws on any other shape, so a
        /// hand-edited file with seconds or a single-digit hour fails to load.
        /// </summary>
        [XmlElement("PlayTimeStart")]
        public string PlayTimeStartString
        {
            get { return PlayTimeStart.ToString("hh\\:mm"); }
            set { PlayTimeStart = TimeSpan.ParseExact(value, "hh\\:mm", System.Globalization.CultureInfo.InvariantCulture); }
        }

        [XmlIgnore]
        public TimeSpan PlayTimeEnd
        {
            get { return m_playTimeEnd; }
            set { m_playTimeEnd = value; }
        }

        [XmlElement("PlayTimeEnd")]
        public string PlayTimeEndString
        {
            get { return PlayTimeEnd.ToString("hh\\:mm"); }
            set { PlayTimeEnd = TimeSpan.ParseExact(value, "hh\\:mm", System.Globalization.CultureInfo.InvariantCulture); }
        }

        public string RingBefore { get; set; }
        public string RingAfter { get; set; }


        /// <summary>
        /// Meant to be polled about once a second: it fires when now is 0 to 2 seconds past the
        /// start or end time (three seconds of real time), and the 3-second guard on m_lastPlayTime
        /// keeps one poll window from firing twice. Returns null when disabled or not due; start
        /// wins if both times are equal.
        /// </summary>
        public MessageItem IsReadyToPlay()
        {
            if (Enabled)
            {
                var dt = DateTime.Now;
                var ts = new TimeSpan(dt.Hour, dt.Minute, dt.Second);
                if (ts.Subtract(PlayTimeStart).TotalSeconds >= 0 && ts.Subtract(PlayTimeStart).TotalSeconds <= 2 && dt.Subtract(m_lastPlayTime).TotalSeconds > 3)
                {
                    m_lastPlayTime = dt;
                    return new MessageItem() { Name = Resource.GResource.RingBefore, FilePath = RingBefore };
                }
                if (ts.Subtract(PlayTimeEnd).TotalSeconds >= 0 && ts.Subtract(PlayTimeEnd).TotalSeconds <= 2 && dt.Subtract(m_lastPlayTime).TotalSeconds > 3)
                {
                    m_lastPlayTime = dt;
                    return new MessageItem() { Name = Resource.GResource.RingAfter, FilePath = RingAfter };
                }
            }
            return null;
        }

        TimeSpan m_playTimeStart;
        TimeSpan m_playTimeEnd;
        /// <summary>
        /// Starts a day in the past so the first matching poll after creation is never suppressed.
        /// </summary>
        DateTime m_lastPlayTime = DateTime.Now.AddDays(-1);
    }
}
