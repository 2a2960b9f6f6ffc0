/*
 * Provides a small paste window whose paste command is enabled only while the clipboard holds
 * text, and which passes execution to the owning MainWindow's Paste method. When desktop
 * composition is on, DWM turns the whole client area into glass and the paste button is dimmed.
 * GlassHelper does the native interop, converting a WPF Thickness into the MARGINS layout that DWM
 * expects.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WodlogWpfGui
{
    /// <summary>
    /// Interaction logic for PasteHelper.xaml
    /// </summary>
    public partial class PasteHelper : Window
    {
        public PasteHelper(MainWindow mainWindow)
        {
            InitializeComponent();

            this.MainWindow = mainWindow;
        }

        public MainWindow MainWindow { get; set; }

        /// <summary>
        /// Glass is applied here rather than in the constructor because the window handle exists
        /// only after the source is initialized; GlassHelper throws on a zero handle.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // A margin of -1 on every side tells DWM to extend the frame over the entire client
            // area.
            if (GlassHelper.ExtendGlassFrame(this, new Thickness(-1)))
            {
                PasteButton.Opacity = 0.7;
            }
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking the event handled stops it routing further up the element tree.
            e.Handled = true;
            e.CanExecute = Clipboard.ContainsText();
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            MainWindow.Paste();
        }
    }

    internal class GlassHelper
    {
        [System.Runtime.InteropServices.DllImport("dwmapi.dll", PreserveSig = false)]
        static extern void DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS margins);
        [System.Runtime.InteropServices.DllImport("dwmapi.dll", PreserveSig = false)]
        static extern bool DwmIsCompositionEnabled();

        public static bool ExtendGlassFrame(Window window, Thickness margin)
        {
            // Verify OS support
            if (Environment.OSVersion.Version.Major < 6 || !DwmIsCompositionEnabled())
            {
                // Returning false leaves the window's background untouched, so the caller keeps
                // the normal look.
                return false;
            }

            IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(window).Handle;
            if (hwnd == IntPtr.Zero)
                throw new InvalidOperationException("The Window must be shown before extending glass.");

            // Set the background to transparent
            window.Background = Brushes.Transparent;
            // Both the WPF background and the HWND composition target must be transparent, or the
            // glass region would be painted over.
            System.Windows.Interop.HwndSource.FromHwnd(hwnd).CompositionTarget.BackgroundColor = Colors.Transparent;

            // Extend the Glass frame
            MARGINS margins = new MARGINS(margin);
            DwmExtendFrameIntoClientArea(hwnd, ref margins);
            return true;
        }
    }
    internal struct MARGINS
    {
        /// <summary>
        /// The casts truncate fractional device-independent values, for example 2.7 becomes 2,
        /// while -1 stays -1.
        /// </summary>
        public MARGINS(System.Windows.Thickness t)
        {
            Left = (int)t.Left;
            Right = (int)t.Right;
            Top = (int)t.Top;
            Bottom = (int)t.Bottom;
        }
        public int Left;
        public int Right;
        public int Top;
        public int Bottom;
    }
}
