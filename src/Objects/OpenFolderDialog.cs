/*
 * Wraps a Windows Forms folder browser: show it with ShowDialog, read Folder after it returns, and
 * call Dispose to release the browser.
 */
using System;
using System.Windows.Forms;

namespace Rozhlas.Objects
{
    /// <summary>
    /// Folder choice on the Windows Forms folder browser.
    /// </summary>
    public class OpenFolderDialog : IDisposable
    {
        readonly FolderBrowserDialog m_dialog = new FolderBrowserDialog();

        /// <summary>
        /// Folder holds whatever path the browser has selected, whatever ShowDialog returned, so
        /// check the dialog result first.
        /// </summary>
        public string Folder { get { return m_dialog.SelectedPath; } }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return m_dialog.ShowDialog(owner);
        }

        public void Dispose()
        {
            m_dialog.Dispose();
        }
    }
}
