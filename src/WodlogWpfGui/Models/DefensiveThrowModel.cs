/*
 * Summarizes the throw values rolled against attacks on the selected heroes, grouped the same way
 * as the hit counts: by skill, or else by localized attack type.
 */
using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;

namespace WodlogWpfGui.Models
{
    /// <summary>
    /// Contains the relevant minMaxAvg throw values grouped by skill/attacktype.
    /// </summary>
    public class DefensiveThrowModel : QueryBaseModel<KeyValuePair<string, double[]>>
    {
        #region Methods
        public override IEnumerable<KeyValuePair<string, double[]>> Query()
        {
            // Targets without a throw are filtered out first, so each group has at least one value
            // and Min, Average and Max never see an empty sequence; throws of 10, 20 and 30 give
            // {10, 20, 30}, ordered min, average, max.
            return from report in DataProvider
                   from attack in report.Records.OfType<Attack>()
                   from target in attack.Targets
                   join hero in SelectedHeroes on target.TargetHero equals hero
                   where target.Throw.HasValue
                   let key = target.Skill != null ? 
                             target.Skill.ToString() : 
                             attack.AttackType.ToLocalizedString()
                   group target.Throw.Value
                   by key into grouped
                   select new KeyValuePair<string, double[]>(grouped.Key, new[]
                                                                    {
                                                                        grouped.Min(), 
                                                                        grouped.Average(), 
                                                                        grouped.Max()
                                                                    });
        }
        #endregion Methods
    }
}
