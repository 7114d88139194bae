/*
 * Runs the gacha top screen. On entry it records the previous state, initializes the header,
 * builds the banner page with OnClickBanner as its tap handler, activates the root and clears the
 * touch guards. On exit it deactivates the root and destroys the page. A banner tap selects that
 * hall and moves to FreeDetail or GemDetail depending on whether the selected gacha is free.
 */
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Gacha.Controller;
using Mana.Framework.GameComponent;
using Mana.Scene;

namespace Mana.GameComponent.Gacha
{
/*
 * ガチャトップステート
 */
    public class GachaStateShowcase : GachaStateBase
    {
        // ガチャトップ画面コントローラ
        private GachaShowcaseController _gachaShowcaseController  = null;

        public GachaStateShowcase()
        {
            stateName = GachaRoot.State.Showcase.ToString();
        }

        protected override void _OnInitialize()
        {
            base._OnInitialize();

            _gachaShowcaseController = _gachaSceneController.GachaShowcaseController;
        }

        protected override void _OnBeginState( string previousState )
        {
            _gachaRoot.SetPreviousState( previousState );

            _gachaSceneController.GachaHeader.Initialize();
            _gachaShowcaseController.BuildPage( OnClickBanner );

            _gachaRoot.SetActive( true );
            GameSingleton<TouchGuardManager>.Instance.Clear( string.Empty );
        }

        protected override void _OnEndState( string nextState )
        {
			_gachaRoot.SetActive( false );
            _gachaShowcaseController.DestroyPage();
        }



        /*
         * UIタッチイベント
         */
        public void OnClickBanner( uint gachaHallId )
        {
			// 画面がアクティブでない時（解除スライド中など）は、タッチできないように制御する
			if ( !_gachaRoot.IsActive() )
            {
                return;
            }
            // SelectedBanner has to run before IsCurrentGachaFree, because the free check reads
            // the gacha that has just been selected.
            _gachaSceneController.SelectedBanner( gachaHallId );

            if ( _gachaSceneController.IsCurrentGachaFree() )
            {
                // 無料ガチャ
                StateMachine.Goto( GachaRoot.State.FreeDetail.ToString() );
            }
            else
            {
                // ジェムガチャ・他リソースガチャ
                StateMachine.Goto( GachaRoot.State.GemDetail.ToString() );
            }
		}
    }
}
