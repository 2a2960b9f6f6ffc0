using System.Collections;
using System.Collections.Generic;

namespace WodlogLibrary
{
    /// <summary>
    /// Hands out one Hero object per unit name of a report and enumerates
    /// the heroes: the units of the attackers' status tables.
    /// </summary>
    public class HeroFactory : IEnumerable<Hero>
    {
        #region Fields
        private readonly Dictionary<string, Hero> _units = new Dictionary<string, Hero>();
        private readonly List<Hero> _heroes = new List<Hero>();
        #endregion Fields

        #region Methods
        /// <summary>
        /// Gets the unit of that name, a new one the first time.
        /// </summary>
        internal Hero GetUnit(string name)
        {
            Hero unit;
            if (!_units.TryGetValue(name, out unit))
            {
                unit = new Hero(name);
                _units.Add(name, unit);
            }
            return unit;
        }

        /// <summary>
        /// Gets the unit of that name and counts it among the heroes.
        /// </summary>
        internal Hero GetHero(string name)
        {
            Hero hero = GetUnit(name);
            if (!_heroes.Contains(hero))
            {
                _heroes.Add(hero);
            }
            return hero;
        }

        public IEnumerator<Hero> GetEnumerator()
        {
            return _heroes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion Methods
    }
}
