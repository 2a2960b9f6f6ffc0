/*
 * Builds initiative statistics per action number for the selected heroes. Round-action records
 * from all reports are filtered to actors in SelectedHeroes, grouped by action number, and turned
 * into one labelled array of initiative statistics per group. The query runs only when the result
 * is enumerated.
 */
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

            var roundActions = from report in DataProvider
                               from ra in report.Records.OfType<WodlogLibrary.RoundAction>()
                               select ra;
            // The join keeps an action once per matching entry in SelectedHeroes, so an empty
            // selection yields no rows and a duplicated hero counts that hero's actions twice.
            var joined = from ra in roundActions
                         join hero in SelectedHeroes
                         on ra.Actor equals hero
                         select ra;

            var groupedActions = from ra in joined
                                 group ra.Initiative by ra.ActionNumber into grp
                                 select grp;

            // Array order is minimum, average, maximum and count, with count stored as a double.
            // Example: initiatives 10, 20 and 30 for action 1 give "Aktion 1" with {10, 20, 30,
            // 3}.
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
