/*
 * Computes, for each skill used in attacks on the selected heroes across all loaded reports, the
 * minimum, average and maximum of the damage those attacks dealt.
 */
using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;
using System.Collections;
using WodlogWpfGui.Properties;

namespace WodlogWpfGui.Models
{
    public class DefensiveDamageModel : QueryBaseModel<KeyValuePair<Skill, double[]>>
    {
        public override IEnumerable<KeyValuePair<Skill, double[]>> Query()
        {
            // Only hits on heroes in SelectedHeroes with damage above zero are counted. The array
            // is ordered min, average, max, so damages 4, 6 and 11 give {4, 7, 11}. The query is
            // deferred and runs again on each enumeration.
            var results = from report in DataProvider
                          from attack in report.Records.OfType<Attack>()
                          from target in attack.Targets
                          join hero in SelectedHeroes on target.TargetHero equals hero
                          from damage in target.Damages
                          where damage.Damage > 0
                          group damage.Damage by attack.Skill into grouped
                          select new KeyValuePair<Skill, double[]>(
                              grouped.Key,
                              new double[] { grouped.Min(), grouped.Average(), grouped.Max() }
                          );

            return results;
        }
    }
}
