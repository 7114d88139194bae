/*
 * Fills in a terrain card's name, linked description and image, or hides itself when given no
 * terrain. It relays taps on the whole card and on the description as events. The description's
 * tap targets react only when the card has referrer descriptions.
 */
using System.Collections.Generic;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.Card;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Mana.Resource;

namespace Mana.GameComponent.Battle.UI.BattleCardDetail
{
	public class TerrainSubWindow : GameBehaviour {

		[SerializeField]
		Text _titleText;
		[SerializeField]
		Text _descriptionText;
		[SerializeField]
		RawImage _terrainImage;

		[SerializeField]
		Image _descriptionTouchImage;

		[SerializeField]
		GameObject _scrollbarGameObject;
		[SerializeField]
		ScrollRect _scrollRect;

		[SerializeField]
		List<UIGameButton> _descriptionAreaButtonList;
		[SerializeField]
		List<Graphic> _descriptionAreaGraphicList;

		public event System.Action onDescriptionAreaClicked = () => { };
		public event System.Action onWholeCardAreaClicked = () => { };

		#region LifeCycle

		public void Initialize()
		{
		}

		#endregion

		public void SetTerrain(UserCard terrainUserCard)
		{
			// A null terrain hides the window and leaves the earlier text and image untouched.
			if (terrainUserCard == null) {
                CachedGameObject.SetActive(false);
				return;
			}

			CachedGameObject.SetActive(true);
			
            _titleText.text         	= terrainUserCard.CardInfo.Name;
			_descriptionText.text       = terrainUserCard.CardInfo.LinkedDescription;
			_terrainImage.texture 		= ResourceManager.Instance.LoadTexture<Texture>
                (ResourceManager.TextureType.Terrain, terrainUserCard.CardInfo.ImageId);

			var hasReferrerDescription = terrainUserCard.CardInfo.HasReferrerDescription;
			// Without a referrer description, the buttons are disabled and the graphics stop
			// catching raycasts, so the description area raises no clicks through them.
			for (int i = 0, l = _descriptionAreaButtonList.Count; i < l; ++i) {
				_descriptionAreaButtonList[i].enabled = hasReferrerDescription;
			}
			for (int i = 0, l = _descriptionAreaGraphicList.Count; i < l; ++i) {
				_descriptionAreaGraphicList[i].raycastTarget = hasReferrerDescription;
			}

			// This check waits one frame. The description's touch image and the scroll rect are
			// enabled only if the scrollbar object is then active in the hierarchy.
			Observable.ReturnUnit()
				.DelayFrame(1)
				.Subscribe(_ =>
				{
					_descriptionTouchImage.raycastTarget = _scrollbarGameObject.activeInHierarchy;
					_scrollRect.enabled = _scrollbarGameObject.activeInHierarchy;
				});
		}

		public void Hide()
		{
			CachedGameObject.SetActive(false);
		}

		public void OnWholeCardAreaClicked()
		{
			onWholeCardAreaClicked();
		}

		public void OnDescriptionAreaClicked()
		{
			onDescriptionAreaClicked();
		}
	}
}
