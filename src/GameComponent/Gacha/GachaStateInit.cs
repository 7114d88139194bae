/*
 * Waits for the showcase's product list to be built, then chooses the first gacha screen. The
 * build runs under a connecting overlay, with RethrowIfSakashoException and a Retry dialog for
 * game exceptions, and the coroutine yields one frame at a time until the subscriber clears the
 * loading flag. If a gacha ID is preset, it selects that banner and moves to FreeDetail or
 * GemDetail depending on whether the gacha is free.
 */
using UnityEngine;
using UniRx;
using System.Collections;
using Mana.Framework.UI;
using Mana.Framework.Exception;
using Mana.Scene;

namespace Mana.GameComponent.Gacha
{
public class GachaStateInit : GachaStateBase
{
    public GachaStateInit()
    {
        stateName = GachaRoot.State.Init.ToString();
    }

    protected override IEnumerator _Coroutine()
    {
        bool loading = true;

        Observable.ReturnUnit()
            .UsingConnectingOverlayWith(_ =>
                _gachaSceneController.GachaShowcaseController.CreateGachaProductList())
            .RethrowIfSakashoException()
            .ShowDialogIfGameException(ExceptionDialogType.Retry)
            .Subscribe(_ =>
            {
                loading = false;
            });

        while ( loading )
        {
            yield return null;
        }

        // Showcase is the fallback when SceneParam.GachaId is 0.
        GachaRoot.State nextState = GachaRoot.State.Showcase;
        // 初期表示するガチャIDが指定されていたら
        if ( _gachaSceneController.SceneParam.GachaId != 0 )
        {
            // 指定ガチャの詳細を表示する
            _gachaSceneController.SelectedBanner( _gachaSceneController.SceneParam.GachaId );
            if ( _gachaSceneController.IsCurrentGachaFree() )
            {
                // 無料ガチャ
                nextState = GachaRoot.State.FreeDetail;
            }
            else
            {
                // ジェムガチャ・他リソースガチャ
                nextState = GachaRoot.State.GemDetail;
            }
        }

        StateMachine.Goto( nextState.ToString() );
    }
}
}
