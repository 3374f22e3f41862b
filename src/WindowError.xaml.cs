/*
 * Displays a given error message in a window that the OK button closes.
 */
using System.Windows;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowError.xaml
    /// </summary>
    public partial class WindowError : Window
    {
        public WindowError(string message)
        {
            InitializeComponent();

            // The message is shown as given, without formatting.
            text.Text = message;
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
