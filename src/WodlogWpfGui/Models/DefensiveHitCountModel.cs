/*
 * Counts the outcomes of attacks on the selected heroes across every report in the shared pool.
 * Each row is one skill or, when a target carries no skill, one localized attack type.
 */
using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;

namespace WodlogWpfGui.Models
{
    /// <summary>
    /// Contains the relevant hitcount performed vs defensive heroes grouped by skill/attack type.
    /// </summary>
    public class DefensiveHitCountModel : QueryBaseModel<KeyValuePair<string, int[]>>
    {
        #region Methods
        public override IEnumerable<KeyValuePair<string, int[]>> Query()
        {
            // Each row's array holds hit, dodge, block and counter counts, then deaths; for
            // example, a skill that hits selected heroes three times as Hit, Hit, Dodge with one
            // kill yields {2, 1, 0, 0, 1}. The join keeps a target once per equal entry in
            // SelectedHeroes, which must be set before the query runs.
            return from report in DataProvider
                   from attack in report.Records.OfType<Attack>()
                   from target in attack.Targets
                   join hero in SelectedHeroes on target.TargetHero equals hero
                   let key = target.Skill != null ? 
                             target.Skill.ToString() : 
                             attack.AttackType.ToLocalizedString()
                   group target
                   by key into grouped
                   select new KeyValuePair<string, int[]>(grouped.Key, new[]
                                                                    {
                                                                        grouped.Count(x => x.Success == SuccessType.Hit), 
                                                                        grouped.Count(x => x.Success == SuccessType.Dodge), 
                                                                        grouped.Count(x => x.Success == SuccessType.Block),
                                                                        grouped.Count(x => x.Success == SuccessType.Counter), 
                                                                        grouped.Count(x => x.Dead)
                                                                    });
        }
        #endregion Methods
    }
}
