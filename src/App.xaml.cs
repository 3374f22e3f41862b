/*
 * Starts the WPF application only when Utils.IsAppRunning returns false for this assembly's name,
 * and lets callers swap the theme dictionary while the app is running.
 */
using Rozhlas.Objects;
using System;
using System.Reflection;
using System.Windows;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (Utils.IsAppRunning(Assembly.GetExecutingAssembly().GetName().Name, true))
            {
                System.Windows.Application.Current.Shutdown();
            }
            else
            {
                // StartupUri is set only in this branch, so a launch that is shut down never opens
                // MainWindow.
                StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);
            }
        }

        public void ChangeTheme(int themeid)
        {
            // Slot 0 is taken to hold the current theme; for example, themeid 2 replaces it with
            // Theme2.xaml. An empty list makes RemoveAt throw.
            Resources.MergedDictionaries.RemoveAt(0);

            var dict = new ResourceDictionary();
            dict.Source = new Uri($"Theme{themeid}.xaml", UriKind.Relative);

            Resources.MergedDictionaries.Insert(0, dict);
        }
    }
}
