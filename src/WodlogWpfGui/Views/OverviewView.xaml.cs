/*
 * Shows the overview lists. Double-clicking a row whose content is a skill-to-count pair opens
 * that skill's page through WodHelper.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WodlogLibrary;

namespace WodlogWpfGui.Views
{
    public partial class OverviewView : UserControl
    {
        public OverviewView()
        {
            InitializeComponent();
        }
        private void SkillCountItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListViewItem obj = sender as ListViewItem;
            if (obj == null) return;
            // Rows with any other content type are ignored instead of being cast.
            if (!(obj.Content is KeyValuePair<Skill, int>))
                return;

            var key = ((KeyValuePair<Skill, int>)obj.Content).Key;
            WodHelper.OpenSkillPage(key.SkillName);
        }
    }
}
