/*
 * Shows error details in a window and lets the user send them as a form post to a bug-report
 * endpoint before the window closes.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace WodlogWpfGui
{
    /// <summary>
    /// Interaction logic for ErrorReport.xaml
    /// </summary>
    public partial class ErrorReport : Window
    {
        static Uri _uri = new Uri("http://bugreports.example/errors.php");

        public ErrorReport()
        {
            InitializeComponent();
            // Bindings in the window resolve against this instance, including ErrorDetails.
            DataContext = this;
        }

        public string ErrorDetails { get; set; }

        private void CommandClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            e.CanExecute = true;
        }
        private void CommandClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close(); 
        }

        private void Post_Click(object sender, RoutedEventArgs e)
        { 
            try
            {
                var wc = new WebClient();
                // The upload runs asynchronously and the window closes without waiting for it. The
                // client is disposed only when the upload completes.
                wc.UploadValuesAsync(_uri, new NameValueCollection {
                {"Desc", ErrorDetails}
                 }
             );
                wc.UploadValuesCompleted += (x, h) => wc.Dispose();
            }
            catch (WebException)
            {
            }

            // The window closes whether or not the post could be started.
            Close();
        }
    }
}
