using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;
using WodlogWpfGui.Models.Structs;

namespace WodlogWpfGui.Models
{
    public class ManapointModel : QueryBaseModel<ValueSourcePair<int>>
    {
        public override IEnumerable<ValueSourcePair<int>> Query()
        {
            return DataProvider
                .SelectMany(report => report.Records.OfType<AttackerData>(), (report, data) => new { report, data })
                .SelectMany(e => e.data.DataSets, (e, set) => new { e, set })
                .Join(SelectedHeroes, e => e.set.Hero, hero => hero, (e, hero) => new ValueSourcePair<int>(e.set.Manapoints, e.e.data.Source));
        }
    }
}
