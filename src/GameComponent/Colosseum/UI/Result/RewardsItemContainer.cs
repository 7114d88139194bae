/*
 * Fills and animates one non-card reward tile. SetName sets the label through a text key, SetNum
 * writes the count as "x{n}", and SetImage picks the icon texture by reward type.
 * CreateAnimationDefer returns a deferred observable that activates the tile and plays Open. It
 * sends one value, either on the "NEXT" event or, when isWaitEnd is set, on Play's final callback.
 */
using System;
using Mana;
using Mana.Resource;
using Mana.Library.Animation;
using Mana.GameComponent.Common.UI.UGUICustom;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Result
{
	public class RewardsItemContainer : GameBehaviour
	{
		private const string UPDATE_EVENT_NAME_NEXT = "NEXT";

		private const string ANIMATION_NAME_OPEN = "Open";

		[SerializeField]
		private AnimatorHandler _animatorHandler;
		[SerializeField]
		private TextLocalization _itemNameText;
		[SerializeField]
		private TextLocalization _numText;
		[SerializeField]
		private RawImage _itemImage;

		public void SetName(string textKey)
		{
			_itemNameText.ReplaceTextByKey (textKey);
		}

		public void SetNum(int num)
		{
			_numText.SetValue (string.Format ("x{0}", num));
		}

		public void SetImage(uint rewardType)
		{
			// Type 5 is tested first, so it gets the fixed title image even if the ticket
			// threshold is 5 or lower. Types at or above the threshold load a gacha ticket icon
			// using the type as its id. All other types load an item texture by that same id.
			if(rewardType == 5) {
				//称号
				_itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(
					ResourceManager.TextureType.Item,
					Mana.Model.Config.TITLE_ITEM_IMAGE_ID);

			} else if (rewardType >= Mana.Model.Config.TICKET_ITEM_THRESHOLD) {
				//ガチャチケットの場合
				_itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GachaTicketIcon, rewardType);
			} else {
				_itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, rewardType);
			}
		}

		public IObservable<Unit> CreateAnimationDefer(bool isWaitEnd = false)
		{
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
