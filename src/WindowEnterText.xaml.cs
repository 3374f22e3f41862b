/*
 * Asks the user for a line of text, prefilled with a default when one is given, and closes only
 * once that text is not blank. A Return key-up reaching the window acts like the save button.
 * OnClosing cancels every close, including from the title bar, while the trimmed text is empty.
 */
using System.Windows;
using System.Windows.Input;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowEnterText.xaml
    /// </summary>
    public partial class WindowEnterText : Window
    {
        public WindowEnterText(string description, string deftext)
        {
            InitializeComponent();

            text.Text = description;
            if (!string.IsNullOrEmpty(deftext))
                textbox.Text = deftext;

            textbox.Focus();
            textbox.SelectAll();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btSave_Click(this, new RoutedEventArgs());
                e.Handled = true;
            }

            base.OnKeyUp(e);
        }

        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(textbox.Text.Trim()))
                Close();
            else
            {
                textbox.SelectAll();
                textbox.Focus();
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Whitespace-only input counts as empty, so text such as "  " blocks closing.
            e.Cancel = string.IsNullOrEmpty(textbox.Text.Trim());

            base.OnClosing(e);
        }
    }
}
