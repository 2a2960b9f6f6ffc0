using System.Collections.Generic;
using System.Linq;
using System;

using WodlogWpfGui.ViewModels;

namespace WodlogWpfGui.Models
{
    /// <summary>
    /// By way of a nested grouping mechanism, this class will keep track of
    /// the minimum, average and maximum initiative per action number. It
    /// will also filter for the selected heroes.
    /// </summary>
    public class InitiativeSumModel : QueryBaseModel<KeyValuePair<string, double[]>>
    {
        #region Methods
        public override IEnumerable<KeyValuePair<string, double[]>> Query()
        {

            var foo = from report in DataProvider
                       from ra in report.Records.OfType<WodlogLibrary.RoundAction>()
                       select new { report, ra };
            var joined = from e in foo
                         join hero in SelectedHeroes
                         on e.ra.Actor equals hero
                         select new { e, hero };

            var groupedActions = from e in joined
                                 group e.e.ra.Initiative by e.e.ra.ActionNumber into grp
                                 select grp;

            var result = from grouped in groupedActions
                         select new KeyValuePair<string, double[]>("Aktion " + grouped.Key.ToString(),
                                                                   new double[] {grouped.Min(),
                                                                                 grouped.Average(),
                                                                                 grouped.Max(),
                                                                                 grouped.Count()});
            return result;
        }
        #endregion

        #region Constructors
        #endregion
    }
}
