using System.Collections.Generic;

namespace WodlogLibrary
{
    /// <summary>
    /// The heroes' hit and mana points as a status table shows them.
    /// </summary>
    public class AttackerData : Record
    {
        #region Construction
        public AttackerData(Source source)
        {
            Source = source;
            DataSets = new List<AttackerDataSet>();
        }
        #endregion Construction

        #region Properties
        public Source Source { get; private set; }
        public IList<AttackerDataSet> DataSets { get; private set; }
        #endregion Properties
    }

    /// <summary>
    /// One hero's row of a status table.
    /// </summary>
    public class AttackerDataSet
    {
        #region Construction
        public AttackerDataSet(Hero hero, int hitpoints, int manapoints)
        {
            Hero = hero;
            Hitpoints = hitpoints;
            Manapoints = manapoints;
        }
        #endregion Construction

        #region Properties
        public Hero Hero { get; private set; }
        public int Hitpoints { get; private set; }
        public int Manapoints { get; private set; }
        #endregion Properties
    }
}
