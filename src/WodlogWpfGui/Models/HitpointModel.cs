/*
 * Lists the hitpoint value of each selected hero from every attacker data set in all reports,
 * paired with that record's source.
 */
using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;
using WodlogWpfGui.Models.Structs;

namespace WodlogWpfGui.Models
{
    public class HitpointModel : QueryBaseModel<ValueSourcePair<int>>
    {
        public override IEnumerable<ValueSourcePair<int>> Query()
        {
            // A hero found in several data sets or reports yields several pairs; nothing is
            // aggregated here.
            var query =
                    from report in DataProvider
                    from data in report.Records.OfType<AttackerData>()
                    from set in data.DataSets
                    join hero in SelectedHeroes on set.Hero equals hero
                    select new ValueSourcePair<int>(set.Hitpoints, data.Source);
            return query;
        }
    }
}
