/*
 * Carries the event ID that ManaState.SendEvent checks; -1 by default.
 */
namespace Mana.GameComponent.Common
{
    /// <summary>
    /// ステートに送るイベントのパラメータ
    /// </summary>
    public class BattleStateEvParam
    {
        public int ID = -1;
    }
}
