/*
 * Runs the draw for the product and draw count chosen on the detail screen, then hands off to the
 * Animation state. On entry it deactivates the root and calls ExecuteLot, wrapping its callback as
 * a one-shot observable. The callback stores the result and a rarity-sorted card list on the scene
 * controller, queues one item-use analytics log plus one gacha log per drawn item, and re-enables
 * the root. The subscriber then runs the deferred page teardown and moves the state machine to
 * Animation.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Gacha.Controller;
using Mana.Resource;
using Mana.Model.Gacha;
using Mana.Model.Card;
using Mana.Model.AnalysisLog;
using Mana.Model.Reward;

namespace Mana.GameComponent.Gacha
{
    /*
     * ガチャ抽選ステート
     */
    public class GachaStateLot : GachaStateBase
    {
        // コントローラ類
        private GachaLotController          _gachaLotController = null;

        public GachaStateLot()
        {
            stateName = Mana.Scene.GachaRoot.State.Lot.ToString();
        }

        protected override void _OnInitialize()
        {
            base._OnInitialize();

            _gachaLotController = _gachaSceneController.GachaLotController;
        }

        protected override void _OnBeginState( string previousState )
        {
            _gachaRoot.SetNoDelegate();
            // While the draw is pending, handlers gated on _gachaRoot.IsActive() return early,
            // until the callback below re-enables the root.
            _gachaRoot.SetActive( false );

            // ガチャ演出はアニメーションなしに変わったので、processが不要になったが、後々上演出を入れた時のために、残しておく
            Observable.ReturnUnit()
                .SelectMany( _ => _Lot() )
                .Subscribe(_ =>
                {
                    _gachaRoot.SetActive( true );

                    // The Result state's _OnEndState hands its DestroyPage to SetDestroyPage when
                    // moving to Lot instead of destroying the page at once; this call comes only
                    // after the draw has finished.
                    _gachaLotController.ExecuteDestroyPage();
                    StateMachine.Goto( Mana.Scene.GachaRoot.State.Animation.ToString() );
                } );
        }

        /// <summary>
        /// Wraps the callback-based ExecuteLot in a Subject that emits once and then completes when
        /// the result arrives; the caller's SelectMany continues from that single emission.
        /// </summary>
        private IObservable<Unit> _Lot()
        {
            Subject<Unit> subject = new Subject<Unit>();

            // 抽選
            _gachaLotController.ExecuteLot(
                _gachaSceneController.GachaDetailController.SelectedGachaProduct,
                _gachaSceneController.GachaDetailController.SelectedTimes,
                ( GachaResult gachaResult ) =>
                {
                    _gachaSceneController.GachaResult = gachaResult;

					// ガチャ結果カードデータをSceneController側へ保持しておく
					// ※GachaResultController側で保持したデータをカードオープン演出完了までにソートする処理が走ると演出側のカード順番が入れ替わって見えてしまためコントローラ間の依存が発生する
					_gachaSceneController.ResultCardInfoList =
						gachaResult.Inventories
                            .Select( inventory => CardInfo.Create( ( uint )inventory.ItemId ) )
                            .OrderBy( cardInfo => cardInfo.Rarity )
                            .ToList();

                    AnalysisLog_USE_ITEM analysisLog_use_item = null;
                    switch ( _gachaSceneController.GachaDetailController.SelectedGachaResourceType )
                    {
                    case GachaProduct.GachaResourceType.Coin:
                        {
                            // This is a fixed 100 coins per draw times the draw count, so
                            // SelectedTimes 10 logs 1000; the balance passed last is read after
                            // the result has arrived.
                            int consumeCoin = 100 * _gachaSceneController.GachaDetailController.SelectedTimes;
                            analysisLog_use_item = AnalysisLog_USE_ITEM.Create(
                                0,
                                RewardType.Coin,
                                RewardRouteType.Gacha,
                                _gachaSceneController.CurrentGachaHallModel.ID,
                                consumeCoin,
                                _gachaSceneController.GachaServiceManager.GetUserCoin() );
                        }
                        break;

                    case GachaProduct.GachaResourceType.Ticket:
                        // Ticket use is logged as 1 whatever SelectedTimes is, together with the
                        // remaining balance for this hall's tickets.
                        analysisLog_use_item = AnalysisLog_USE_ITEM.Create(
                            0,
                            RewardType.Ticket,
                            RewardRouteType.Gacha,
                            _gachaSceneController.CurrentGachaHallModel.ID,
                            1,
                            _gachaSceneController.GachaServiceManager.GetUserTicket( _gachaSceneController.CurrentGachaHallModel.ID ) );
                        break;

                    case GachaProduct.GachaResourceType.Gem:
                        {
                            // Price is multiplied by the draw count, so a Price of 300 with
                            // SelectedTimes 10 logs 3000 gems.
                            int consumeGem = ( int )_gachaSceneController.GachaDetailController.SelectedGachaProduct.Price * _gachaSceneController.GachaDetailController.SelectedTimes;
                            analysisLog_use_item = AnalysisLog_USE_ITEM.Create(
                                0,
                                RewardType.Gem,
                                RewardRouteType.Gacha,
                                _gachaSceneController.CurrentGachaHallModel.ID,
                                consumeGem,
                                _gachaSceneController.GachaServiceManager.GetUserGem() );
                        }
                        break;
                    }
                    AnalysisLogManager.Enqueue( analysisLog_use_item );

                    // One GACHA log is queued per drawn inventory entry, so a ten-card result
                    // queues ten; the discount and resource types go in as their integer enum
                    // values.
                    gachaResult.Inventories
                        .ForEach( inventory => AnalysisLogManager.Enqueue(
                            AnalysisLog_GACHA.Create(
                                _gachaSceneController.CurrentGachaHallModel.ID,
                                _gachaSceneController.GachaDetailController.SelectedTimes,
                                inventory.ItemId,
                                ( int )_gachaSceneController.GachaDetailController.SelectedGachaProduct.GachaDiscountType,
                                ( int )_gachaSceneController.GachaDetailController.SelectedGachaResourceType ) ) );

                    // The root is re-enabled here as well as in the subscriber, so it is active
                    // again as soon as the result is stored.
                    _gachaRoot.SetActive( true );

                    // Emitting before completing is what lets SelectMany pass a value on;
                    // OnCompleted alone would skip the subscriber and the Animation transition.
                    subject.OnNext( Unit.Default );
                    subject.OnCompleted();
                } );

            return subject;
        }

/*
 * 破棄メソッド
 */
        protected override void _OnEndState( string nextState )
        {
        }
    }
}
