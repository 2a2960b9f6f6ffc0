/*
 * Collects every hero from every report in the data provider into a list and publishes it through
 * a change-notifying property whenever a refresh runs.
 */
using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;

namespace WodlogWpfGui.Models
{
    public class HeroListModel : ReportPoolBaseModel
    {
        private IList<Hero> _values;

        public IList<Hero> Values
        {
            get { return _values; }
            private set
            {
                _values = value;
                NotifyPropertyChanged("Values");
            }
        }

        public override void Refresh()
        {
            base.Refresh();
            // The list is rebuilt in a callback handed to RegisterOperation after the base
            // refresh, not inline, so the base class decides when Values is replaced.
            RegisterOperation(RefreshCallback);
        }

        private void RefreshCallback()
        {
            var query =
                    from report in DataProvider
                    from hero in report.HeroFactory
                    select hero;

            Values = query.ToList();
        }
    }
}
