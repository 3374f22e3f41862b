using System.Windows;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowWait.xaml
    /// </summary>
    public partial class WindowWait : Window
    {
        /// <summary>
        /// Only a message is shown; it has no buttons, so the caller must close it.
        /// </summary>
        public WindowWait(string message)
        {
            InitializeComponent();

            text.Text = message;
        }
    }
}
