/*
 * Gathers the manapoints each selected hero shows in attacker records, each paired with the source
 * of its record.
 */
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
            // The join drops data sets of unselected heroes, and a hero listed twice yields each
            // pair twice.
            return DataProvider
                .SelectMany(report => report.Records.OfType<AttackerData>())
                .SelectMany(data => data.DataSets, (data, set) => new { data, set })
                .Join(SelectedHeroes, e => e.set.Hero, hero => hero, (e, hero) => new ValueSourcePair<int>(e.set.Manapoints, e.data.Source));
        }
    }
}
