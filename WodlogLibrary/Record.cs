namespace WodlogLibrary
{
    /// <summary>
    /// Something a report tells: a round action or the heroes' state.
    /// </summary>
    public abstract class Record
    {
    }

    /// <summary>
    /// A record done by a unit.
    /// </summary>
    public interface IActor
    {
        Hero Actor { get; }
    }

    /// <summary>
    /// A record that uses a skill.
    /// </summary>
    public interface ISkill
    {
        Skill Skill { get; }
    }
}
