/*
 * Drives the player-name step of the tutorial inside the gacha scene. Entering clears the back-key
 * stack and touch guards, shows the name controller, hides the header and footer, and starts a
 * loop in which the input window leads to a confirm window and declining goes back to input.
 * Confirming shows a navigation text built with the entered name and queues the next tutorial step
 * detail. A screen touch then registers the push notification settings and switches to the
 * tutorial step given in the scene parameters.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Gacha.Controller;
using Mana.GameComponent.Tutorial;
using Mana.Scene;
using UnityEngine;

namespace Mana.GameComponent.Gacha
{
/*
 * チュートリアル名前入力ステート
 */
    public class GachaStateTutorialInputName : GachaStateBase
    {
        // コントローラ
        private TutorialInputNameController _tutorialInputNameController = null;


        public GachaStateTutorialInputName()
        {
            stateName = GachaRoot.State.TutorialInputName.ToString();
        }

        protected override void _OnInitialize()
        {
            base._OnInitialize();

            _tutorialInputNameController = _gachaSceneController.TutorialInputNameController;
            // The controller is initialized once with the scene controller when the state is
            // initialized, not on every entry.
            _tutorialInputNameController.Initialize( _gachaSceneController );
        }

        protected override void _OnBeginState( string previousState )
        {
            GameSingleton<BackKeyManager>      .Instance.ClearBackKeyStack();
            GameSingleton<TouchGuardManager>   .Instance.Clear( string.Empty );

            _tutorialInputNameController.SetActive( true );

            // 名前入力に入ってきた場合、ヘッダーとフッターのメニューを非表示にする
            _gachaSceneController.SetHeaderDisp( false );
            _gachaSceneController.GachaSelectFooter.CachedGameObject.SetActive( false );

            _tutorialInputNameController.BuildTutorialNavigation( "TUTORIAL_MODAL_PLAYER_NAME_INPUT_NAVI_TEXT", "Top" );
            _InputStep();
        }

        void _InputStep()
        {
            _tutorialInputNameController.BuildInputWindow( () => {
                _ConfirmStep();
            } );
        }

        void _ConfirmStep()
        {
            _tutorialInputNameController.BuildConfirmWindow( ( bool decide ) => {
                if ( decide )
                {
                    _TutorialTextStep();
                }
                else
                {
                    // Declining rebuilds the input window, so the two steps alternate until a name
                    // is confirmed.
                    _InputStep();
                }
            } );
        }

        void _TutorialTextStep()
        {
            // The result text is formatted with PlayerName, so it shows the name confirmed in the
            // previous step.
            string naviText = GameSingleton<LocalizationManager>.Instance.GetText( "TUTORIAL_MODAL_PLAYER_NAME_RESULT_NAVI_TEXT", _tutorialInputNameController.PlayerName );
            _tutorialInputNameController.BuildTutorialNavigation( naviText, "Center" );

            // 次のステップのチュートリアルを挿入
            GameSingleton<TutorialManager>.Instance.EnqueueCurrentTutorialStepDetail();

            _tutorialInputNameController.ScreenTouchEvent( () =>
                {
                    // プッシュ通知用の設定
                    SakashoPushNotification.RegisterPushNotificationSettings();

                    // 次のステップが届いていないとここに到達できないが、
                    // とはいえ残っている可能性があるので一応シーンパラメータで直接手動で上書き指定しておく
                    int nextTutorialStep = _gachaSceneController.SceneParam.TutorialStep;
                    // The step number comes from SceneParam rather than from whatever
                    // EnqueueCurrentTutorialStepDetail fetched.
                    GameSingleton<TutorialManager>.Instance.SwitchTutorialStep( nextTutorialStep );
                } );
        }
    }
}
