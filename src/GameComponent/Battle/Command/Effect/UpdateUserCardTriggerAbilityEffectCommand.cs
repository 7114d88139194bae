/*
 * For source cards that are not terrain, finds the field card by the command's user ID and field
 * index, then refreshes its aura-ability marker and trigger icon. The coroutine finishes in the
 * same frame without waiting.
 */
using System.Collections;

using Mana.Model.Battle.Command;

using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.GameComponent.Battle.UI;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle;
using Mana.Library.Animation;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Battle.Command.Effect
{
	// ユーザーカードのトリガー能力更新時に表示するエフェクト
	public class UpdateUserCardTriggerAbilityEffectCommand : UpdateTriggerAbilityEffectCommandBase
	{
		public UpdateUserCardTriggerAbilityEffectCommand (LogicResultDataBase resultData, BattleUI battleUI) : base (resultData, battleUI)
		{
		}

		public override IEnumerator ViewExecute ()
		{
			// ここから下の処理はエフェクトの種類に応じて変える
			if (_commandSource.cardInfo.IsTerrain ()) {
				// 地形カードの場合は何もしない
				yield break;
			}
			// どのエリアのカードに対しても対象になる場合を考慮し、
			// ユーザーカードベースでゾーンを検索する
			var fieldCardController = _battleUI.GetFieldCardController ();
			// Stored in the inherited _fieldCard; both refresh calls below act on it, so this
			// lookup must come first.
			_fieldCard = fieldCardController.GetFieldCardByUserIdAndFieldIndex (_commandSource.userId, _commandSource.fieldIndex);

			// 領域発動型アビリティを持っている場合は、領域発動型アビリティ持ちエフェクトを付ける
			_fieldCard.UpdateAuraAbilityPossessionEffect();
			// 付与されたトリガー能力のアイコンを表示
			_fieldCard.UpdateTriggerIcon ();

			yield break;
		}

	}
}
