/*
 * Shows a card's ability lines as one text block in a small window, or hides the window when there
 * are none. Each case moves the window to its own fixed vertical position.
 */
using System.Collections.Generic;
using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.BattleCardDetail
{
	public class AbilitySubWindow : GameBehaviour {

		public float diffHeight = 24.0f;

		[SerializeField]
		Text _abilityText;

		//登録されているビヘイビア特性の数に合わせて、
		//ショード枠を上に伸ばすためにサイズ取得用Rectを保持
		[SerializeField]
		RectTransform _windowTransform;

		float _originalHeight;

		public void Initialize()
		{
			_originalHeight = _windowTransform.sizeDelta.y;
		}

		public void SetTextList(List<string> textList)
		{
			// A null or empty list parks the window at y 6 and hides it. Otherwise the lines are
			// joined with newlines, the window is placed at y -144 and it is shown.
			if (textList == null || textList.Count == 0) {
				var position = _windowTransform.anchoredPosition ;
				position.y = 6.0f;
				_windowTransform.anchoredPosition = position;
				gameObject.SetActive(false);

			} else {
                string text = string.Join("\n", textList.ToArray());

			    _abilityText.text = text;

                var position = _windowTransform.anchoredPosition ;
				position.y = -144.0f;
				_windowTransform.anchoredPosition = position;
                gameObject.SetActive(true);
			}
		}

		public void Hide()
		{
			CachedGameObject.SetActive(false);
		}
	}
}
