/*
 * Carries no data; the type alone identifies a turn-start event.
 */
namespace Mana.Model.Battle.Skill.TimingInfo
{
    public class OnTurnStartTimingInfo : ITimingInfo
    {
        public OnTurnStartTimingInfo()
        {
        }
    }
}
