/*
 * Defines the attack, damage and success categories that a report's records carry. It also maps
 * each attack type to the phrase that opens an attack row in the report text and to a display
 * name. The parser builds its attack pattern from these phrases and finds the type again through
 * the same dictionary. It also looks up damage type text against the member names of DamageType,
 * so renaming a member or changing a phrase changes which lines the parser reads.
 */
using System.Collections.Generic;

namespace WodlogLibrary
{
    public enum AttackType
    {
        Melee,
        Ranged,
        Magic,
        Social,
        Ambush,
        ForceOfNature,
        Trap,
        Explosion,
        Disease
    }

    /// <summary>
    /// Damage types, named as the report names them (without spaces).
    /// </summary>
    public enum DamageType
    {
        Schneidschaden,
        Hiebschaden,
        Stichschaden,
        Feuerschaden,
        Eisschaden,
        Blitzschaden,
        Giftschaden,
        Säureschaden,
        HeiligerSchaden,
        Manaschaden,
        PsychologischerSchaden,
        ArkanerSchaden
    }

    public enum SuccessType
    {
        /// <summary>
        /// The parser maps every result other than Fehlschlag to Hit, so good and critical
        /// successes are not told apart here.
        /// </summary>
        Hit,
        Miss,
        Parry,
        Dodge,
        Block,
        Counter
    }

    public static class AttackTypeExtensions
    {
        #region Fields
        /// <summary>
        /// Per attack type: the verb of an attack in the report, and the
        /// German name.
        /// </summary>
        internal static readonly Dictionary<AttackType, string[]> Names = new Dictionary<AttackType, string[]>
        {
            { AttackType.Melee, new[] { "greift im Nahkampf an", "Nahkampf" } },
            { AttackType.Ranged, new[] { "greift per Fernkampf an", "Fernkampf" } },
            { AttackType.Magic, new[] { "greift magisch an", "Zauber" } },
            { AttackType.Social, new[] { "greift sozial an", "Sozial" } },
            { AttackType.Ambush, new[] { "greift hinterhältig an", "Hinterhalt" } },
            { AttackType.ForceOfNature, new[] { "wirkt als Naturgewalt auf", "Naturgewalt" } },
            { AttackType.Trap, new[] { "wird ausgelöst auf", "Falle" } },
            { AttackType.Explosion, new[] { "erwirkt eine Explosion gegen", "Explosion" } },
            { AttackType.Disease, new[] { "verseucht", "Krankheit" } }
        };
        #endregion Fields

        #region Methods
        /// <summary>
        /// The German name of the attack type.
        /// </summary>
        public static string ToLocalizedString(this AttackType type)
        {
            // Names has an entry for each of the nine members, so only a value cast from an
            // integer outside the enum makes this throw KeyNotFoundException.
            return Names[type][1];
        }
        #endregion Methods
    }
}
