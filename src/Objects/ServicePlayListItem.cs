/*
 * Builds an endless service-mode playlist from every sound file in the configured library folder
 * and its subfolders, and inserts the service record after a set number of library tracks.
 * GetFirstToPlay reloads the file list and resets the counters. GetNextToPlay then cycles through
 * the list, wrapping at its end. IsNextToPlay always answers true, so the sequence ends only when
 * GetNextToPlay returns null. Library tracks and the service record both take their volume from
 * the setting's service-mode factor.
 */
using System.Collections.Generic;
using System.IO;

namespace Rozhlas.Objects
{
    public class ServicePlayListItem : ZoneItem, IPlayListObject, ICopyPlayObject
    {
        AudioGroup m_audio;
        List<string> m_audioList = new List<string>();
        int m_currentIndex = 0;
        /// <summary>
        /// Counts down library tracks until the next service record. A start value of zero or less
        /// means the record is never inserted while the library has tracks.
        /// </summary>
        int m_currentInsert = 0;

        public ServicePlayListItem(AudioGroup audio)
        {
            m_audio = audio;            
        }

        MessageFile FormatFilePath(string filePath, float volume) { MessageFile mf = new MessageFile(filePath) { Volume = volume }; mf.Reset(); return mf; }

        MessageFile GetServiceRecord(Setting setting)
        {
            // The configured record keeps its own volume scaled by the service-mode factor, while
            // the fallback below uses the factor alone.
            MessageFile file = new MessageFile(setting.ServiceRecord);
            file.Volume *= setting.ServiceModeVolumeLink;

            if (File.Exists(file.FilePath))
                return file;

            // The fallback is a language-specific ServicePlay file next to the entry assembly.
            file = new MessageFile(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), string.Format("ServicePlay{0}.mp3", Utils.LanguageIDToString(setting.LanguageID)))) { Volume = setting.ServiceModeVolumeLink };
            if (File.Exists(file.FilePath))
                return file;

            // Null when neither file exists: service mode then goes on with the library's tracks,
            // and with an empty library it has nothing to play.
            return null;
        }
            
        public MessageItem GetFirstToPlay(Setting setting)
        {
            m_audioList.Clear();
            m_currentIndex = 0;
            m_currentInsert = setting.InsetServiceRecordAfter;

            // Each pattern in the ';'-separated filter resource is searched separately, so a file
            // matching two patterns is listed twice.
            foreach (string aFilter in Rozhlas.Resource.GResource.OpenSoundFileFilter2.Split(';'))
            {
                m_audioList.AddRange(Directory.GetFiles(setting.ServicePathLibrary, aFilter, SearchOption.AllDirectories));
            }
            if (m_audioList.Count == 0)
            {
                var record = GetServiceRecord(setting);
                return record == null ? null : new MessageItem() { Name = Rozhlas.Resource.GResource.ServicePlaying, FilePath = record.ToString() };
            }

            return new MessageItem() { Name = Rozhlas.Resource.GResource.ServicePlaying, FilePath = FormatFilePath(m_audioList[m_currentIndex], setting.ServiceModeVolumeLink).ToString() };
        }

        public MessageItem GetNextToPlay(Setting setting)
        {
            // Trace with InsetServiceRecordAfter 2: GetFirstToPlay plays track 1. The next call
            // drops the counter to 1 and plays track 2. The next drops it to 0, resets it to 3 and
            // returns the record. Two more tracks then play before the next record, so the +1
            // keeps the same two-track gap after every record.
            if (m_currentInsert > 0 || m_audioList.Count == 0)
            {
                m_currentInsert--;
                if (m_currentInsert == 0 || m_audioList.Count == 0)
                {
                    m_currentInsert = setting.InsetServiceRecordAfter + 1;
                    var record = GetServiceRecord(setting);
                    if (record != null)
                        return new MessageItem() { Name = Rozhlas.Resource.GResource.ServicePlaying, FilePath = record.ToString() };
                    // A missing record falls through to the next library track when the library
                    // has any.
                    if (m_audioList.Count == 0)
                        return null;
                }
            }
            m_currentIndex++;
            if (m_currentIndex >= m_audioList.Count)
                m_currentIndex = 0;

            return new MessageItem() { Name = Rozhlas.Resource.GResource.ServicePlaying, FilePath = FormatFilePath(m_audioList[m_currentIndex], setting.ServiceModeVolumeLink).ToString() };
        }

        public bool IsNextToPlay(Setting setting)
        {
            return true;
        }

        public void PlayStarted(Mixer.Audio audio)
        {
        }

        public object Copy()
        {
            // The copy shares the AudioGroup and Zone but not the list or counters, which
            // GetFirstToPlay rebuilds.
            return new ServicePlayListItem(m_audio){ Zone = this.Zone };
        }
    }
}
