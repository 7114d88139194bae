/*
 * Switches a guardian into its awakened form on the battle screen for the side that owns the
 * command. It updates the field guardian's character, the awake loop effect, the awakening turn
 * counter, the power display, the chat panel and the menu. Every step is a direct call, so the
 * command finishes in the same frame it starts.
 */
using System.Collections;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Repository.MasterData;
using Mana.Service.Deck;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class AwakeGuardianEffectCommand : ViewCommandBase
    {
        private bool _isSelf;
        private uint _awakeTurnCount;
        private uint _guardianId;

        public AwakeGuardianEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            var awakeGuardianCommandResult = (AwakeGuardianCommandResultData) resultData;
            _guardianId = awakeGuardianCommandResult.GuardianId;
            // Decides whether the UI for the local player's side or the opponent's side is updated
            // by every call below.
            _isSelf = resultData.battleInfo.IsSelfUser(_commandSource.userId);
            _awakeTurnCount = awakeGuardianCommandResult.AwakeTrunCount;
        }

        public override IEnumerator ViewExecute()
        {
            // The service result supplies the character ID and the data given to the power, chat
            // and menu controllers. The repository lookup further down supplies the awakening
            // description and sub-name text. Both lookups use the same guardian ID.
            var guardian = new GuardianService().CreateById(_guardianId);
            var guardianController = _battleUI.GetGuardianController();
            var fieldGuardian = guardianController.GetFieldGuardianByUserId(_commandSource.userId);
            fieldGuardian.ChangeGuardian(guardian.GuardianModel.CharacterId);
            guardianController.ActivateAwakeLoopEffect(_isSelf);
            var guardianFrameContainer = guardianController.GetGuardianFrameContainer(_isSelf);
            // 覚醒発動ターンのカウント
            guardianFrameContainer.ActivateAwakeningCountContainer(_awakeTurnCount);
            // 覚醒後のパワーを表示する
            var guardianPowerController = _battleUI.GetGuardianPowerController();
            guardianPowerController.ChangeGuardianPower(guardian, _isSelf);
            // チャット画面
            var chatController = _battleUI.GetChatController();
            chatController.ChangeGuardian(guardian, _isSelf);
            var guardianModel = new GuardianRepository(MasterContextMap.Default).CreateById(_guardianId);
            chatController.ActivateGuardianTriggerSkillDetail(guardianModel.AwakeningAbilityDescription,
                guardianModel.SubName, _isSelf);
            var menuController = _battleUI.GetMenuController();
            menuController.ChangeGuardian(guardian.GuardianModel, _isSelf);
            yield break;
        }
    }
}
