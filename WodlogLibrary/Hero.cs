namespace WodlogLibrary
{
    /// <summary>
    /// A unit of a report: a hero of the attacking group or a monster.
    /// </summary>
    public class Hero
    {
        #region Construction
        internal Hero(string name)
        {
            Name = name;
        }
        #endregion Construction

        #region Properties
        public string Name { get; private set; }
        #endregion Properties

        #region Methods
        public override string ToString()
        {
            return Name;
        }
        #endregion Methods
    }
}
