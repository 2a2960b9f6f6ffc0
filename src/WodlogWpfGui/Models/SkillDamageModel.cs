/*
 * Summarises the damage dealt by the selected heroes' attacks across all reports, giving the
 * minimum, average and maximum for each Skill.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WodlogLibrary;

namespace WodlogWpfGui.Models
{
    public class SkillDamageModel : QueryBaseModel<KeyValuePair<Skill, double[]>>
    {
        public override IEnumerable<KeyValuePair<Skill, double[]>> Query()
        {
            // Every damage entry on every target counts separately, so damages 4, 6 and 11 for one
            // skill give {4, 7, 11}; each group holds at least one value, so Min and Average never
            // see an empty set.
            var query = from report in DataProvider
                        from attack in report.Records.OfType<Attack>()
                        join hero in SelectedHeroes on attack.Actor equals hero
                        from target in attack.Targets
                        from damage in target.Damages
                        group damage.Damage by attack.Skill into grouped
                        select new KeyValuePair<Skill, double[]>(
                                    grouped.Key,
                                    new double[] { grouped.Min(), grouped.Average(), grouped.Max() }
                               );
            return query;
        }
    }
}
