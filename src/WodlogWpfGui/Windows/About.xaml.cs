/*
 * Code-behind for the about window: it binds to itself to show the running assembly's version,
 * closes on the Close command, and opens the license and source pages from resource strings.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WodlogWpfGui
{
    /// <summary>
    /// Represents the about dialog window.
    /// </summary>
    public partial class About : Window
    {
        #region Construction
        public About()
        {
            InitializeComponent();
            DataContext = this;
            // The version text is read from the executing assembly's name metadata.
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        #endregion

        #region Properties
        public string Version {get;set;}
        #endregion

        #region EventHandlers
        private void CommandClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            // Closing is always allowed; marking the event handled stops the query from routing
            // further.
            e.CanExecute = true;
        }

        private void CommandClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void LicenseLink_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start hands the resource string to the shell, which opens it with the
            // default handler.
            Process.Start(Properties.Resources.WodlogLicenseUrl);
        }

        private void SourceCodeLink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Properties.Resources.WodlogSourceCodeUrl);
        }
        #endregion
    }
}
