/*
 * Does the same check for an opponent's hand card. Start sets up localization and a mock card
 * repository and spawns one card. Each OnClick replaces it with a new card of the same ID. After
 * one second it calls the card's own StartDestructionCardAnimation with an empty completion
 * callback.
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
	/// 相手マナのカード
	/// </summary>
	public class TestOpponentHandCardDestructionRoot : GameBehaviour
	{
		#region Serialize Field

		[SerializeField]
		private GameObject _opponentHandCardPrefab;

		[SerializeField]
		private Transform _rootTransform;

		#endregion


		#region Private Field

		private OpponentHandCard _card;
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
			_card = CommonUITools.SpawnPrefab<OpponentHandCard>( _opponentHandCardPrefab, _rootTransform );
			var cardInfo = _cardInfoRepository.CreateByCardId(1110010);
			_card.Initialize(Mana.Model.Config.Card.SequentialID.CPU_DUMMY_START_ID, cardInfo);
		}

		public void OnClick ()
		{
			if (_card != null)
			{
				// The old card is destroyed and its replacement spawned before the timer is
				// created, so the delayed call targets the replacement.
				Destroy(_card.CachedGameObject);
				_CreateCard();
			}

			Observable
				.Timer(TimeSpan.FromSeconds(1d))
				.Subscribe(_ =>
				{
					_card.StartDestructionCardAnimation(() => { });
				});
		}
	}
}
