using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;

namespace WodlogWpfGui.Models
{
    public class DamageSumModel : QueryBaseModel<KeyValuePair<WodlogLibrary.DamageType, int[]>>
    {
        public override IEnumerable<KeyValuePair<WodlogLibrary.DamageType, int[]>> Query()
        {
            var query =
                from report in DataProvider
                from attack in report.Records.OfType<Attack>()
                let attackEntry = new { report, attack }
                let hero = attackEntry.attack.Actor
                join h in SelectedHeroes on hero equals h
                let heroEntry = new { attackEntry, hero }
                from target in heroEntry.attackEntry.attack.Targets
                let targetEntry = new { heroEntry, target }
                from damage in targetEntry.target.Damages
                let damageEntry = new { targetEntry, damage }
                group damageEntry.damage by damageEntry.damage.DamageType into grouped
                select new KeyValuePair<DamageType, int[]>(grouped.Key, new int[] { grouped.Sum(x => x.Damage), grouped.Sum(x => x.Absorbed.GetValueOrDefault()) });
            return query;
        }
    }
}
