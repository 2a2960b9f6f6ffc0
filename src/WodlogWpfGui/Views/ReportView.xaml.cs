/*
 * Code-behind for the ReportView user control, whose constructor only loads the layout defined in
 * its markup.
 */
using System.Windows;
using System.Windows.Controls;

using WodlogWpfGui.ViewModels;

namespace WodlogWpfGui.Views
{
    /// <summary>
    /// Interaction logic for ReportView.xaml
    /// </summary>
    public partial class ReportView : UserControl
    {
        public ReportView()
        {
            InitializeComponent();
        }
    }
}
