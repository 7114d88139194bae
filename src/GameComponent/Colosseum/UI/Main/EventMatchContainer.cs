/*
 * Presents the event match panel, either as a coming-soon view or as an open view. The open view
 * holds the event's title image, its own event window prefab and a record area. UpdateView loads
 * both assets by event ID. For three-times-lose-end events it fills in the win text, lose icons
 * and rank; other types show the plain text container. SwitchToOpen and SwitchToCommingSoon toggle
 * the same five objects in opposite ways.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using Mana.Model.Colosseum.EventMatch;
using Mana.Model.EventMatch;
using Mana.Model.MasterData;
using Mana.Resource;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Main
{
	public class EventMatchContainer : GameBehaviour
	{
		private enum AnimTrigger
		{
			FadeIn,
			Disabled
		}

		[SerializeField]
		private RawImage _imageTitle;

		[SerializeField]
		private GameObject _comingSoonContainer;

		[SerializeField]
		private GameObject _contentsContainer;

		[SerializeField]
		private GameObject _detailsContainer;

		[SerializeField]
		private GameObject _eventContainer;

		[SerializeField]
		private GameObject _termBg;

		[SerializeField]
		private Transform _eventMatchMaskTransform;

		[SerializeField]
		private TextLocalization _commingSoonText;

		[SerializeField]
		private GameObject _textContainer;

		[SerializeField]
		private GameObject _textContainerForThreeTimesLoseEnd;

		[SerializeField]
		private Text _winNumTextForThreeTimesLoseEnd;

		[SerializeField]
		private GameObject[] _loseNumIconObjects;

		[SerializeField]
		private Text _rankingNumTextForThreeTimesLoseEnd;

		/// <summary>
		/// Taken from the same GameObject in Awake.
		/// </summary>
		private AnimatorHandler _animatorHandler;

		private void Awake()
		{
			this._animatorHandler = base.GetComponent<AnimatorHandler>();
		}

		public void SwitchToOpen()
		{
			this._comingSoonContainer.SetActive(false);
			this._contentsContainer.SetActive(true);
			this._detailsContainer.SetActive(true);
			this._eventContainer.SetActive(true);
			this._termBg.SetActive(true);
		}

		/// <summary>
		/// With isTotaling false the coming-soon text is not touched, so a totaling message set by
		/// an earlier call stays.
		/// </summary>
		public void SwitchToCommingSoon(bool isTotaling)
		{
			this._comingSoonContainer.SetActive(true);
			this._contentsContainer.SetActive(false);
			this._detailsContainer.SetActive(false);
			this._eventContainer.SetActive(false);
			this._termBg.SetActive(false);
			if (isTotaling)
			{
				this._commingSoonText.ReplaceTextByKey("COLOSSEUM_MAIN_RANK_EXPLAN_TOTALING_TEXT", new string[0]);
			}
		}

		/// <summary>
		/// Each call spawns another event window prefab under the mask transform, so repeated calls
		/// add instances rather than replacing one.
		/// </summary>
		public void UpdateView(EventMatchModel eventMatchModel, UserEventMatch userEventMatch, string rankString)
		{
			this._SetImageTitle(eventMatchModel.ID);
			this._SetEventWindow(eventMatchModel.ID);
			if (eventMatchModel.EventMatchType == EventMatchType.THREE_TIMES_LOSE_END)
			{
				this._textContainer.SetActive(false);
				this._textContainerForThreeTimesLoseEnd.SetActive(true);
				this._winNumTextForThreeTimesLoseEnd.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_DUEL_WIN_LOSS", new object[]
				{
					userEventMatch.WinNum.ToString()
				});
				// Lights one icon per loss. Example with three icons and LoseNum 2: icons 0 and 1
				// show and icon 2 hides. A LoseNum at or above the icon count lights them all.
				for (int i = 0; i < this._loseNumIconObjects.Length; i++)
				{
					if (userEventMatch.LoseNum > i)
					{
						this._loseNumIconObjects[i].SetActive(true);
					}
					else
					{
						this._loseNumIconObjects[i].SetActive(false);
					}
				}
				// The literal "-" marks no rank and produces " - " followed by the ranking suffix.
				// Any other string is formatted together with the user's Point.
				if (rankString == "-")
				{
					this._rankingNumTextForThreeTimesLoseEnd.text = " - " + GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_RANKING_SUFFIX", new object[0]);
				}
				else
				{
					this._rankingNumTextForThreeTimesLoseEnd.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_RANKING_NUM_AND_WIN_NUM", new object[]
					{
						rankString,
						userEventMatch.Point
					});
				}
			}
			else
			{
				this._textContainer.SetActive(true);
				this._textContainerForThreeTimesLoseEnd.SetActive(false);
			}
		}

		private void _SetImageTitle(uint id)
		{
			string fileName = string.Format("obj_letter_title_{0}.png", id.ToString());
			this._imageTitle.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.EventMatch, fileName);
		}

		/// <summary>
		/// Loads "&lt;id&gt;.prefab" from event match prefabs. A null result spawns nothing and
		/// leaves the mask's children unchanged.
		/// </summary>
		private void _SetEventWindow(uint id)
		{
			string fileName = string.Format("{0}.prefab", id.ToString());
			GameObject gameObject = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.EventMatch, fileName, true);
			if (gameObject != null)
			{
				CommonUITools.SpawnPrefab<AnimatorHandler>(gameObject, this._eventMatchMaskTransform, true);
			}
		}
	}
}
