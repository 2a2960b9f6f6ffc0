using System.Collections.Generic;

namespace WodlogLibrary
{
    /// <summary>
    /// A round action that attacks one or more targets with a skill.
    /// </summary>
    public class Attack : RoundAction, ISkill
    {
        #region Construction
        public Attack(Hero actor, int initiative, int actionNumber, AttackType attackType, Skill skill, int? throwValue)
            : base(actor, initiative, actionNumber)
        {
            AttackType = attackType;
            Skill = skill;
            Throw = throwValue;
            Targets = new List<Target>();
        }
        #endregion Construction

        #region Properties
        public AttackType AttackType { get; private set; }
        public Skill Skill { get; private set; }
        public int? Throw { get; private set; }
        public IList<Target> Targets { get; private set; }
        #endregion Properties
    }

    /// <summary>
    /// A unit attacked, its defence and what the attack did to it.
    /// </summary>
    public class Target
    {
        #region Construction
        public Target(Hero targetHero, Skill skill, int? throwValue, SuccessType success)
        {
            TargetHero = targetHero;
            Skill = skill;
            Throw = throwValue;
            Success = success;
            Damages = new List<DamageEntry>();
        }
        #endregion Construction

        #region Properties
        public Hero TargetHero { get; private set; }

        /// <summary>
        /// The defence skill, null where none is named.
        /// </summary>
        public Skill Skill { get; private set; }
        public int? Throw { get; private set; }
        public SuccessType Success { get; private set; }

        /// <summary>
        /// True when the target showed 0 hit points in the next status table.
        /// </summary>
        public bool Dead { get; internal set; }
        public IList<DamageEntry> Damages { get; private set; }
        #endregion Properties
    }

    /// <summary>
    /// Hit points a target lost, and those its armour absorbed.
    /// </summary>
    public class DamageEntry
    {
        #region Construction
        public DamageEntry(int damage, DamageType damageType, int? absorbed)
        {
            Damage = damage;
            DamageType = damageType;
            Absorbed = absorbed;
        }
        #endregion Construction

        #region Properties
        public int Damage { get; private set; }
        public DamageType DamageType { get; private set; }
        public int? Absorbed { get; private set; }
        #endregion Properties
    }
}
