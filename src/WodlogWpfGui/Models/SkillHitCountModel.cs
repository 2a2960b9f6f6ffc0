/*
 * Tallies, per skill used by the selected heroes, how that skill's attack targets ended. Each
 * attack adds one entry per target, and entries are grouped by skill into a five-slot count array.
 */
using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;

namespace WodlogWpfGui.Models
{
    public class SkillHitCountModel : QueryBaseModel<KeyValuePair<Skill, int[]>>
    {
        public override IEnumerable<KeyValuePair<Skill, int[]>> Query()
        {
            return DataProvider
                .SelectMany(report => report.Records.OfType<Attack>())
                .Join(SelectedHeroes, attack => attack.Actor, hero => hero, (attack, hero) => attack)
                .SelectMany(attack => attack.Targets, (attack, target) => new {skill = attack.Skill, target})
                .GroupBy(e => e.skill, e => e.target)
                .Select(grouped => new KeyValuePair<Skill, int[]>(
                                       grouped.Key,
                                       new[]{
                           grouped.Count(x => x.Success == SuccessType.Hit),
                           grouped.Count(x => x.Success == SuccessType.Miss),
                           grouped.Count(x => x.Success == SuccessType.Parry),
                           grouped.Count(x => x.Success == SuccessType.Dodge),
                           grouped.Count(x => x.Dead),
                       }));
        }
    }
}
