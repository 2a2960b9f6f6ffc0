/*
 * Code-behind for the defensive view; it only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using WodlogLibrary;

namespace WodlogWpfGui.Views
{
    public partial class DefensiveView : UserControl
    {
        public DefensiveView()
        {
            InitializeComponent();
        }
    }
}
