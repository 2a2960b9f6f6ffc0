/*
 * Totals the damage dealt by the selected heroes across all loaded reports, grouped by damage
 * type, as a two-element array per type.
 */
using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;

namespace WodlogWpfGui.Models
{
    public class DamageSumModel : QueryBaseModel<KeyValuePair<WodlogLibrary.DamageType, int[]>>
    {
        public override IEnumerable<KeyValuePair<WodlogLibrary.DamageType, int[]>> Query()
        {
            // Element 0 sums Damage and element 1 sums Absorbed, with null counted as zero; a type
            // appears only if some selected hero's attack target took damage of it.
            var query =
                from report in DataProvider
                from attack in report.Records.OfType<Attack>()
                join hero in SelectedHeroes on attack.Actor equals hero
                from target in attack.Targets
                from damage in target.Damages
                group damage by damage.DamageType into grouped
                select new KeyValuePair<DamageType, int[]>(grouped.Key, new int[] { grouped.Sum(x => x.Damage), grouped.Sum(x => x.Absorbed.GetValueOrDefault()) });
            return query;
        }
    }
}
