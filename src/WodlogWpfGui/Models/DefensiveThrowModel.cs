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
            return from report in DataProvider
                   from attack in report.Records.OfType<Attack>()
                   let attackStats = new { report, attack }
                   from target in attackStats.attack.Targets
                   let targetStats = new { attackStats, target }
                   join hero in SelectedHeroes on targetStats.target.TargetHero equals hero
                   where targetStats.target.Throw.HasValue
                   let heroTarStats = new { targetStats, hero }
                   let key = heroTarStats.targetStats.target.Skill != null ? 
                             heroTarStats.targetStats.target.Skill.ToString() : 
                             heroTarStats.targetStats.attackStats.attack.AttackType.ToLocalizedString()
                   let heroKeyStats = new { heroTarStats, key }
                   group heroKeyStats.heroTarStats.targetStats.target.Throw.Value
                   by heroKeyStats.key into grouped
                   select new KeyValuePair<string, double[]>(grouped.Key, new[]
                                                                    {
                                                                        (double)grouped.Min(), 
                                                                        grouped.Average(), 
                                                                        (double)grouped.Max()
                                                                    });
        }
        #endregion Methods
    }
}
