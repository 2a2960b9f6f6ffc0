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
                .SelectMany(report => report.Records.OfType<Attack>(), (report, attack) => new {report, attack})
                .Join(SelectedHeroes, e => e.attack.Actor, hero => hero, (e, hero) => new {e, hero})
                .SelectMany(e => e.e.attack.Targets, (e, target) => new {e, target})
                .Select(e => new {skill = e.e.e.attack.Skill, target = e.target})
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
