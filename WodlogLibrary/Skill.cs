namespace WodlogLibrary
{
    /// <summary>
    /// A skill used in an attack or a defence. Skills of equal names are
    /// equal, so that they group together.
    /// </summary>
    public class Skill
    {
        #region Construction
        public Skill(string skillName)
        {
            SkillName = skillName;
        }
        #endregion Construction

        #region Properties
        public string SkillName { get; private set; }
        #endregion Properties

        #region Methods
        public override bool Equals(object obj)
        {
            Skill other = obj as Skill;
            return other != null && other.SkillName == SkillName;
        }

        public override int GetHashCode()
        {
            return SkillName.GetHashCode();
        }

        public override string ToString()
        {
            return SkillName;
        }
        #endregion Methods
    }
}
