/*
 * Counts, for each Skill, how many skill records across all provided reports were performed by one
 * of the selected heroes.
 */
using System.Collections.Generic;
using WodlogLibrary;
using System.Linq;

namespace WodlogWpfGui.Models
{
    public class SkillCountModel : QueryBaseModel<KeyValuePair<Skill, int>>
    {
        public override IEnumerable<KeyValuePair<Skill, int>> Query()
        {
            // The join keeps only records whose actor is in SelectedHeroes, and the query is
            // deferred, so it runs only when enumerated.
            var query = from report in DataProvider
                        from skill in report.Records.OfType<ISkill>()
                        join hero in this.SelectedHeroes on (skill as IActor).Actor equals hero
                        group skill by skill.Skill into grouped
                        select new KeyValuePair<Skill, int>(
                                    grouped.Key,
                                    grouped.Count()
                               );

            return query;
        }
    }
}
