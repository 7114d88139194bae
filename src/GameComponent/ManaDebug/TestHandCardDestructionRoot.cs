/*
 * Lets a button replay the destruction animation of the player's own hand card. Start creates the
 * localization singleton and a mock card repository, then spawns one card. Each OnClick destroys
 * that card and spawns a fresh one with the same card ID. One second later it starts the
 * destruction animation on the card's UICard child.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.GameComponent.Common.UI;
using static Mana.Model.Config;
using Mana.Repository;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.ManaDebug
{
	/// <summary>
	/// 消滅演出の確認用
	/// 自分マナのカード
	/// </summary>
	public class TestHandCardDestructionRoot : GameBehaviour
	{
		#region Serialize Field

		[SerializeField]
		private GameObject _selfHandCardPrefab;

		[SerializeField]
		private Transform _rootTransform;

		#endregion


		#region Private Field

		private SelfHandCard                             _card;
		private MockCardInfoRepository			_cardInfoRepository;

		#endregion


		#region Unity Callback

		void Start()
		{
			GameSingleton<LocalizationManager>.CreateInstance();
			_cardInfoRepository = new MockCardInfoRepository();

			_CreateCard();
		}

		#endregion

		private void _CreateCard()
		{
			_card = CommonUITools.SpawnPrefab<SelfHandCard>( _selfHandCardPrefab, _rootTransform );
			var cardInfo = _cardInfoRepository.CreateByCardId(1110010);
			_card.Initialize(Mana.Model.Config.Card.SequentialID.CPU_DUMMY_START_ID, cardInfo);
		}


		public void OnClick ()
		{
			// Respawning before the timer starts means each click animates a new, intact card
			// rather than the one already played.
			if (_card != null)
			{
				Destroy(_card.CachedGameObject);
				_CreateCard();
			}

			Observable
				.Timer(TimeSpan.FromSeconds(1d))
				.Subscribe(_ =>
				{
					_card.GetComponentInChildren<Mana.GameComponent.Battle.UI.UICard>().StartDestructionAnimation(() => { });
				});
		}
	}
}
