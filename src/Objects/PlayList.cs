using System;
using System.Collections.ObjectModel;
using System.IO;

namespace Rozhlas.Objects
{
    /// <summary>
    /// The operator's playlists, saved by Utils.Save into FileName beside the settings.
    /// </summary>
    [Serializable]
    public class PlayList
    {
        public static string FileName { get { return Path.Combine(Utils.SettingPath, "playlist.ini"); } }

        public ObservableCollection<PlayListItem> Items { get; set; } = new ObservableCollection<PlayListItem>();
    }
}
