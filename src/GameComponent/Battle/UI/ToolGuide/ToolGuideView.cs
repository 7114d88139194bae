/*
 * A tool guide popup with a title, detail text and an optional image, shown and hidden through
 * Start and End animations. Callers position it by anchored position and can read its two
 * serialized offsets. The description area reacts to clicks only when Show is told that a link
 * exists.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Mana.Library.Animation;
using Mana.GameComponent.Common.UI.UGUICustom;

namespace Mana.GameComponent.Battle.UI.ToolGuide {
	public class ToolGuideView : GameBehaviour {
		[SerializeField]
		private AnimatorHandler _animatorHandler;

		[SerializeField]
		private Text _titleText;

		[SerializeField]
		private Text _detailText;

		[SerializeField]
		private RawImage _image;

		//表示位置と方向矢印の表示位置との関係
		[SerializeField]
		private Vector2 _offSet1;
		[SerializeField]
		private Vector2 _offSet2;

		//リンクが存在する場合に反応可能けするUI
		[SerializeField]
		private List<UIGameButton> _descriptionAreaButtonList;
		[SerializeField]
		private List<Graphic> _descriptionAreaGraphicList;

		//リンクが存在する場合の説明文章をクリックしたときのイベント
		public event Action onDescriptionAreaClicked = delegate { };
		//全体をクリックしたときのイベント
		public event Action onWholeCardAreaClicked = delegate { };

		public Vector2 OffSet1 {
			get {
				return _offSet1;
			}
		}

		public Vector2 OffSet2 {
			get {
				return _offSet2;
			}
		}

		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="titleText">Title text.</param>
		/// <param name="detailText">Detail text.</param>
		/// <param name="texture">Texture.</param>
		/// <param name="hasReferrerDescription">リンクが存在するかどうか.</param>
		public void Show(string titleText, string detailText, Texture texture = null, bool hasReferrerDescription = false) {
			_titleText.text = titleText;
			_detailText.text = detailText;

			// With no texture given, or no image field set, the image keeps whatever texture it
			// already had.
			if(texture != null && _image != null) {
				_image.texture = texture;
			} 

			// The object is activated before Start is played, so the animator runs on an active
			// object.
			CachedGameObject.SetActive(true);

			_animatorHandler.Play("Start");

			//リンクが存在する場合の処理
			for(int i = 0; i < _descriptionAreaButtonList.Count; i++) {
				// Both the buttons and their graphics' raycast targets are toggled, so without a
				// link the area neither reacts nor catches pointer hits.
				_descriptionAreaButtonList[i].enabled = hasReferrerDescription;
			}

			for(int i = 0; i < _descriptionAreaGraphicList.Count; i++) {
				_descriptionAreaGraphicList[i].raycastTarget = hasReferrerDescription;
			}
		}

		public void Hide() {
			_animatorHandler.Play("End", () => {
				// Deactivation waits for the End animation to complete.
				CachedGameObject.SetActive(false);
			});
		}

		//表示位置を変更する
		public void SetLocalAnchoredPosition(Vector3 position) {
			// The cast assumes this object has a RectTransform, and the z component of position is
			// dropped when it is assigned as a Vector2.
			var rectTransform = CachedTransform as RectTransform;
			rectTransform.anchoredPosition = position;
		}
		
		#region UnityEvent
		public void OnWholeCardAreaClicked() {
			// The default empty delegates let these events be raised with no subscribers.
			onWholeCardAreaClicked();
		}

		//リンクが存在する場合の押下
		public void OnDescriptionAreaClicked() {
			onDescriptionAreaClicked();
		}
		
		#endregion
	}
}
