/*
 * Debug menu for the deck scene: its buttons and input fields change the player's saved decks,
 * card counts and guardian unlocks. Each action opens one StorableDaoTransaction, queues every
 * change into it through deck services or repositories, and commits it once. Commit errors pass
 * through the exception helpers with a retry dialog type. Starter decks come from a static table
 * of UserDeckInfo templates, and _Initialize creates the repositories that the card and guardian
 * actions read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using UniRx;

using MIDEFEN.Repository;

using Mana.GameComponent.Common;
using Mana.Framework.Exception;

using Mana.Model;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Deck;
using Mana.Model.SceneParameter;

using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.GameComponent.Deck.Controller;

using Mana.Service.Deck;
using Mana.Service.Deck.Logic;

using Mana.Library;
using TeldaRel.Transaction;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
	public class DeckSceneDebug : CommonSceneDebug
	{
		#region Other Class

		/// <summary>
		/// One starter deck template: a name, alliance and guardian IDs, and the card ID list that
		/// _FillFullDeck copies into a new UserDeck.
		/// </summary>
		private class UserDeckInfo
		{
			public string name;
			public uint allianceId;
			public uint guardianId;
			public List<uint> cardIdList;

			public UserDeckInfo( string name, uint allianceId, uint guardianId, List<uint> cardIdList )
			{
				this.name = name;
				this.allianceId = allianceId;
				this.guardianId = guardianId;
				this.cardIdList = cardIdList;
			}

			/// <summary>
			/// Builds the card list from a comma-separated string by parsing each token as a uint
			/// and multiplying it by 10, so "111001" becomes 1110010. Tokens are not trimmed, and
			/// an empty or non-numeric token makes uint.Parse throw.
			/// </summary>
			public UserDeckInfo( string name, uint allianceId, uint guardianId, string cardIdListStr ) : 
				this( name, allianceId, guardianId, cardIdListStr.Split( ',' )
					.Select( str => uint.Parse( str ) * 10u ).ToList()
				)
			{
			}
		}

		#endregion

		#region Data

		CardRepository _cardRepository;
		CardStatusRepository _cardStatusRepository;
		UserCardPossessionRepository _userCardPossessionRepository;
		GuardianRepository _guardianRepository;

		/// <summary>
		/// Five templates for alliance IDs 1 to 5. Each string lists 15 IDs, every one twice, so
		/// each deck has 30 cards.
		/// </summary>
		static List<UserDeckInfo> _UserDeckInfoList = new List<UserDeckInfo>()
		{
			new UserDeckInfo( name: "Olympus Starter", allianceId: 1, guardianId: 102, cardIdListStr: "111001,111001,171003,171003,111006,111006,171004,171004,111003,111003,171011,171011,171027,171027,171014,171014,171010,171010,172012,172012,171015,171015,171016,171016,112005,112005,111104,111104,111102,111102" ),
			new UserDeckInfo( name: "Luxor Starter", allianceId: 2, guardianId: 201, cardIdListStr: "121001,121001,171009,171009,171005,171005,121002,121002,171014,171014,171015,171015,171016,171016,171020,171020,172010,172010,171021,171021,171022,171022,121102,121102,121106,121106,122101,122101,121104,121104" ),
			new UserDeckInfo( name: "Asgard Starter", allianceId: 3, guardianId: 302, cardIdListStr: "131001,131001,171001,171001,171005,171005,171004,171004,131005,131005,171027,171027,172003,172003,131004,131004,131007,131007,171020,171020,171019,171019,171021,171021,171022,171022,131103,131103,132105,132105" ),
			new UserDeckInfo( name: "Izumo Starter", allianceId: 4, guardianId: 403, cardIdListStr: "141001,141001,171003,171003,141002,141002,141009,141009,171024,171024,171004,171004,141004,141004,171027,171027,171014,171014,171010,171010,171015,171015,171012,171012,171019,171019,141105,141105,142102,142102" ),
			new UserDeckInfo( name: "Trinity Starter", allianceId: 5, guardianId: 501, cardIdListStr: "151001,151001,171001,171001,171004,171004,171005,171005,172003,172003,171010,171010,171017,171017,171015,171015,171016,171016,152004,152004,171019,171019,151007,151007,151008,151008,151102,151102,151103,151103" )
		};

		#endregion

		#region Private Method

		protected override void _Initialize()
		{
			base._Initialize();

			this._cardRepository = new CardRepository( MasterContextMap.Default );
			this._cardStatusRepository = new CardStatusRepository( MasterContextMap.Default );
			this._userCardPossessionRepository = new UserCardPossessionRepository();
			this._guardianRepository = GuardianRepository.GetRepository();
		}

		#endregion

		#region Protected Method

		/// <summary>
		/// The fill, delete and give-card actions switch to the deck scene right after queuing
		/// their commit. The guardian actions stay in the current scene.
		/// </summary>
		protected override void SetupDebugMenu()
		{
			base.SetupDebugMenu();

			AddLabel( "Deck Menu" );

			//FillFullDeck
			AddButton( "Fill Full\nDeck", () => 
			{
				_FillFullDeck();
				SceneSwitcher.SwitchScene( Scenes.Deck );
			} );

			//DeleteAllDeck
			AddButton( "Delete All\nDeck", () => 
			{
				_DeleteAllDeck();
				SceneSwitcher.SwitchScene( Scenes.Deck );
			} );

			//all guardian release
			AddButton( "Release\nAll Guardians", () => 
			{
				// Collects the IDs of all guardians whose model reports IsPlayerAvailable, so
				// every unlock shares one transaction.
				this._UnlockGuardian( _guardianRepository.CreateAll().Where( guardianModel => guardianModel.IsPlayerAvailable ).Select( guardianModel => guardianModel.ID ).ToList() );
			} );

			AddInputField( "Release\nGuardian", ( input ) =>
			{
				uint guardianId;
				// Input that is not a valid uint, such as "abc" or "-1", is ignored and nothing is
				// committed.
				if ( uint.TryParse( input, out guardianId ) )
				{
					this._UnlockGuardian( new List<uint>(){ guardianId } );
				}
			} );
			
			//all usable card
			AddInputField( "GetAllCard\nExcept Ids", ( input ) => 
			{
				_GiveAllUserUsableCard( input );
				SceneSwitcher.SwitchScene( Scenes.Deck );
			} );
			
			//Return Select
			AddButton( "Back\nDeck Select", () => 
			{
				_BackDeckSelect();
			} );
		}

		/// <summary>
		/// Tops the player up to Config.MAX_DECK_NUM decks by adding the limit minus the current
		/// count; with a limit of 10 and 3 decks saved, 7 starter decks are saved. At or over the
		/// limit it returns without a transaction.
		/// </summary>
		void _FillFullDeck()
		{
			DeckService deckService = new DeckService();
			var allUserDeck = deckService.CreateAllUserDeckList();

			int giveDeckNum = Config.MAX_DECK_NUM - allUserDeck.Count;
			if ( giveDeckNum <= 0 )
			{
				return;
			}

			// Copies the static table so that shuffling leaves the shared order fixed. The copy is
			// never shrunk, so each pass picks from all five templates and the same starter can be
			// saved more than once.
			List<UserDeckInfo> leftUserDeckInfoList = new List<UserDeckInfo>( _UserDeckInfoList );
			StorableDaoTransaction tx = new StorableDaoTransaction();
			for ( int i = 0; i < giveDeckNum; i++ )
			{
				leftUserDeckInfoList.Shuffle();

				UserDeckInfo userDeckInfo = leftUserDeckInfoList.First();
				
				// ID 0 is handed to the save service, which stores the deck as it is (the save
				// service checks nothing).
				var userDeck = new UserDeck
				( 
					id: 0,
					name: userDeckInfo.name,
					allianceId: userDeckInfo.allianceId,
					guardianId: userDeckInfo.guardianId,
					cardIdList: userDeckInfo.cardIdList
				);

				var saveService = new SaveDeckService( userDeck, deckService );
				saveService.Execute( tx );
			}

			// Commits every queued save together; the empty Subscribe attaches the chain and
			// ignores the result.
			tx.Commit()
				.RethrowIfSakashoException()
				.ShowDialogIfGameException( ExceptionDialogType.Retry )
				.Subscribe( _ => 
			{
			} );
		}

		/// <summary>
		/// Queues one DeleteDeckService per saved deck into a single transaction. With no decks it
		/// returns before creating or committing a transaction.
		/// </summary>
		void _DeleteAllDeck()
		{
			DeckService deckService = new DeckService();
			var allUserDeck = deckService.CreateAllUserDeckList();

			if ( allUserDeck.Count == 0 )
			{
				return;
			}

			StorableDaoTransaction tx = new StorableDaoTransaction();
			for ( int i = 0; i < allUserDeck.Count; i++ )
			{
				var userDeck = allUserDeck[i];
				var deleteService = new DeleteDeckService( userDeck, deckService );
				deleteService.Execute( tx );
			}

			tx.Commit()
				.RethrowIfSakashoException()
				.ShowDialogIfGameException( ExceptionDialogType.Retry )
				.Subscribe( _ => 
			{
			} );
		}
		
		/// <summary>
		/// For each ID, unlocks the guardian through GuardianService only when the usable-guardian
		/// repository has no entry for it. It then reads that entry back, clears its
		/// watched-unlock-animation flag and stores it in the same transaction. Guardians that are
		/// already usable still get the flag cleared, and First throws if no entry with the ID is
		/// found.
		/// </summary>
		void _UnlockGuardian( List<uint> guardianIdList )
		{
			StorableDaoTransaction tx = new StorableDaoTransaction();
			var repository = new UserUsableGuardianRepository();
			guardianIdList.ForEach( guardianId => 
			{
				if ( !repository.CreateAll().Any( model => model.GuardianId == guardianId ) )
				{
					GuardianService service = new GuardianService();
					service.UnlockGuardian( guardianId, tx );
				}
				UserUsableGuardianModel userGuardian = repository.CreateAll().First( model => model.GuardianId == guardianId );
				userGuardian.SetIsWatchedUnlockedAnimation( false );
				repository.Store( userGuardian, tx );
			} );

			tx.Commit()
				.RethrowIfSakashoException()
				.ShowDialogIfGameException( ExceptionDialogType.Retry )
				.Subscribe( _ => 
			{
			} );
		}

		/// <summary>
		/// Adds two copies of every card whose status is not IsUserUnusable, skipping the IDs in
		/// the comma-separated input. Tokens are trimmed, so "5, 7" excludes both, and empty input
		/// excludes nothing. A non-numeric token throws in uint.Parse, and a repeated ID throws in
		/// ToDictionary, before any change is queued.
		/// </summary>
		void _GiveAllUserUsableCard( string excludedCardIdCSV )
		{
			Dictionary<uint, bool> excludedCardIdMap = string.IsNullOrEmpty( excludedCardIdCSV ) ?
				new Dictionary<uint, bool>() :
				excludedCardIdCSV.Split( ',' )
					.Select( str => uint.Parse( str.Trim() ) )
					.ToDictionary( cardId => cardId, cardId => true );

			int addedNum = 2;
			StorableDaoTransaction tx = new StorableDaoTransaction();
			_cardRepository.CreateAll()
				.Where( cardModel => !_cardStatusRepository.CreateById( cardModel.CardStatusId ).IsUserUnusable && !excludedCardIdMap.ContainsKey( cardModel.ID ) )
				.ToList().ForEach( cardModel => 
			{
				// A card the player has never owned has no possession record, so one is created
				// with a count of 0, which AddCardNum raises to 2; an existing count of 3 becomes
				// 5.
				var model = _userCardPossessionRepository.CreateByCardId( cardModel.ID );
				if ( model == null )
				{
					model = new UserCardPossessionModel( cardModel.ID, 0 );
				}

				model.AddCardNum( addedNum );
				_userCardPossessionRepository.Store( model, tx );
			} );

			tx.Commit()
				.RethrowIfSakashoException()
				.ShowDialogIfGameException( ExceptionDialogType.Retry )
				.Subscribe( _ => 
			{
			} );
		}

		/// <summary>
		/// Leaves for the scene and parameter recorded in the current DeckSceneController's scene
		/// parameter.
		/// </summary>
		void _BackDeckSelect()
		{
			DeckSceneParam sceneParam = SceneSingleton<DeckSceneController>.Instance.SceneParam;
			SceneSwitcher.SwitchScene( sceneParam.ReturnSceneType, sceneParam.ReturnSceneParam );
		}
		#endregion
	}
}
