/*
 * Runs the normal main-state entry and then gives the self user 998 more mana for debugging. One
 * logic command raises max mana by that amount and a second changes current mana by the same
 * amount. Both are queued on one invoker, executed together, and the result is played through the
 * scene controller.
 */
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.SceneParameter;

namespace Mana.GameComponent.Battle.DebugState
{
    public class BattleStateDebugMain : BattleStateMain
    {
        private BattleInfo _battleInfo;
      
        public BattleStateDebugMain()
        {
            stateName = "debugMain";
        }

        protected override void _OnBeginState(string previousPhase)
        {
            // The base entry runs first, so the turn has started and the UI is set up before the
            // mana change is applied.
            base._OnBeginState(previousPhase);
            _ChangeMana(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId, 998, true);
        }

        private void _ChangeMana(uint userId, int num, bool isIncrementMaxMana)
        {
            var battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
            var logicCommandInvoker = new LogicCommandInvoker(battleInfo);

            // When `isIncrementMaxMana` is false, only the current mana change is queued; when
            // true, the max mana command is queued ahead of it.
            if (isIncrementMaxMana)
            {
                var increaseMaxManaCommandParam = new CommandBuildIntegerInfo(CommandSource.BuildSystemCommandSource(userId),
                    CommandType.AddMaxMana.ToString(), battleInfo, new BattleTargetInfo(userId, userId), null, new int[] { num });
                logicCommandInvoker.AddCommand(LogicCommandFactory.Build(increaseMaxManaCommandParam));
            }

            var changeManaCommandBuildInfo = new ChangeManaCommandBuildInfo(CommandSource.BuildSystemCommandSource(userId), 
                battleInfo,
                new BattleTargetInfo(userId, userId), null, num);
            logicCommandInvoker.AddCommand(LogicCommandFactory.Build(changeManaCommandBuildInfo));
            // Both commands run in a single `Execute` call, and its result goes to `PlayForDebug`
            // for display.
            SceneSingleton<BattleSceneController>.Instance.PlayForDebug(logicCommandInvoker.Execute());
        }
    }
}
