/*
 * Shows a modal that points players to a feature when the induction service reports a pending
 * induction ID for a screen location. A non-zero ID is turned into a model whose type and param1
 * choose a cached or new window, and the ID is then reset through a transaction. The Observable
 * variant also hooks both buttons to a fresh Subject, so the caller's stream continues on either
 * button press. Windows are cached by type and param1 and never removed, and reusing one unhooks
 * the Subject so only the current caller is signalled.
 */
using Mana.Framework.GameComponent;
using static Mana.Model.Config;
using Mana.Model.Induction;
using Mana.Model.MasterData;
using Mana.Service.Induction;
using UnityEngine;
using UniRx;
using System.Collections.Generic;
using Mana.GameComponent.Common.UI;
using Mana.Model.SceneParameter;
using MIDEFEN.Repository;

namespace Mana.GameComponent.Common.Controller
{

    /// <summary>
    /// ユーザーの特定行動に新規機能を認識させるためのモーダルを制御する
    /// </summary>
    public class InductionModalController : GameBehaviour
    {

        /// <summary>
        /// 会話モードのモーダルイ?????[
        /// </summary>
        [SerializeField]
        Transform _modalWindowBaseTransform = null;

        /// <summary>
        /// キャラクター入り誘導モードウィンドウプレハブ (ほぼ廃止、ダンゴモーダル用にたまに使用する)
        /// </summary>
        [SerializeField]
        GameObject _inductionByCharacterModalWindowPrefab = null;

        /// <summary>
        /// 文字列だけの誘導モードウィンドウプレハブ
        /// </summary>
        [SerializeField]
        GameObject _inductionByDescriptionModalWindowPrefab = null;

        /// <summary>
        /// 誘導情報サービス
        /// </summary>
        private InductionService _inductionService;

        /// <summary>
        /// モーダル外をボタンをタップするとストリームに通知を行うためのサブジェクト
        /// </summary>
        private Subject<Unit> _anyButtonClickedSubject;

        /// <summary>
        /// 現在のモーダルを管理するためのモーダルのDictionary
        /// </summary>
        private Dictionary<string, InductionModalWindow> _modalDictionary = new Dictionary<string, InductionModalWindow>();

        /// <summary>
        /// 初期う?
        /// </summary>
        public void Initialize()
        {
            // The service is created here, so every method that uses it depends on Initialize
            // having run first.
            _inductionService = new InductionService();
        }

        /// <summary>
        /// 誘導が必要か確認しモーダルウィンドウを出力する
        /// </summary>
        /// <param name="showingPlace">表示場所</param>
        public void ShowInductionIfNeeded(ShowingPlace showingPlace)
        {
            // 誘導IDの取得
            var induction = _GetInductionModalModel(showingPlace);
            // A null model means no induction is pending for this place, so nothing is shown and
            // nothing is reset.
            if (induction == null)
            {
                return;
            }

            // ?e?L?X?g?\??
            ShowModalWindow(induction);

            // ?_?C?A?O???[?h????C?x???g?h?c????????
            var transaction = new StorableDaoTransaction();
            _inductionService.ResetInductionId(showingPlace, transaction);
            // The commit runs asynchronously after the window is already shown; the empty handlers
            // discard both its result and any error.
            transaction.Commit()
                .Subscribe(_ => {}, _ => {})
                .AddTo(this);
        }

        /// <summary>
        /// 誘導が必要か確認し誘導後に処理を行うためのストリームを?Ԃ? モーダルウィンドウを出力する
        /// 見栄え上の都合上あとでストリームから流す ReturnUnit() を遅延させるのは可能だが必要になるまでが微妙に長いので力付くで解消している
        /// </summary>
        /// <param name="showingPlace">表示場所</param>
        /// <returns>モーダルが閉じられた後に処理を引き継ぐことができるストリームを返却する</returns>
        public IObservable<Unit> ShowInductionIfNeededObservable(ShowingPlace showingPlace)
        {
            // 誘導IDの取得
            var induction = _GetInductionModalModel(showingPlace);
            // With nothing to show, the caller's stream continues at once with a single Unit.
            if (induction == null)
            {
                // 誘導しない場合はそのままストリームを実行する
                return Observable.ReturnUnit();
            }

            // ?e?L?X?g?\??
            _ShowModalWindowObservable(induction);

            // ?_?C?A?O???[?h????C?x???g?h?c????????
            var transaction = new StorableDaoTransaction();
            _inductionService.ResetInductionId(showingPlace, transaction);
            // As in ShowInductionIfNeeded, commit errors are ignored and do not reach the returned
            // stream.
            transaction.Commit()
                .Subscribe(_ => {}, _ => {})
                .AddTo(this);

            // This is the Subject created just above in _ShowModalWindowObservable, which emits
            // when either the yes or the no button is pressed.
            return _anyButtonClickedSubject.AsObservable();
        }

        /// <summary>
        /// 指定したモーダルデータ?Ɉ???モーダルウィンドウを表示する
        /// </summary>
        /// <param name="inductionModel">誘導モーダルデータ</param>
        public void ShowModalWindow(InductionModalModel inductionModel)
        {
            // キャッシュデータの検索とモーダルの生成
            var modal = _GetModalWindow(inductionModel.ModalType, inductionModel.Param1);
            // モーダルウィンドウの表示
            modal.Show(inductionModel);
        }

        /// <summary>
        /// レコード情?????か?会話モーダルキャラモデルを取得する
        /// </summary>
        /// <param name="showingPlace">表示場所</param>
        /// <returns>会話モデル</returns>
        private InductionModalModel _GetInductionModalModel(ShowingPlace showingPlace)
        {
            // 誘導データの取得
            var id = _inductionService.GetCurrentInductionId(showingPlace);
            // ID 0 marks that no induction is pending.
            if (id == 0)
            {
                return null;
            }
            // 誘導キャラモデルの生成
            return _inductionService.CreateInductionModelBy(id);
        }

        /// <summary>
        /// 指定したモーダルデータ?ɉ???Observable の戻り値を受け取るモーダルウィンドウを表示する
        /// </summary>
        /// <param name="inductionModel">誘導モーダルデータ</param>
        private void _ShowModalWindowObservable(InductionModalModel inductionModel)
        {
            // キャッシュデータの検索とモーダルの生成
            var modal = _GetModalWindow(inductionModel.ModalType, inductionModel.Param1);

            // ストリームを流す用のサブジェクトを切り替えてモーダルを既存の動作にかすめて無効化する
            modal.onNoButtonClicked += _ChangeDefaultAnyButtonClickedSubject;
            // Both buttons are hooked after _GetModalWindow has unhooked any earlier subscription,
            // so each button carries the handler exactly once.
            modal.onYesButtonClicked += _ChangeDefaultAnyButtonClickedSubject;
            // Creating a new Subject on each call means a stream returned to an earlier caller
            // never receives later button presses.
            _anyButtonClickedSubject = new Subject<Unit>();

            // モーダルウィンドウの表示
            modal.Show(inductionModel);
        }

        /// <summary>
        /// 選択したモーダルの種類のモーダルウィンドウを表示用サービスから取得する
        /// </summary>
        /// <param name="modalType">モーダルの種類</param>
        /// <param name="param1">表示に使うパラメータ</param>
        /// <returns></returns>
        private InductionModalWindow _GetModalWindow(ModalType modalType, string param1)
        {
            // For example, ModalType.EpisodeInduction with param1 "3" gives the key
            // "EpisodeInduction:3".
            var key = modalType.ToString() + ":" + param1;
            // Dictionaryにキャッシュが存在しているか調べる
            if (_modalDictionary.ContainsKey(key))
            {
                // Dictionaryのモーダル情報を取得する
                var modal = _modalDictionary[key];

                // 切り替えた動作を初期値に戻す
                modal.onNoButtonClicked -= _ChangeDefaultAnyButtonClickedSubject;
                // Cached windows are keyed by modal type and param1, so a reused window always
                // matches the param1 it was created with.
                modal.onYesButtonClicked -= _ChangeDefaultAnyButtonClickedSubject;

                // 存在している場合は取り出して終了
                return modal;
            }
            // 条件で使うプレハブを生成して誘導モーダルを作る
            var w = _CreateConversationInductionWindow(modalType, param1);
            // 生成したウィンドウを代入する
            _modalDictionary.Add(key, w);
            // New windows are added to the cache before they are shown, so the next request with
            // the same key reuses this instance.
            return w;
        }

        /// <summary>
        /// 条件に合った誘導モーダルウィンドウの生成を行う
        /// </summary>
        /// <param name="modalType">モーダルの種類</param>
        /// <param name="param1">置換文字列などモーダルの種類に応じて使われるパラメータ</param>
        /// <returns>指定した条件に合ったウィンドウオブジェクト</returns>
        private InductionModalWindow _CreateConversationInductionWindow(ModalType modalType, string param1)
        {
            // 入れる画像に応じてプレハブを切り替える
            var inductionPrefab = modalType == ModalType.GachaInduction ? _inductionByDescriptionModalWindowPrefab : _inductionByCharacterModalWindowPrefab;
            // モーダルウィンドウ生成
            var modalWindow = CommonUITools.SpawnPrefab<InductionModalWindow>(inductionPrefab, _modalWindowBaseTransform);

            // 閉じた時の動作設定
            modalWindow.onNoButtonClicked += modalWindow.Hide;
            // Added when the window is created, so this handler runs on every yes press, together
            // with any Subject handler added later.
            modalWindow.onYesButtonClicked += () =>
            {
                // Every case except BrowserInduction switches scene without hiding the window; any
                // type not listed here hits the assert.
                switch (modalType)
                {
                    case ModalType.RankmatchInduction:   // ?R?????Z?E??????????
                        SceneSwitcher.SwitchScene(Scenes.Colosseum);
                        break;
                    case ModalType.EpisodeInduction:   // ?X?g?[???[???ڂɕ??????邨???
                        // param1 must be an unsigned integer string: "12" is passed as 12, and
                        // text that is not a number makes uint.Parse throw.
                        var num = uint.Parse(param1);
                        var sceneStoryPram = new StorySceneParam(StorySceneParam.SceneType.EpisodeSelect, num);
                        SceneSwitcher.SwitchScene(Scenes.Story, sceneStoryPram);
                        break;
                    case ModalType.BrowserInduction:    // ?u???E?U?Ɉړ???????
                        // For this type param1 is a localization key, and the localized text is
                        // opened as the URL.
                        var url = GameSingleton<LocalizationManager>.Instance.GetText(param1);
                        Application.OpenURL(url);
                        // The scene does not change here, so the window is hidden and is gone when
                        // the player returns to the app.
                        modalWindow.Hide();      // ?A?v???ɖ߂??
                        break;
                    case ModalType.GachaInduction:      // ?K?`????
                        SceneSwitcher.SwitchScene(Scenes.Gacha);
                        break;
                    default:
                        MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "不正なモーダルタイプです:" + modalType);
                        break;
                }
            };

            // 初期設定
            modalWindow.Initialize();
            // Initialize runs after the handlers are attached, and the caller shows the window.
            return modalWindow;
        }

        /// <summary>
        /// モーダル外のタップを検知して特定のイベントを引き継ぐためのサブジェクトを初期値に戻す
        /// </summary>
        private void _ChangeDefaultAnyButtonClickedSubject()
        {
            // Emits on the Subject from the latest _ShowModalWindowObservable call; it is only
            // hooked to button events there, which create that Subject first.
            _anyButtonClickedSubject.OnNext(Unit.Default);
        }
    }
}
