using System;

namespace WodlogLibrary
{
    /// <summary>
    /// Where in a report a record stands: its level and round.
    /// </summary>
    public class Source
    {
        #region Construction
        public Source(int level, int round)
        {
            Level = level;
            Round = round;
        }
        #endregion Construction

        #region Properties
        public int Level { get; private set; }
        public int Round { get; private set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Level and round, like "L1 R2".
        /// </summary>
        public string ToShortString()
        {
            return String.Format("L{0} R{1}", Level, Round);
        }
        #endregion Methods
    }
}
