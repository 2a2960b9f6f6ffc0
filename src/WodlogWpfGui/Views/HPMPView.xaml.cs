using System.Windows.Controls;

namespace WodlogWpfGui.Views
{
    /// <summary>
    /// Interaction logic for HPMPView.xaml
    /// </summary>
    public partial class HPMPView : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the children declared in the XAML; nothing else is set up
        /// here.
        /// </summary>
        public HPMPView()
        {
            InitializeComponent();
        }
    }
}
