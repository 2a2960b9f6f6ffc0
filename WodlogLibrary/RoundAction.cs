namespace WodlogLibrary
{
    /// <summary>
    /// An action of a unit in a round, with its initiative and action number.
    /// </summary>
    public class RoundAction : Record, IActor
    {
        #region Construction
        public RoundAction(Hero actor, int initiative, int actionNumber)
        {
            Actor = actor;
            Initiative = initiative;
            ActionNumber = actionNumber;
        }
        #endregion Construction

        #region Properties
        public Hero Actor { get; private set; }
        public int Initiative { get; private set; }
        public int ActionNumber { get; private set; }
        #endregion Properties
    }
}
