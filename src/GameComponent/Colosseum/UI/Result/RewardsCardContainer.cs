/*
 * Fills and animates one reward card tile on the result screen. SetCard loads the card texture
 * from ResourceManager by image id, then sets the name, the rarity icons and the golden frame and
 * icon, while SetNum writes the count as "x{n}". SetRarity shows one of two icon rows, a normal
 * row or a gold row, and clears the other. CreateAnimationDefer wraps the Open animation in a
 * deferred observable, so a caller can chain several tiles and each one activates and plays only
 * when the chain subscribes to it.
 */
using System;
using Mana;
using Mana.Resource;
using Mana.GameComponent.Colosseum.UI.Reward;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.GameComponent.Common.UI.UGUICustom;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Result
{
	public class RewardsCardContainer : GameBehaviour
	{
		private const string UPDATE_EVENT_NAME_NEXT = "NEXT";

		private const string ANIMATION_NAME_OPEN = "Open";

		[SerializeField]
		private AnimatorHandler _animatorHandler;
		[SerializeField]
		private RawImage _cardImage;
		[SerializeField]
		private TextLocalization _cardNameText;
		[SerializeField]
		private Image _goldenCardIconImage;
		[SerializeField]
		private Image _goldenCardFrameImage;
		[SerializeField]
		private TextLocalization _numText;
		[SerializeField]
		private Image[] _rarityIconList;
		[SerializeField]
		private Image[] _rarityGoldIconList;

		public void SetCard(CardInfo cardInfo)
		{
			Texture image = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Card, cardInfo.ImageId);
			// The assertion fails when no texture comes back for the image id, and the message
			// includes that id.
			MANA_ASSERT.IsNotNull(image, "card imageid =" + cardInfo.ImageId.ToString());
			this._cardImage.texture = image;
			this._cardNameText.SetValue(new string[] { cardInfo.Name });
			this.SetRarity(cardInfo.Rarity);
			this._goldenCardFrameImage.gameObject.SetActive(cardInfo.IsGolden);
			this._goldenCardIconImage.gameObject.SetActive(cardInfo.IsGolden);
		}

		public void SetNum(int num)
		{
			this._numText.SetValue(new string[] { string.Format("x{0}", num) });
		}

		public void SetRarity(uint rarity)
		{
			// Rarities 0 to 2 use the normal row and 3 or more use the gold row. The unused row is
			// cleared first, so only one row shows.
			if (rarity < 3u) {
				this._ClearRarityIcon(_rarityGoldIconList);
				this._SetRarerityIcon(_rarityIconList, rarity);
			} else {
				this._ClearRarityIcon(_rarityIconList);
				this._SetRarerityIcon(_rarityGoldIconList, rarity);
			}
		}

		private void _SetRarerityIcon(Image[] iconList, uint rarity)
		{
			var length = iconList.Length;
			foreach (Image icon in iconList) {
				icon.gameObject.SetActive(rarity >= length);
				length--;
			}
		}

		private void _ClearRarityIcon(Image[] iconList)
		{
			foreach (var icon in iconList)
			{
				icon.gameObject.SetActive (false);
			}
		}

		public IObservable<Unit> CreateAnimationDefer(bool isWaitEnd = false)
		{
			// Defer runs this body once per subscription, so the GameObject stays inactive until
			// the chain reaches this step. Without isWaitEnd the value is sent on the animation's
			// "NEXT" event; with it, on Play's final callback. In both cases the stream sends one
			// value and then completes.
			return Observable.Defer (delegate {
				Subject<Unit> subject = new Subject<Unit> ();
				this.gameObject.SetActive (true);
				this._animatorHandler.Play (ANIMATION_NAME_OPEN, delegate(string eventName) {
					if (eventName == UPDATE_EVENT_NAME_NEXT && !isWaitEnd) {
						subject.OnNext (Unit.Default);
						subject.OnCompleted ();
					}
				}, delegate {
					if (isWaitEnd) {
						subject.OnNext (Unit.Default);
						subject.OnCompleted ();
					}
				});
				return subject;
			});
		}
	}
}
