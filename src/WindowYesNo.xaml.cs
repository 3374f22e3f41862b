/*
 * A yes/no prompt showing the given question. Setting DialogResult to true or false becomes the
 * result of ShowDialog.
 */
using System.Windows;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowYesNo.xaml
    /// </summary>
    public partial class WindowYesNo : Window
    {
        public WindowYesNo(string question)
        {
            InitializeComponent();

            text.Text = question;
        }

        private void btYes_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
