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
            var query =
                    from report in DataProvider
                    from data in report.Records.OfType<AttackerData>()
                    let dataEntry = new { report, data }
                    from set in dataEntry.data.DataSets
                    let setEntry = new { dataEntry, set }
                    let hero = setEntry.set.Hero
                    join h in SelectedHeroes on hero equals h
                    let heroEntry = new { setEntry, hero }
                    select new ValueSourcePair<int>(setEntry.set.Hitpoints, heroEntry.setEntry.dataEntry.data.Source);
            return query;
        }
    }
}
