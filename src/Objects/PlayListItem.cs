/*
 * Models one scheduled broadcast: a play time that is either a single moment or a time of day on
 * flagged weekdays, an ordered list of messages, and the optional before and after signatures
 * inherited from SignatureItem. A player polls IsReadyToPlay and then walks the entry with
 * GetFirstToPlay, followed by IsNextToPlay and GetNextToPlay. These three share
 * m_playListItemIndex as a cursor, so GetFirstToPlay must come first. Messages is the serialized
 * form of Items, and setting it re-parents and renumbers the messages.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Rozhlas.Objects
{
    [Serializable]
    public class PlayListItem : SignatureItem, ICopyPlayObject, IPlayListObject
    {
        public void PlayStarted(Audio audio)
        {
        }

        [XmlIgnore]
        public DateTime PlayTime
        {
            get { return m_playTime; }
            set { this.Set(nameof(PlayTime), ref m_playTime, value); }
        }

        /// <summary>
        /// Stored with minute precision, so seconds are lost on a save and load; ParseExact throws
        /// on any other layout.
        /// </summary>
        [XmlElement("PlayTime")]
        public string PlayTimeString
        {
            get { return PlayTime.ToString("dd.MM.yyyy HH:mm"); }
            set { PlayTime = DateTime.ParseExact(value, "dd.MM.yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture); }
        }
        public string Name { get { return m_name; } set { this.Set(nameof(Name), ref m_name, value); } }

        [XmlIgnore]
        public int Order { get { return m_order; } set { this.Set(nameof(Order), ref m_order, value); } }

        public string PlayTimeFormatted
        {
            get
            {
                var weekdays = DayFormatted;

                if (string.IsNullOrEmpty(weekdays.Trim()))
                    return PlayTime.ToString("HH:mm dd.MM.yyyy");
                else
                    return PlayTime.ToString("HH:mm") + " (" + weekdays + ")";
            }
        }

        public PlayListItem()
        {
            PlayTime = DateTime.MinValue;
        }

        /// <summary>
        /// Setting Messages or calling OrderItems swaps in a new collection, so a reference taken
        /// earlier stops tracking this entry.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<MessageItem> Items { get { return m_messages; } }

        public MessageItem[] Messages
        {
            get { return m_messages.ToArray(); }
            // Copies the array into a fresh collection and renumbers Order 0, 1, 2, … in array
            // order, making this entry each message's parent.
            set
            {
                m_messages = new ObservableCollection<MessageItem>(value);
                var order = 0;
                foreach (var item in m_messages)
                {
                    item.Parent = this;
                    item.Order = order;
                    order++;
                }
            }
        }

        /// <summary>
        /// With two items and both signatures the sequence is: the before-signature at index -1,
        /// item 0, item 1, the after-signature at index 2, then null at 3. Signature entries are
        /// new MessageItem objects that are not held in Items.
        /// </summary>
        public MessageItem GetFirstToPlay(Setting setting)
        {
            m_playListItemIndex = -1;

            if (IsAnySignatureBefore)
            {
                return new MessageItem() { Name = Resource.GResource.SignatureBefore, FilePath = GetSignature(setting, true) };
            }

            if (Items.Count > 0)
            {
                m_playListItemIndex = 0;
                return Items[m_playListItemIndex];
            }

            // Straight to the after-signature: the index stands past the last item.
            m_playListItemIndex = Items.Count;
            return BySignatureAfter(setting);
        }

        MessageItem BySignatureAfter(Setting setting)
        {
            if (IsAnySignatureAfter)
            {
                return new MessageItem() { Name = Resource.GResource.SignatureAfter, FilePath = GetSignature(setting, false) };
            }

            return null;
        }

        /// <summary>
        /// With two items: at index 0 the answer is true; at 1 it is true only if an
        /// after-signature exists; at 2 or beyond it is false.
        /// </summary>
        public bool IsNextToPlay(Setting setting)
        {
            if (Items.Count > m_playListItemIndex + 1)
                return true;
            if (Items.Count == m_playListItemIndex + 1 && IsAnySignatureAfter)
                return true;
            return false;
        }

        public MessageItem GetNextToPlay(Setting setting)
        {
            // The cursor advances before the checks, so starting from -1 the first call returns
            // item 0.
            m_playListItemIndex++;
            if (Items.Count > m_playListItemIndex)
                return Items[m_playListItemIndex];
            if (Items.Count == m_playListItemIndex)
            {
                return BySignatureAfter(setting);
            }
            return null;
        }

        /// <summary>
        /// Messages receives copies of each message, so the copy shares no MessageItem with this
        /// entry; its playback cursor and last-fired time start fresh.
        /// </summary>
        public object Copy()
        {
            var item = new PlayListItem()
            {
                Name = this.Name,
                PlayTime = this.PlayTime,
                Days = this.Days,
                Zone = this.Zone,
                SignatureBefore = this.SignatureBefore,
                SignatureFilePathBefore = this.SignatureFilePathBefore,
                SignatureAfter = this.SignatureAfter,
                SignatureFilePathAfter = this.SignatureFilePathAfter,
            };
            var ar = new System.Collections.Generic.List<MessageItem>();
            foreach (var mi in this.Items)
            {
                ar.Add((MessageItem)mi.Copy());
            }
            item.Messages = ar.ToArray();

            return item;
        }

        public void Add(string name, string file)
        {
            // Order equals the current count, which places the new message last.
            var mi = new MessageItem() { Name = name, FilePath = file, Parent = this, Order = m_messages.Count };
            m_messages.Add(mi);
            IsChanged = true;
            ShowInfo();
        }

        public void Remove(MessageItem message)
        {
            // Remaining messages keep their Order values, leaving a gap until OrderItems renumbers
            // them.
            m_messages.Remove(message);
            IsChanged = true;
        }

        public void ShowInfo()
        {
            foreach (var item in Items)
                item.ShowInfo();
        }

        /// <summary>
        /// OrderBy is stable, so after a reset every Order is 0 and the current sequence is kept.
        /// The Messages setter then renumbers: A(0), B(3), C(1) sort to A, C, B and become 0, 1, 2.
        /// </summary>
        public void OrderItems(bool reset = false)
        {
            if (reset)
                foreach (var item in Items)
                    item.Order = 0;

            Messages = Items.OrderBy(p => p.Order).ToArray();
        }

        /// <summary>
        /// Any exception counts as not ready. With weekday flags, only the hour and minute of
        /// PlayTime matter: 07:30 fires on a flagged day from 07:30:00 to 07:30:02. Without flags,
        /// the full date and time must be 0 to 2 seconds past. m_lastPlayTime stops one window from
        /// firing twice.
        /// </summary>
        public bool IsReadyToPlay()
        {
            try
            {
                var dtn = DateTime.Now;

                // exist weekdays
                if (Days != 0)
                {
                    if ((dtn.DayOfWeek == DayOfWeek.Monday && IsMonday) ||
                        (dtn.DayOfWeek == DayOfWeek.Tuesday && IsTuesday) ||
                        (dtn.DayOfWeek == DayOfWeek.Wednesday && IsWednesday) ||
                        (dtn.DayOfWeek == DayOfWeek.Thursday && IsThursday) ||
                        (dtn.DayOfWeek == DayOfWeek.Friday && IsFriday) ||
                        (dtn.DayOfWeek == DayOfWeek.Saturday && IsSaturday) ||
                        (dtn.DayOfWeek == DayOfWeek.Sunday && IsSunday))
                    {
                        var ptime = new TimeSpan(PlayTime.Hour, PlayTime.Minute, 0);
                        var ntime = new TimeSpan(dtn.Hour, dtn.Minute, dtn.Second);
                        if (ntime.Subtract(ptime).TotalSeconds >= 0 && ntime.Subtract(ptime).TotalSeconds <= 2 && dtn.Subtract(m_lastPlayTime).TotalSeconds > 3)
                        {
                            m_lastPlayTime = dtn;
                            return true;
                        }
                    }
                }
                else if (dtn.Subtract(PlayTime).TotalSeconds >= 0 && dtn.Subtract(PlayTime).TotalSeconds <= 2 && dtn.Subtract(m_lastPlayTime).TotalSeconds > 2)
                {
                    m_lastPlayTime = dtn;
                    return true;
                }
            }
            catch
            { }
            return false;
        }

        DateTime m_playTime;
        string m_name;
        int m_order;

        ObservableCollection<MessageItem> m_messages = new ObservableCollection<MessageItem>();

        /// <summary>
        /// Starts a day back so the first due check is not blocked by the repeat guard.
        /// </summary>
        DateTime m_lastPlayTime = DateTime.Now.AddDays(-1);

        /// <summary>
        /// The cursor is -1 for the before-signature, 0 to Count-1 for items, and Count for the
        /// after-signature.
        /// </summary>
        int m_playListItemIndex;
    }
}
