/*
 * Starts the WPF application and, when a pipe handle is passed on the command line, attaches an
 * inbound anonymous pipe.
 */
using System;
using System.IO;
using System.IO.Pipes;

namespace WodlogWpfGui
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        internal static Stream ReceivedStream { get; set; }

        [STAThread]
        public static void Main(string[] args)
        {
            // Makes WPF formatting follow the user's current culture instead of the framework's
            // default language.
            System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.FrameworkElement), new System.Windows.FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
            ReceivedStream = null;
            
            // Only the exact form "-pipe <handle>" opens the pipe; if connecting fails with
            // IOException, ReceivedStream stays null.
            if(args.Length == 2 && args[0] == "-pipe")
            {
                String pipeHandle = args[1];
                try
                {
                    ReceivedStream = new AnonymousPipeClientStream(PipeDirection.In, pipeHandle);
                }
                // Usually raised when edited report is closed and the garbage collector gets activated.
                catch (IOException) { }
            }
                    
            App app = new App();
            app.InitializeComponent();
            app.Run();
            
        }
    }
}
