/*
 * Shows the draw results and offers to draw again. On entry it builds the result page with the
 * execute and thumbnail handlers and hooks the confirm window's touch handler. Input stays off
 * until the coroutine has waited one second; it then sets the root's default delegate, activates
 * the root and clears the touch guards. The execute button opens the confirm window for the
 * current product's resource, but a gem balance below the price shows the gem error window
 * instead. On exit the page is destroyed at once, or handed to the lot controller for later
 * destruction when the next state is Lot.
 */
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Gacha.Controller;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Gacha.UI;
using Mana.Model.Gacha;
using UnityEngine;
using System.Collections;
using Mana.Scene;

namespace Mana.GameComponent.Gacha
{
/*
 * ガチャ結果ステート
 */
    public class GachaStateResult : GachaStateBase
    {
        // コントローラ
        private GachaResultController _gachaResultController = null;

        public GachaStateResult()
        {
            stateName = GachaRoot.State.Result.ToString();
        }

        protected override void _OnInitialize()
        {
            base._OnInitialize();

            _gachaResultController = _gachaSceneController.GachaResultController;
        }

        protected override void _OnBeginState( string previousState )
        {
            _gachaResultController.BuildPage( OnClickExecute, OnClickThumbnail );
            // Replaces the confirm window's touch handler while this state is active, so the
            // window's taps reach this state.
            _gachaSceneController.GachaConfirmModalWindow.touchHandler = _OnClickConfirmModalWindow;
        }


/*
 * 実行メソッド
 */
        protected override IEnumerator _Coroutine()
        {
            // 再演出防止：1秒経つまでは入力判定を無効化する
            yield return new WaitForSeconds(1f);

            _gachaRoot.SetDefaultDelegate();
            // Activating the root is what lets OnClickExecute get past its IsActive check.
            _gachaRoot.SetActive( true );

            GameSingleton<TouchGuardManager>.Instance.Clear( string.Empty );
        }

/*
 * 破棄メソッド
 */
        protected override void _OnEndState( string nextState )
        {
			_gachaRoot.SetActive( false );

            if ( nextState == GachaRoot.State.Lot.ToString() )
            {
                // もう一回回す時はページが残るので、遅延破棄しておく
                _gachaSceneController.GachaLotController.SetDestroyPage( _gachaResultController.DestroyPage );
            }
            else
            {
                _gachaResultController.DestroyPage();
            }
        }

/*
 * UIタッチイベント
 */
        // ガチャを回すボタンをクリックしたらコールされる
        public void OnClickExecute()
        {
            // Taps that come before the one-second delay in _Coroutine ends, or after _OnEndState
            // has deactivated the root, are ignored.
            if ( !_gachaRoot.IsActive() )
            {
                return;
            }

            GachaProduct gachaProduct       = _gachaSceneController.GachaDetailController.SelectedGachaProduct;
            // The hall ID comes from the selected product, not from CurrentGachaHallModel, and it
            // feeds both the ticket lookup and the confirm window.
            uint         currentGachaHallId = gachaProduct.GachaHallId;

            switch ( _gachaSceneController.GachaDetailController.SelectedGachaResourceType )
            {
            case GachaProduct.GachaResourceType.Coin:
                {
                    int coin     = _gachaSceneController.GachaServiceManager.GetUserCoin();
                    // The coin and ticket confirmations pass fixed costs of 100 and 1 and a
                    // remaining-buy count of -1; neither checks the balance here, unlike the gem
                    // case.
                    int useCoin  = 100;

                    _gachaSceneController.GachaDetailController.SelectedGachaResourceType = GachaProduct.GachaResourceType.Coin;
                    _gachaSceneController.GachaConfirmModalWindow.Show( coin, useCoin, currentGachaHallId, GachaProduct.GachaResourceType.Coin, -1 );
                }
                break;

            case GachaProduct.GachaResourceType.Ticket:
                {
                    int ticket   = _gachaSceneController.GachaServiceManager.GetUserTicket( currentGachaHallId );
                    int useTicket  = 1;

                    _gachaSceneController.GachaDetailController.SelectedGachaResourceType = GachaProduct.GachaResourceType.Ticket;
                    _gachaSceneController.GachaConfirmModalWindow.Show( ticket, useTicket, currentGachaHallId, GachaProduct.GachaResourceType.Ticket, -1 );
                }
                break;

            case GachaProduct.GachaResourceType.Gem:
                {
                    int userGem  = _gachaSceneController.GachaServiceManager.GetUserGem();
                    int useGem   = ( int )gachaProduct.Price;

                    // Only the gem path compares balance against cost: with 250 gems and a price
                    // of 300, the error window opens and nothing else happens.
                    if ( userGem < useGem )
                    {
                        _gachaSceneController.ShowGemErrorModalWindow();
                    }
                    else
                    {
                        // The remaining purchase limit is passed only for gem draws.
                        int remainBuyCount = gachaProduct.GetRemainBuyLimit();
                        _gachaSceneController.GachaDetailController.SelectedGachaResourceType = GachaProduct.GachaResourceType.Gem;
                        _gachaSceneController.GachaConfirmModalWindow.Show( userGem, useGem, currentGachaHallId, GachaProduct.GachaResourceType.Gem, remainBuyCount );
                    }
                }
                break;
            }
        }

        // サムネイルをクリックしたらコールされる
        public void OnClickThumbnail( ThumbnailContainer model )
        {
            _gachaResultController.OnClickThmbnail( model );
            return;
        }
    }
}
