/*
 * Shows a large detail view of one card. A hand card shows its base power, toughness and cost in
 * white. A field card shows its current values, colored against the base values, with ability and
 * terrain sub windows. Initialize must run once first: it spawns the shared card view and wires it
 * so tapping the card closes the panel and tapping the description opens a skill modal. Hide plays
 * the close animation, then clears the touch guard, raises onClosed and deactivates the object.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Resource;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.BattleCardDetail
{
	public class CardDetailPanel : GameBehaviour {

		enum _Trigger
		{
			ShowStart,
			ShowLoop,
			ShowEnd,
			Hide,
			SelectStart,
			SelectEnd,
		}

		public event System.Action onClosed = () => {};

		[SerializeField]
		GameObject _cardDetailCommonPrefab;
		[SerializeField]
		Transform _cardDetailCommonParentTransform;

		[SerializeField]
		AnimatorHandler _windowAnimatorHandler;

		[SerializeField]
		CardDetailSubWindowGroup _cardDetailSubWindowGroup;

		[SerializeField]
		GameObject _skillDetailModalWindowPrefab;

		bool _isOpened;
		bool _isHighlighted;

		CardDetailCommon _cardDetailCommon;

		bool _isInitialzed;

		CardInfo _cardInfo;

		SkillDetailModalWindow _skillDetailModalWindow;

		public void Initialize()
		{
			// Repeat calls return early, so the card view is spawned and its click handlers are
			// added only once.
			if (_isInitialzed)
			{
				return;
			}

			_cardDetailSubWindowGroup.Initialize();

			_cardDetailCommon = CommonUITools.SpawnPrefab<CardDetailCommon>(
				_cardDetailCommonPrefab,
				_cardDetailCommonParentTransform,
				false //自分ではアクティブ設定をハンドリングしないため
			);
			_cardDetailCommon.onWholeCardAreaClicked += Hide;
			_cardDetailCommon.onDescriptionAreaClicked += _ShowSkillDetailModalWindow;

			_isInitialzed = true;
		}

		public void ShowHandCardDetail(HandCard handCard, bool isHighlighted = false)
		{
			//手札カード選択状態での表示に地形名詳細のポップアップは表示しない
			_cardDetailSubWindowGroup.Hide();

			// Stored so that the skill detail modal opened from the description shows this card.
			_cardInfo = handCard.GetCardInfo();

			_ShowCardDetail(_cardInfo.ID, isHighlighted);
			
			_cardDetailCommon.SetPower((int)_cardInfo.Power, Color.white);
			_cardDetailCommon.SetToughness((int)_cardInfo.Toughness, Color.white);
            _cardDetailCommon.SetCost((int)_cardInfo.Cost, Color.white);
		}

		public void ShowFieldCardDetail(
			UserCard userCard,
			List<string> abilityTextList,
			UserCard terrainUserCard)
		{
			_cardDetailSubWindowGroup.Show(abilityTextList, terrainUserCard);

			_ShowCardDetail(userCard);

			_cardInfo = userCard.CardInfo;

			// Each stat color comes from CardUtil comparing the current value with the card's base
			// value; the life color also takes the current max life into account.
			uint currentUserCardPower   = userCard.GetCurrentPower();
			Color cardPowerColor        = CardUtil.GetPowerColor(currentUserCardPower, _cardInfo.Power);

			uint currentUserCardLife    = userCard.GetCurrentLife();
			uint currentUserCardMaxLife = userCard.GetCurrentMaxLife();
			Color cardLifeColor         = CardUtil.GetLifeColor(currentUserCardLife, currentUserCardMaxLife, _cardInfo.Toughness);

			uint currentUserCardCost    = userCard.GetCost();
			Color cardCostColor         = CardUtil.GetCostColor(currentUserCardCost, _cardInfo.Cost);

			_cardDetailCommon.SetPower((int)currentUserCardPower, cardPowerColor);
			_cardDetailCommon.SetToughness((int)currentUserCardLife, cardLifeColor);
			_cardDetailCommon.SetCost((int)currentUserCardCost, cardCostColor);
		}

		void _ShowCardDetail(UserCard userCard, bool isHighlighted = false)
		{
			_ShowCardDetail(userCard.CardId, isHighlighted);
		}

		void _ShowCardDetail(uint cardId, bool isHighlighted = false)
		{
			// Lets Hide skip the close animation and the sub window teardown when the panel is not
			// shown.
			_isOpened = true;

			_isHighlighted = isHighlighted;

			UpdateViewByCardId(cardId);
	
			CachedGameObject.SetActive(true);

			_windowAnimatorHandler.Play(
				_Trigger.ShowLoop.ToString(),
				false
			);

			// The highlight glow starts only when requested, and Hide plays its matching end
			// trigger only in that case.
			if (_isHighlighted)
			{
				_cardDetailCommon.PlayGlowAnimation(
					CardDetailCommon.GlowAnimationTrigger.SelectStart,
					null
				);
			}
		}

		public void Hide() {
			if (_isOpened)
			{
				_cardDetailSubWindowGroup.Hide();

				_isOpened = false;

				if (_isHighlighted)
				{
					_isHighlighted = false;

					_cardDetailCommon.PlayGlowAnimation(
						CardDetailCommon.GlowAnimationTrigger.SelectEnd,
						null
					);
				}
			
				_windowAnimatorHandler.Play(
					_Trigger.Hide.ToString(),
					() => {
						// Runs only after the close animation finishes, before onClosed listeners
						// run and the object is deactivated.
						GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
						//クローズ時にSEなどからリソース解放したいというケースがあるため
						//クローズ時にイベントを流す
						onClosed();
						CachedGameObject.SetActive(false);
					},
					false
				);
			}

			// Checked even when the panel is already closed, because the modal is spawned as a
			// sibling under the panel's parent rather than inside it.
			if (_skillDetailModalWindow != null && _skillDetailModalWindow.IsOpen)
			{
				_skillDetailModalWindow.Hide();
			}
		}

		public void UpdateViewByCardId(uint cardId)
		{
			// カード情報を作成
			CardInfo cardInfo = CardInfo.Create(cardId);

			// 表示更新
			_cardDetailCommon.SetCard(cardInfo, ResourceManager.TextureType.Card, isCutoutVisible: true);
		}

		void _ShowSkillDetailModalWindow()
		{
			// Spawned lazily under this panel's parent on first use and reused afterwards.
			if (_skillDetailModalWindow == null)
			{
				_skillDetailModalWindow = CommonUITools.SpawnPrefab<SkillDetailModalWindow>(
                    _skillDetailModalWindowPrefab,
					CachedTransform.parent,
					true
				);
			}

			// Moved to the last sibling so it draws above the panel and its other siblings.
			_skillDetailModalWindow.CachedTransform.SetAsLastSibling();
			_skillDetailModalWindow.Show(_cardInfo);
		}

	}
}
