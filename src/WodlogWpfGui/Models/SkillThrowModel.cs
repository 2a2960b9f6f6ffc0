/*
 * Summarizes the throw values of the selected heroes' attacks per skill as a three-element array
 * of minimum, average and maximum.
 */
using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;

namespace WodlogWpfGui.Models
{
    public class SkillThrowModel : QueryBaseModel<KeyValuePair<WodlogLibrary.Skill, double[]>>
    {
        public override IEnumerable<KeyValuePair<WodlogLibrary.Skill, double[]>> Query()
        {
            // Grouping is by skill only, so all selected heroes and reports share one entry per
            // skill; each group holds at least one value, so Min and Average always have input.
            var query =
                    from report in DataProvider
                    from attack in report.Records.OfType<Attack>()
                    join hero in SelectedHeroes on attack.Actor equals hero
                    group attack.Throw.Value by attack.Skill into grouped
                    select new KeyValuePair<Skill, double[]>(grouped.Key, new double[] { grouped.Min(), grouped.Average(), grouped.Max() });
            return query;
        }
    }
}
