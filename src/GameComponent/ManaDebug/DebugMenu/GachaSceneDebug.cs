/*
 * Debug menu for the gacha scene that replays pull animations from fake results, jumps to tutorial
 * steps, adds gacha tickets and stores the user profile again. The animation inputs place a built
 * GachaResult and a matching CardInfo list on the GachaRoot component and send its state machine
 * to the Animation state. The data actions commit a transaction under a connecting overlay, then
 * reload the gacha scene and close the debug window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using MIDEFEN.Repository;
using UniRx;

using Mana.Model.Card;
using Mana.Model.Gacha;
using Mana.Model.Profile;

using Mana.Framework.Exception;
using Mana.Repository;
using Mana.Repository.PlayerData;

using Mana.GameComponent.Common;
using Mana.Scene;
using Mana.Service.Gacha;
using Mana.GameComponent.Tutorial;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using TeldaRel.Transaction;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
	public class GachaSceneDebug : CommonSceneDebug
	{
		#region Data

		CardInfoRepository _cardInfoRepository;
		/// <summary>
		/// Creates the CardInfoRepository on first use, which only the rarity input triggers.
		/// </summary>
		CardInfoRepository _CardInfoRepository
		{
			get
			{
				if ( _cardInfoRepository == null )
				{
					_cardInfoRepository = new CardInfoRepository();
				}
				return _cardInfoRepository;
			}
		}
		#endregion

		#region Protected Method
		protected override void _Initialize()
		{
			base._Initialize();
		}

		/// <summary>
		/// Stores the profile in the inherited _userProfile field.
		/// </summary>
		public void SetUserProfile( UserProfile userProfile )
		{
			this._userProfile = userProfile;
		}

		protected override void SetupDebugMenu()
		{
			base.SetupDebugMenu();

			AddLabel( "Animation Menu" );
			//play gacha animation by rarity
			AddInputField( "Rarity(1-5)", ( input ) => 
			{
				// Plays the first card with the entered rarity. Non-numeric input makes uint.Parse
				// throw, and a rarity that no card has makes First throw.
				uint rarity = uint.Parse( input );
				uint cardId = _CardInfoRepository.CreateAll().First( c => c.Rarity == rarity ).ID;
				this._PlayAnimation( ( int )cardId );
				this.SwitchDebugWindow( false );
			} );

			AddInputField( "MovieID", ( input ) => 
			{
				GachaRoot gachaRoot = GetComponent<GachaRoot>();
				// Sets the debug animation index on the animation controller before playing with a
				// fixed card ID.
				gachaRoot.GachaSceneController.GachaAnimationController.DebugGachaAnimationIndex = int.Parse( input );
				this._PlayAnimation( 1110010 );
				this.SwitchDebugWindow( false );
			} );

			AddInputField( "CardID", ( input ) =>
			{
				this._PlayAnimation( int.Parse( input ) );
				this.SwitchDebugWindow( false );
			} );

			AddLabel( "Tutorial" );
			//play tutorial gacha
			AddInputField( "Play\nTutorial", ( indexString ) => 
			{
				int tutorialIndex = int.Parse( indexString );
				GameSingleton<TutorialManager>.Instance.SwitchTutorialStep( tutorialIndex );
			} );

			AddButton( "Reset\nFreeGacha", () => 
			{
				StorableDaoTransaction tx = new StorableDaoTransaction();
				Observable.ReturnUnit().UsingConnectingOverlayWith( _ =>
				{
					return _ResetFreeGacha();
				} ).Subscribe( _ =>
				{
					SceneSwitcher.SwitchScene( Scenes.Gacha );
					this.SwitchDebugWindow( false );
				} );
			} );
			
			AddLine();
			// Both values are parsed before anything is queued, so bad input throws without adding
			// tickets.
			AddInputDoubleField( "AddTicket\nID,TicketNum", ( gachaHallIdStr, ticketNumStr ) => 
			{
				uint gachaHallId = uint.Parse( gachaHallIdStr );
				int ticketNum = int.Parse( ticketNumStr );

				StorableDaoTransaction tx = new StorableDaoTransaction();

				this._userProfileService.GiveGachaTicket( gachaHallId, ticketNum, tx );
				Observable.ReturnUnit().UsingConnectingOverlayWith( _ =>
					{
						return tx.Commit();
					} 
				).Subscribe( _ => 
				{
					SceneSwitcher.SwitchScene( Scenes.Gacha );
					this.SwitchDebugWindow( false );
				} );
			} );
			
			AddLine();
		}

		/// <summary>
		/// Builds a fake pull of three copies of one card, with the CardInfo list in the same
		/// order. It sets both lists and banner 20001 on the scene controller before entering the
		/// Animation state, so the controller already holds them when that state starts.
		/// </summary>
		void _PlayAnimation( int cardId )
		{
			GachaRoot gachaRoot = GetComponent<GachaRoot>();

			List<GachaResult.Inventory> inventoryList = new List<GachaResult.Inventory>();
			List<GachaResult.Balance> balanceList = new List<GachaResult.Balance>();

			inventoryList.Add( new GachaResult.Inventory( cardId, 1 ) );
			inventoryList.Add( new GachaResult.Inventory( cardId, 1 ) );
			inventoryList.Add( new GachaResult.Inventory( cardId, 1 ) );

			List<CardInfo> cardInfos = new List<CardInfo>();
			inventoryList.ForEach( invent => 
			{
				cardInfos.Add( CardInfo.Create( ( uint )invent.ItemId ) );
			} );

			gachaRoot.GachaSceneController.ResultCardInfoList = cardInfos;
			gachaRoot.GachaSceneController.GachaResult = new GachaResult( 1, inventoryList, balanceList, GachaProduct.GachaResourceType.Gem, 0, GachaProduct.DiscountType.Undef );
			gachaRoot.GachaSceneController.SelectedBanner( 20001 );
			gachaRoot.StateMachine.Goto( GachaRoot.State.Animation.ToString() );
		}

		/// <summary>
		/// Loads the profile and stores it back unchanged in its own transaction. The commit is
		/// returned as a Unit stream, so the button can chain the scene reload after it.
		/// </summary>
		IObservable<Unit> _ResetFreeGacha()
		{
			var repository = new UserProfileRepository();
			var userProfileModel = repository.CreateSingleOrDefault();
			StorableDaoTransaction tx = new StorableDaoTransaction();
			repository.Store( userProfileModel, tx );
			return tx.Commit().RethrowIfSakashoException().ShowDialogIfGameException( ExceptionDialogType.Retry ).AsUnitObservable();
		}
		#endregion
	}
}
