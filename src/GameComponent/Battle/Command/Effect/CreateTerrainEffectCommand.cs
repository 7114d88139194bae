/*
 * Places a terrain card on the field, optionally preceded by a skill animation. If the player's
 * battle effect setting allows skill effects and the command carries a nonzero animation ID, the
 * animation is built from master data and played. The coroutine then waits until the view raises
 * onNextAction. After that, the terrain controller creates the card and the command waits for its
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Menu;
using Mana.GameComponent.Battle.UI.Terrain;
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class CreateTerrainEffectCommand : ViewCommandBase
    {
        private uint _targetUserId;
        private uint _targetFieldIndex;
        private CardInfo _cardInfo;
        private uint _skillAnimationID; // 展開演出用animation
        private BattleInfo _battleInfo;
        private BattleTargetInfo _battleTargetInfo;

        public CreateTerrainEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            var command = (CreateTerrainCommandResultData) resultData;
            _battleInfo = command.battleInfo;
            _battleTargetInfo = command.battleTargetInfo;
            // Both values come from the single target field area: the owning side's user ID and
            // its one field index.
            _targetUserId = command.battleTargetInfo.GetSingleTargetFieldArea().TargetSideUserId;
            _targetFieldIndex = command.battleTargetInfo.GetSingleTargetFieldArea().GetSingleFieldIndex();
            _cardInfo = command.CardInfo;
            _skillAnimationID = command.SkillAnimationID;
        }

        public override IEnumerator ViewExecute()
        {
            var isPlayEffect = false;
            // The setting is stored as an int in player preferences; 0 is used when nothing has
            // been saved.
            var effectSetting =
                (EffectSetting)PreferenceAccessor.PreferenceAccessor.Instance.GetInt(PlayerPreferenceKey.BattleEffectSettings.ToString(), 0);
            if (EffectSettingHelper.ShouldPlaySkillEffect(effectSetting) && _skillAnimationID != 0)
            {
                var skillAnimationRepository = new SkillAnimationRepository();
                var skillAnimationModel = skillAnimationRepository.CreateById(_skillAnimationID);
                MANA_ASSERT.IsNotNull(skillAnimationModel, $"SkillAnimationID: {_skillAnimationID}に対応するマスタデータがありません");

                var skillAnimationView = new SkillAnimationView(skillAnimationModel, _battleUI, _battleInfo,
                    _commandSource, new TargetValueSet(_battleTargetInfo, SkillType.Undef),
                    null);
                skillAnimationView.onNextAction += (e) =>
                {
                    isPlayEffect = false;
                };
                // The flag is raised before Play, so a callback fired while Play is still running
                // clears it rather than being overwritten.
                isPlayEffect = true;
                skillAnimationView.Play();
            }
            
            while (isPlayEffect)
            {
                yield return null;
            }
            
            Controller.TerrainCardController terrainController = _battleUI.GetTerrainCardController();
            Library.Animation.AnimationResult result = terrainController.Create(_cardInfo, _targetUserId, _targetFieldIndex);

            // The controller may return null, in which case there is nothing to wait for.
            while (result != null && !result.IsDone)
            {
                yield return null;
            }
        }
    }
}
