using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;

namespace WodlogWpfGui.Models
{
    public class SkillThrowModel : QueryBaseModel<KeyValuePair<WodlogLibrary.Skill, double[]>>
    {
        public override IEnumerable<KeyValuePair<WodlogLibrary.Skill, double[]>> Query()
        {
            var query =
                    from report in DataProvider
                    from attack in report.Records.OfType<Attack>()
                    let attackEntry = new { report, attack }
                    let hero = attackEntry.attack.Actor
                    join h in SelectedHeroes on hero equals h
                    let heroEntry = new { attackEntry, hero }
                    group heroEntry.attackEntry.attack.Throw.Value by heroEntry.attackEntry.attack.Skill into grouped
                    select new KeyValuePair<Skill, double[]>(grouped.Key, new double[] { grouped.Min(), grouped.Average(), grouped.Max() });
            return query;
        }
    }
}
