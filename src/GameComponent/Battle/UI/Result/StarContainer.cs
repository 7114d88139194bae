/*
 * Shows the player's star count on the battle result screen in one of two ways: a numeric counter
 * for S rank, or a centered row of star slots for other ranks. ChangeStars builds the display
 * first. The win and lose animation calls then either animate the counter or pick one star from
 * the list that the build filled, and report back through the callback. For normal ranks,
 * ChangeStars must run before any animation call, since those calls index into the star list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Library.Animation;


namespace Mana.GameComponent.Battle.UI.Result {
	public class StarContainer : GameBehaviour {
		[SerializeField]
		private Transform _starBaseParentTransform;
		[SerializeField]
		private GameObject _starBasePrefab;

		[SerializeField]
		private Transform _starParentTransform;
		[SerializeField]
		private GameObject _starPrefab;

		[SerializeField]
		private CountDownText _sRankStarNumText;
		[SerializeField]
		private AnimatorHandler _sRankStarNumHandler;

		enum _Trigger {
			Default,
			Up,
			Down
		}

		private Transform _starBaseContentsTransform;
		private Transform _starContentsTransform;

		/// <summary>
		/// Horizontal spacing between slot centers, in local units; it is public so it can be tuned
		/// in the inspector.
		/// </summary>
		public float starWidth = 84.0f;

		/// <summary>
		/// Holds one Star per slot in left-to-right order and is refilled by each normal-rank
		/// ChangeStars.
		/// </summary>
		private List<Star> _starList = new List<Star>();

		public void ChangeStars(int starNum, int starBaseNum, bool isSRank) {
			if(isSRank) {
				_ChangeSpecialStars(starNum);
			} else {
				_ChangeNormalStars(starNum, starBaseNum);
			}
		}

		private void _ChangeSpecialStars(int starNum) {
			_sRankStarNumText.SetNum(starNum);
		}

		private void _ChangeNormalStars(int starNum, int starBaseNum) {
			_ResetNormalStars();

			// Fresh empty containers are made under each parent, so a later reset can clear every
			// slot and star by destroying just these two objects.
			_starBaseContentsTransform = CommonUITools.SetInitProperties(new GameObject(), Vector3.zero, Vector3.one, _starBaseParentTransform).transform;
			_starContentsTransform = CommonUITools.SetInitProperties(new GameObject(), Vector3.zero, Vector3.one, _starParentTransform).transform;
			
			for(int i = 0; i < starBaseNum; i++) {
				var starBase = CommonUITools.SpawnPrefab(_starBasePrefab, _starBaseContentsTransform);

				// Centers the row on zero: with three slots and a width of 84, the positions are
				// -84, 0 and 84.
				starBase.transform.localPosition = new Vector3(i * starWidth - (starBaseNum - 1) * starWidth / 2, 0f);

				Star star = CommonUITools.SpawnPrefab<Star>(_starPrefab, _starContentsTransform);
				star.CachedTransform.localPosition = starBase.transform.localPosition;
				// Each star starts hidden, and only the first starNum stars get their idle
				// animation started.
				star.CachedGameObject.SetActive(false);

				if(i < starNum) {
					star.StartIdleAnimation();
				}

				_starList.Add(star);
			}
		}

		private void _ResetNormalStars() {
			// This only drops the list's references; the star objects go away with their container
			// below.
			_starList.Clear();

			if(_starBaseContentsTransform != null) {
				// Destroying the container takes its spawned children with it.
				GameObject.Destroy(_starBaseContentsTransform.gameObject);
				_starBaseContentsTransform = null;
			}

			if(_starContentsTransform != null) {
				GameObject.Destroy(_starContentsTransform.gameObject);
				_starContentsTransform = null;
			}
		}

		public void WinStarsAnimation(int starNum, bool isSRank, Action endCallback) {
			_DoWinStarAnimation(starNum, isSRank, false, endCallback);
		}

		public void WinBonusStarsAnimation(int starNum, bool isSRank, Action endCallback) {
			_DoWinStarAnimation(starNum, isSRank, true, endCallback);
		}

		private void _DoWinStarAnimation(int starNum, bool isSRank, bool isBonus, Action endCallback) {
			if(isSRank) {
				// The counter's animator is put in its Up state while the number animates, and it
				// returns to Default once the count finishes, before endCallback runs.
				_sRankStarNumHandler.Play(_Trigger.Up.ToString());
				_sRankStarNumText.SetNumWithAnimation(starNum, () => {
					_sRankStarNumHandler.Play(_Trigger.Default.ToString());
					if(endCallback != null)
						endCallback();
				});
			} else {
				// Targets the last earned star: starNum 3 with five slots gives index 2. A starNum
				// of 0 still selects index 0, and counts above the slot total clamp to the last
				// slot.
				int index = Math.Max(Mathf.Min(starNum, _starList.Count) - 1, 0);

				Star star = _starList[index];

				star.StartWinAnimation(isBonus, endCallback);
			}
		}

		public void LoseStarsAnimation(int starNum, bool isSRank, Action endCallback) {
			if(isSRank) {
				_sRankStarNumHandler.Play(_Trigger.Down.ToString());
				_sRankStarNumText.SetNumWithAnimation(starNum, () => {
					_sRankStarNumHandler.Play(_Trigger.Default.ToString());
					if(endCallback != null)
						endCallback();
				});
			} else {
				// Targets the slot just past the remaining count, so starNum 2 picks index 2, the
				// third slot; negative values clamp to 0.
				int index = Mathf.Max(starNum, 0);

				Star star = _starList[index];

				star.StartLoseAnimation(endCallback);
			}
		}
	}
}
