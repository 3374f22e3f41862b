/*
 * Shows the version text, the time left in the demo and the installation ID, each formatted
 * through resource strings, and OK closes the window.
 */
using Rozhlas.Objects;
using Rozhlas.Resource;
using System;
using System.Windows;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowRegistration.xaml
    /// </summary>
    public partial class WindowRegistration : Window
    {
        public WindowRegistration(TimeSpan demoEnd, string installID)
        {
            InitializeComponent();
            text.Text = Utils.VersionText(GResource.Version);
            // TotalMinutes keeps the fraction, so 90 seconds passes 1.5 to the format string.
            text2.Text = string.Format(GResource.DemoEndIn, demoEnd.TotalMinutes);
            textbox2.Text = string.Format(GResource.InstallID, installID);

            textbox.Focus();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
