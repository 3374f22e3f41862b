/*
 * Steps through a recording sequence: an optional signature before, the recording itself, then an
 * optional signature after. m_playListItemIndex holds the step: -1 for the before signature, 0 for
 * the recording and 1 for the after signature. GetFirstToPlay must run first to reset it before
 * IsNextToPlay and GetNextToPlay advance it. PlayStarted starts recording at step 0 and otherwise
 * shows a wait dialog, which Clear closes when the recording step begins.
 */
namespace Rozhlas.Objects
{
    public class PlayRecordItem : SignatureItem, IPlayListObject
    {
        AudioGroup m_audio;
        string m_filePath = null;
        int m_playListItemIndex = -1;
        System.Windows.Window m_waitDlg = null;

        public PlayRecordItem(AudioGroup audio, string filePath)
        {
            m_audio = audio;
            m_filePath = filePath;
        }

        public bool IsRecording { get { return (m_playListItemIndex == 0); } }

        /// <summary>
        /// At any step but 0 the wait dialog is opened with ShowDialog, which blocks here until the
        /// dialog is closed, for example by Clear.
        /// </summary>
        public void PlayStarted(Mixer.Audio audio)
        {
            if (IsRecording) m_audio.Record.StartRecord();
            else
            {
                m_waitDlg = Utils.DlgWait(audio.PlayParams.Parent, audio.Message, false);
                m_waitDlg.ShowDialog();
            }
        }

        public void Clear()
        {
            if (m_waitDlg != null)
            {
                m_waitDlg.Close();
                m_waitDlg = null;
            }
        }

        public MessageItem GetSignatureBeforePlay(Setting setting)
        {
            if (IsAnySignatureBefore)
            {
                return new MessageItem()
                {
                    Name = Rozhlas.Resource.GResource.SignatureBefore,
                    FilePath = GetSignature(setting, true)
                };
            }
            return null;
        }

        public MessageItem GetSignatureAfterPlay(Setting setting)
        {
            if (IsAnySignatureAfter)
            {
                return new MessageItem()
                {
                    Name = Rozhlas.Resource.GResource.SignatureAfter,
                    FilePath = GetSignature(setting, false)
                };
            }
            return null;
        }

        public MessageItem GetFirstToPlay(Setting setting)
        {
            // The index stays -1 while the before signature plays, so the next GetNextToPlay moves
            // it to 0 and starts the recording.
            m_playListItemIndex = -1;
            if (IsAnySignatureBefore)
            {
                return GetSignatureBeforePlay(setting);
            }
            m_playListItemIndex = 0;
            return new MessageItem()
            {
                Name = Rozhlas.Resource.GResource.Recording,
                FilePath = Rozhlas.Resource.GResource.Recording,
                Source = m_audio.RecordStart(m_filePath, true)
            };
        }

        public bool IsNextToPlay(Setting setting)
        {
            // At -1 the recording is still to come; at 0 only an after signature can follow; from
            // 1 on nothing is left.
            if (m_playListItemIndex + 1 == 0) return true;
            if (1 == m_playListItemIndex + 1 && IsAnySignatureAfter) return true;
            return false;
        }

        public MessageItem GetNextToPlay(Setting setting)
        {
            m_playListItemIndex++;
            if (m_playListItemIndex == 0)
            {
                // Closes the wait dialog that PlayStarted left open during the before signature.
                Clear();
                return new MessageItem()
                {
                    Name = Rozhlas.Resource.GResource.Recording,
                    FilePath = Rozhlas.Resource.GResource.Recording,
                    Source = m_audio.RecordStart(m_filePath, true)
                };
            }
            else if(m_playListItemIndex == 1 && IsAnySignatureAfter)
            {
                // The after signature is started on the speaker here, and a second item built the
                // same way is returned to the caller.
                m_audio.SpeakerPlay(m_audio.Speaker.PlayParams.Parent, GetSignatureAfterPlay(setting), PlaySetting.None);
                return GetSignatureAfterPlay(setting);
            }
            return null;
        }
    }
}
