/*
 * Plays a sub-skill's animation view unless the stored battle effect setting disables skill
 * effects. The setting is read from preferences as an int, with 0 as the default, and cast to
 * EffectSetting. The view runs as a UniRx coroutine observable whose emission sets a flag that the
 * coroutine polls each frame. The animation id comes from _GetAnimationID.
 */
using Mana.GameComponent.Battle.UI;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using PreferenceAccessor;
using System.Collections;
using UniRx;
using UnityEngine;
using Mana.GameComponent.Battle.UI.Menu;
using Mana.GameComponent.Battle.Command.EffectLogic;

namespace Mana.GameComponent.Battle.Command.Effect
{
	public class SubSkillEffectCommand : ViewCommandBase
	{
		private SubSkillLogicResultData _resultData;

		public SubSkillEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
		{
			this._resultData = (SubSkillLogicResultData)resultData;
		}

		public override IEnumerator ViewExecute()
		{
            EffectSetting effectSettings = (EffectSetting)PreferenceAccessor.PreferenceAccessor.Instance.GetInt(PlayerPreferenceKey.BattleEffectSettings.ToString(), 0);

			if (EffectSettingHelper.ShouldPlaySkillEffect(effectSettings) == false)
			{
				yield break;
			}

            var subSkillView = new SubSkillView(_GetAnimationID(), _battleUI, this._resultData);
			bool isAnimationEnd = false;

            Observable.FromCoroutine( () => subSkillView.Play(), false ).Subscribe(_ => isAnimationEnd = true);

			while (isAnimationEnd == false)
			{
                yield return null;
			}
		}
        
        /// <summary>
        /// The aura id is used only for a UserCard source with a valid aura id, AuraCheck timing
        /// and triggeredNum 0. Such a source gets auraAnimationID; the same source with
        /// triggeredNum 1, or any non-card source, gets animationID.
        /// </summary>
        private uint _GetAnimationID()
        {
            uint skillAnimationID = this._resultData.subSkill.animationID;
            uint auraAnimationID = this._resultData.subSkill.auraAnimationID;

            if(_resultData.commandSource.sourceType != ViewCommandSource.SourceType.UserCard)
            {
                return skillAnimationID;
            }

            if(this._resultData.subSkill.HasValidAuraAnimationID()
               && this._resultData.subSkill.timingType == Mana.Model.Battle.Skill.TimingType.AuraCheck
               && this._resultData.commandSource.triggeredNum == 0)
            {
                return auraAnimationID;
            }

            return skillAnimationID;
        }

	}
}
