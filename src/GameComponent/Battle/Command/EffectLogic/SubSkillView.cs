/*
 * Runs a sub skill's animation as a coroutine. It builds the animation model from the ID, plays it
 * through SkillAnimationView, and yields once per frame until that view raises onNextAction or the
 * time limit passes.
 */
using Mana.Framework;
using Mana.GameComponent.Battle.BattleAnimation;
using Mana.GameComponent.Common.UI;
using Mana.Model.Battle.Command;
using Mana.Repository.MasterData;
using System.Collections;
using UnityEngine;


namespace Mana.GameComponent.Battle.Command.EffectLogic
{
	/// <summary>
	/// サブスキルを起動したときのアニメーションを制御するクラス
	/// </summary>
    public class SubSkillView
    {
		/// <summary>
		/// Upper limit in seconds on the wait, measured by summing Time.deltaTime; at 60 frames per
		/// second it ends after about 600 frames.
		/// </summary>
		private static float _MAX_ANIMATION_DURATION = 10f;  // 再生終了が取れなかったときのために

		private uint _animationID;
		private BattleUI _battleUI;
		private SubSkillLogicResultData _resultData;

        public SubSkillView(uint animationID, BattleUI battleUI, SubSkillLogicResultData resultData)
        {
			_animationID = animationID;
            _battleUI = battleUI;
			_resultData = resultData;
        }

        public IEnumerator Play()
        {
			// ID 0 means there is no animation, so the coroutine ends without waiting.
			if (_animationID == 0)
			{
				yield break;
			}

			var skillAnimationRepository = new SkillAnimationRepository();
			var skillAnimationModel = skillAnimationRepository.CreateById(_animationID);
			MANA_ASSERT.IsNotNull(skillAnimationModel, string.Format("SkillAnimationID: {0}に対応するマスタデータがありません", _animationID.ToString()));
			var subSkillView = new SkillAnimationView(
				skillAnimationModel,
			   _battleUI,
			   _resultData.battleInfo,
			    _resultData.commandSource,
				_resultData.targetValueSet,
				_resultData.returnTargetValueSet);

			var isAnimationEnd = false;
			// Attached before Play, so handlers created during playback get a delegate that
			// includes this listener. The first raise, including the null raised on a load error,
			// ends the wait.
			subSkillView.onNextAction += (e) =>
            {
                if (!isAnimationEnd)
                {
                    isAnimationEnd = true;
                }
            };
			subSkillView.Play();

			float elapsedTime = 0;
			while (!isAnimationEnd)
			{
				elapsedTime += Time.deltaTime;
				if (elapsedTime >= _MAX_ANIMATION_DURATION)
				{
					isAnimationEnd = true;
				}
				yield return null;
			}
        }
    }
}
