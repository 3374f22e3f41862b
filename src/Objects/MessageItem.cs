using System;
using System.Xml.Serialization;
using CSCore;

namespace Rozhlas.Objects
{
    /// <summary>
    /// One announcement: FilePath is a MessageFile string "path;start;end;volume". Source, when
    /// set, is a live recording that is played instead of the file. As a play list object it
    /// plays only itself.
    /// </summary>
    [Serializable]
    public class MessageItem : ZoneItem, IPlayListObject, ICopyPlayObject
    {
        string m_name;
        string m_filePath;
        int m_order;

        public string Name { get => m_name; set => Set(nameof(Name), ref m_name, value); }
        public string FilePath { get => m_filePath; set => Set(nameof(FilePath), ref m_filePath, value); }

        [XmlIgnore]
        public int Order { get => m_order; set => Set(nameof(Order), ref m_order, value); }

        [XmlIgnore]
        public PlayListItem Parent { get; set; }

        [XmlIgnore]
        public IWaveSource Source { get; set; }

        public object Copy()
        {
            return new MessageItem() { Name = Name, FilePath = FilePath, Zone = Zone, Parent = Parent, Order = Order };
        }

        public void ShowInfo()
        {
            OnPropertyChanged(string.Empty);
        }

        public MessageItem GetFirstToPlay(Setting setting)
        {
            return this;
        }

        public MessageItem GetNextToPlay(Setting setting)
        {
            return null;
        }

        public bool IsNextToPlay(Setting setting)
        {
            return false;
        }

        public void PlayStarted(Audio audio)
        {
        }
    }
}
