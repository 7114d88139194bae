/*
 * None is 0 and the default; Remove is 1.
 */
namespace Mana.Model.Scenario
{
    public enum ScenarioCommandType
    {
        None = 0,
        Remove          // 登場キャラを全員退場させた状態にする
    }
}
