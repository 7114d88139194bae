/*
 * Groups the ability and terrain sub windows shown beside a field card's detail. Show fills both
 * windows and stacks the terrain window 8 units above the ability window. It also keeps the
 * terrain card's name and its referred cards and keywords for the skill detail modal, which opens
 * when the terrain description is tapped. Initialize must run before Show so that tap is wired.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Library.Animation;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.BattleCardDetail
{
	public class CardDetailSubWindowGroup : GameBehaviour {

		[SerializeField]
		AbilitySubWindow _abilitySubWindow;

		[SerializeField]
		TerrainSubWindow _terrainSubWindow;

		[SerializeField]
		GameObject _skillDetailModalWindowPrefab;

		string                         _skillDetailSubjectText;
		List<CardInfo>                 _referredCardInfoList;
		List<ReferredKeywordInfo>      _referredKeywordInfoList;

		SkillDetailModalWindow _skillDetailModalWindow;

		#region LifeCycle

		public void Initialize()
		{
			_abilitySubWindow.Initialize();
			
			_terrainSubWindow.onDescriptionAreaClicked += _ShowSkillDetailModalWindow;
		}

		#endregion


		public void Show(List<string> textList, UserCard terrainUserCard)
		{
			CachedGameObject.SetActive(true);

			_abilitySubWindow.SetTextList(textList);

            var abilityRectTransform = _abilitySubWindow.CachedTransform as RectTransform;

            _terrainSubWindow.SetTerrain(terrainUserCard);

            var terrainRectTransform = _terrainSubWindow.CachedTransform as RectTransform;

            // The ability window sits at y 6 when empty and at y -144 otherwise, so the terrain
            // window lands at 14 or at -136.
            terrainRectTransform.anchoredPosition = new Vector2(0, abilityRectTransform.anchoredPosition.y + 8);
            
			// With no terrain, the previous terrain's subject and lists are kept as they were.
			if (terrainUserCard != null)
			{
				_skillDetailSubjectText = terrainUserCard.CardInfo.Name;
				_referredCardInfoList   = terrainUserCard.CardInfo.ReferredCardInfoList;
				_referredKeywordInfoList= terrainUserCard.CardInfo.ReferredKeywordInfoList;
			}
		}

		public void Hide()
		{
			// The modal is hidden first so it is not left open once the sub windows are gone.
			_HideSkillDetailModalWindow();
			
			_abilitySubWindow.Hide();
			_terrainSubWindow.Hide();

			CachedGameObject.SetActive(false);
		}

		void _ShowSkillDetailModalWindow()
		{
			if (_skillDetailModalWindow == null)
			{
				_skillDetailModalWindow = Common.UI.CommonUITools.SpawnPrefab<SkillDetailModalWindow>(
					_skillDetailModalWindowPrefab,
					CachedTransform.parent.parent,
					true
				);
			}

			_skillDetailModalWindow.CachedTransform.SetAsLastSibling();
			_skillDetailModalWindow.Show(_skillDetailSubjectText, _referredCardInfoList, _referredKeywordInfoList);
		}

		void _HideSkillDetailModalWindow()
		{
			if (_skillDetailModalWindow != null)
			{
				_skillDetailModalWindow.Hide();
			}
		}
	}
}
