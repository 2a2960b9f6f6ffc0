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
            return from report in DataProvider
                   from attack in report.Records.OfType<Attack>()
                   let attackStats = new { report, attack }
                   from target in attackStats.attack.Targets
                   let targetStats = new { attackStats, target }
                   join hero in SelectedHeroes on targetStats.target.TargetHero equals hero
                   let heroTarStats = new { targetStats, hero }
                   let key = heroTarStats.targetStats.target.Skill != null ? 
                             heroTarStats.targetStats.target.Skill.ToString() : 
                             heroTarStats.targetStats.attackStats.attack.AttackType.ToLocalizedString()
                   let heroKeyStats = new { heroTarStats, key }
                   group heroKeyStats.heroTarStats.targetStats.target
                   by heroKeyStats.key into grouped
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
