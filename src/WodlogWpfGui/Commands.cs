/*
 * Shared routed UI commands that menus and key bindings refer to by one static instance each, with
 * display text taken from localized resources; only Clone and PasteHelper carry default key
 * gestures.
 */
using System.Windows.Input;
using WodlogWpfGui.Properties;

namespace WodlogWpfGui
{
    public static class Commands
    {
        /// <summary>
        /// Ctrl+K travels with the command itself, so any binding to Clone gets the shortcut
        /// without its own KeyBinding.
        /// </summary>
        public static readonly RoutedUICommand Clone = new RoutedUICommand(Resources.CloneWindow, "Clone", typeof(Commands), new InputGestureCollection() { new KeyGesture(Key.K, ModifierKeys.Control) });
        public static readonly RoutedUICommand PasteHelper = new RoutedUICommand(Resources.PasteHelper, "PasteHelper", typeof(Commands), new InputGestureCollection() { new KeyGesture(Key.H, ModifierKeys.Control) });
        public static readonly RoutedUICommand Exit = new RoutedUICommand(Resources.Exit, "Exit", typeof(Commands));
        public static readonly RoutedUICommand Website = new RoutedUICommand(Resources.WodlogWebsite, "Website", typeof(Commands));
        public static readonly RoutedUICommand About = new RoutedUICommand(Resources.About, "About", typeof(Commands));
    }
}
