/*
 * Asks for a line of text as a dialog, prefilled with a default when one is given. Save, or Return
 * on key-up, sets DialogResult true and closes only when the trimmed text is non-empty; otherwise
 * it reselects the text for correction. Cancel sets DialogResult false, so the caller can tell the
 * two outcomes apart.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowEnterText2.xaml
    /// </summary>
    public partial class WindowEnterText2 : Window
    {
        public WindowEnterText2(string description, string deftext)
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
                // Reuses the save check, so Enter obeys the same non-blank rule.
                btSave_Click(this, new RoutedEventArgs());
                e.Handled = true;
            }

            base.OnKeyUp(e);
        }

        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(textbox.Text.Trim()))
            {
                DialogResult = true;
                Close();
            }
            else
            {
                textbox.SelectAll();
                textbox.Focus();
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
