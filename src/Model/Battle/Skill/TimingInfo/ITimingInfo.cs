namespace Mana.Model.Battle.Skill.TimingInfo
{
    /// <summary>
    /// The event data handed to a trigger ability when its timing comes (a death, a turn start,
    /// a card entering the field...); each kind of event has its own class.
    /// </summary>
    public interface ITimingInfo
    {
    }
}
