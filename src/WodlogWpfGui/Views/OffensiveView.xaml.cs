/*
 * Code-behind for the offensive view; it only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using WodlogLibrary;

namespace WodlogWpfGui.Views
{
    public partial class OffensiveView : UserControl
    {
        public OffensiveView()
        {
            InitializeComponent();
        }
    }
}
