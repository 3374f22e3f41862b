using System.ComponentModel;
using System.Windows;

namespace Rozhlas
{
    public partial class WindowDocument : Window // Zobrazení dokumentu
    {
        bool m_canClose = false;
        System.Windows.Xps.Packaging.XpsDocument m_document;

        public WindowDocument()
        {
            InitializeComponent();
        }

        public void SetDocument(string filePath)
        {
            // The file is opened read-only and stays open until another one is shown or the window
            // closes; FitToWidth runs after the document is assigned so it sizes the loaded pages.
            var document = new System.Windows.Xps.Packaging.XpsDocument(filePath, System.IO.FileAccess.Read);
            docviewer.Document = document.GetFixedDocumentSequence();
            m_document?.Close();
            m_document = document;
            docviewer.FitToWidth();

        }

        public void CloseWindows()
        {
            m_canClose = true;
            Close();
        }

        public void MoveDocUp()
        {
            // Two viewer steps per call, so each outside scroll command moves twice as far.
            docviewer.MoveUp();
            docviewer.MoveUp();
        }

        public void MoveDocDown()
        {
            docviewer.MoveDown();
            docviewer.MoveDown();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            m_document?.Close();
            base.OnClosing(e);
        }
    }
}
