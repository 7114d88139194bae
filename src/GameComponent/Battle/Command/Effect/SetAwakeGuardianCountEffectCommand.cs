/*
 * Updates a guardian frame's awakening countdown and, when the guardian is not awake, switches it
 * to the original guardian created by id. The constructor copies the counts and ids from the
 * result and decides whether the source user is the self user. In the non-awake case, ViewExecute
 * builds a callback that changes the field guardian, guardian power, chat and menu to the original
 * guardian. ChangeAwakeningCount runs that callback through ActivateAwakeEndEffectAction, which is
 * handed the shared AnimationResult. In the awake case the result is marked done up front, so the
 * wait at the end is skipped.
 */
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.Library.Animation;
using Mana.Model.Battle.Command;
using Mana.Service.Deck;
using System;
using System.Collections;
using Mana.GameComponent.Battle.Controller;

namespace Mana.GameComponent.Battle.Command.Effect
{
  public class SetAwakeGuardianCountEffectCommand : ViewCommandBase
  {
    private uint _originalGuardianId;
    private bool _isAwakeGuardian;
    private bool _isSelf;
    private uint _nextAwakeGuardianCount;

    public SetAwakeGuardianCountEffectCommand(LogicResultDataBase resultData, BattleUI battleUI)
    : base(resultData, battleUI)
    {
      var cache = (SetAwakeGuardianCountCommandResultData)resultData;
      _originalGuardianId = cache.OriginalGuardianId;
      _isAwakeGuardian = cache.IsAwakeGuardian;
      _isSelf = resultData.battleInfo.IsSelfUser(_commandSource.userId);
      _nextAwakeGuardianCount = cache.NextAwakeGuardianCount;
    }

    public override IEnumerator ViewExecute()
    {
      var deckService = new GuardianService();
      var originalGuardian = deckService.CreateById(_originalGuardianId);
      var guardianController = _battleUI.GetGuardianController();
      var result = new AnimationResult();

      // Stays null in the awake case, so ChangeAwakeningCount gets no update callback.
      Action countDownOnAnimationUpdateAction = null;

      if (!_isAwakeGuardian)
      {
        var fieldGuardian = guardianController.GetFieldGuardianByUserId(_commandSource.userId);
        Action changeGuardianAction = () =>
        {
          fieldGuardian.ChangeGuardian(originalGuardian.GuardianModel.CharacterId);
          guardianController.DeactivateAwakeLoopEffect(_isSelf);
          var guardianPowerController = this._battleUI.GetGuardianPowerController();
          guardianPowerController.ChangeGuardianPower(originalGuardian, _isSelf);
          var chatController = this._battleUI.GetChatController();
          chatController.ChangeGuardian(originalGuardian, _isSelf);
          chatController.DeActivateGuardianTriggerSkillDetail(_isSelf);

          var menuController = this._battleUI.GetMenuController();
          menuController.ChangeGuardian(originalGuardian.GuardianModel, _isSelf);

        };
        countDownOnAnimationUpdateAction = () =>
        {
          guardianController.ActivateAwakeEndEffectAction(_isSelf, changeGuardianAction, result);
        };
      }

      else
      {
        result.Done();
      }

      var guardianFrameContainer = guardianController.GetGuardianFrameContainer(_isSelf);
      guardianFrameContainer.ChangeAwakeningCount(_nextAwakeGuardianCount, countDownOnAnimationUpdateAction);

      // The wait ends once something marks the result done; in the non-awake case only
      // ActivateAwakeEndEffectAction is given it.
      while (!result.IsDone)
      {
        yield return null;
      }
    }
  }
}
