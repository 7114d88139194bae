/*
 * Alliance picker screen for a deck. Initialize spawns one toggle per alliance master record under
 * a shared toggle group and fills the detail panel (images, name, ruby and description) for the
 * initially chosen alliance. When a toggle reports a selection, SelectedAllianceId changes at
 * once, but the panel first plays its close animation and only refreshes its images and texts when
 * that ends. Show and Hide drive the screen animator with the In and Out triggers and call an
 * optional callback afterwards. Awake must run before Show or Hide, because it caches the
 * CanvasGroup and AnimatorHandler they use.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Deck.UI.DeckEdit;
using Mana.Library.Animation;
using Mana.Model.MasterData;
using Mana.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// ReSharper disable once RedundantUsingDirective
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.AllianceSelection
{
    //// <summary>
    /// デッキ陣営選択時の陣営コンテナクラス
    /// </summary>
    public class DeckAllianceContainer : GameBehaviour
    {
        #region 定数

        /// <summary>
        /// トグルサイズ調整
        /// </summary>
        [SerializeField]
        private float _toggleScale = 1.4f;

        #endregion

        #region フィールド

        /// <summary>
        /// 陣営トグル配置親
        /// </summary>
        [SerializeField]
        private ToggleGroup _allianceToggleGroup;

        /// <summary>
        /// 陣営トグル生成元
        /// </summary>
        [SerializeField]
        private GameObject _allianceTogglePrefab;

        /// <summary>
        /// 陣営画像
        /// </summary>
        [SerializeField]
        private RawImage _allianceImage;

        /// <summary>
        /// 陣営背景画像
        /// </summary>
        [SerializeField]
        private RawImage _allianceBackgroundImage;

        /// <summary>
        /// 陣営テキスト
        /// </summary>
        [SerializeField]
        private Text _allianceText;

        /// <summary>
        /// アニメーション アニメーターハンドラー
        /// </summary>
        [SerializeField]
        private AnimatorHandler _allianceImageContainerAnimatorHandler;

        /// <summary>
        /// 陣営ルビーテキスト
        /// </summary>
        [SerializeField]
        private Text _allianceRubyText;

        /// <summary>
        /// 陣営説明テキスト
        /// </summary>
        [SerializeField]
        private Text _allianceDescriptionText;

        /// <summary>
        /// 陣営IDをキーとした陣営情報マスターデータのマップ
        /// </summary>
        private Dictionary<uint, AllianceModel> _allianceIdToModelMap;

        /// <summary>
        /// キャンバスグループ
        /// </summary>
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// スクリーンコンテナ アニメーターハンドラー
        /// </summary>
        private AnimatorHandler _screenContainerAnimatorHandler;

        #endregion

        #region プロパティ

        /// <summary>
        /// 選択済みの陣営のID
        /// </summary>
        public uint SelectedAllianceId { get; private set; }

        #endregion

        #region MonoBehaviourから継承

        //// <summary> 初期化 </summary>
        private void Awake()
        {
            // Both components are read from this same GameObject, and Show and Hide depend on
            // them, so they must sit alongside this behaviour.
            _canvasGroup = GetComponent<CanvasGroup>();
            _screenContainerAnimatorHandler = GetComponent<AnimatorHandler>();
        }

        #endregion

        #region publicメソッド

        /// <summary> 初期化 </summary>
        /// <param name="allianceModelList"><para>陣営情報マスターデータのリスト</para></param>
        /// <param name="initialAllianceId"><para>初期選択状態の陣営のID</para></param>
        public void Initialize(List<AllianceModel> allianceModelList, uint initialAllianceId = 1)
        {
            var allianceToggleParentTransform = _allianceToggleGroup.transform;

            // ToDictionary throws if two models share an ID, so the master list must hold unique
            // IDs; the selection handler later uses this map to find the model for a toggle's ID.
            _allianceIdToModelMap = allianceModelList.ToDictionary(model => model.ID, model => model);
            // This is set before any toggle is built, so it holds initialAllianceId even when no
            // model carries that ID; in that case no toggle starts on and _UpdateView is never
            // called here.
            SelectedAllianceId = initialAllianceId;
            allianceModelList.ForEach(allianceModel =>
            {
                var allianceToggle = CommonUITools.SpawnPrefab<AllianceToggle>(_allianceTogglePrefab, allianceToggleParentTransform);
                // Every toggle shares the same group and selection handler, and _toggleScale (1.4
                // by default) is passed on to each one.
                allianceToggle.Initialize(_allianceToggleGroup, _OnAllianceToggleSelected, _toggleScale);
                allianceToggle.UpdateView(allianceModel.ID);
                if (allianceModel.ID == initialAllianceId)
                {
                    // The matching toggle is switched on through SetIsOnSilently, and the panel is
                    // filled here directly rather than through the selection handler.
                    allianceToggle.SetIsOnSilently(true);
                    _UpdateView(allianceModel);
                }
                else
                {
                    allianceToggle.SetIsOnSilently(false);
                }
            });
        }

        /// <summary>
        /// 表示アニメーションを行います。
        /// </summary>
        /// <param name="onAnimationEnd">アニメーション終了時に発火する</param>
        public void Show(Action onAnimationEnd = null)
        {
            this.CachedGameObject.SetActive(true);
            // The image container's animator is moved to the last frame of its previous animation
            // before the screen's In trigger plays.
            _allianceImageContainerAnimatorHandler.MoveToLastFrameOfPrevAnimation();
            // The callback is wrapped so that a null onAnimationEnd is simply skipped.
            _screenContainerAnimatorHandler.Play(ScreenContainerAnimatorTrigger.In.ToString(), () =>
            {
                if (onAnimationEnd != null)
                {
                    onAnimationEnd();
                }
            });
        }

        /// <summary> 非表示 </summary>
        public void Hide(Action onAnimationEnd = null)
        {
            _screenContainerAnimatorHandler.Play(ScreenContainerAnimatorTrigger.Out.ToString(), () =>
            {
                // Deactivation and the reset of alpha to 0 wait until the Out animation has
                // finished, so the exit animation stays visible.
                this.CachedGameObject.SetActive(false);
                _canvasGroup.alpha = 0;

                if (onAnimationEnd != null)
                {
                    onAnimationEnd();
                }
            });
        }

        #endregion

        #region privateメソッド

        /// <summary> 表示更新 </summary>
        /// <param name="allianceModel"><para>表示する陣営の情報マスターデータ</para></param>
        private void _UpdateView(AllianceModel allianceModel)
        {
            // Both textures are looked up by the same alliance ID under two different texture
            // types: the medium alliance image and the deck background.
            _allianceImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceMedium, allianceModel.ID);
            _allianceBackgroundImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceDeckBackground, allianceModel.ID);
            _allianceText.text = allianceModel.Name;
            _allianceRubyText.text = allianceModel.RubyName;
            _allianceDescriptionText.text = allianceModel.Description;
        }

        #endregion

        #region イベントハンドラ

        /// <summary> 陣営選択時 </summary>
        /// <param name="allianceIdList"><para>選択された陣営のId</para></param>
        private void _OnAllianceToggleSelected(List<uint> allianceIdList)
        {
            // Single throws unless exactly one ID arrives, so this handler expects toggles that
            // each stand for one alliance.
            var allianceId = allianceIdList.Single();
            // The choice is recorded before the animation, so SelectedAllianceId already shows the
            // new alliance while the old details are still on screen.
            SelectedAllianceId = allianceId;

            _allianceImageContainerAnimatorHandler.Play(AllianceImageContainerAnimatorTrigger.Close.ToString(), () =>
            {
                // The lookup throws if the ID was not among the models passed to Initialize.
                _UpdateView(_allianceIdToModelMap[allianceId]);
            });
        }

        #endregion

        #region 列挙型

        /// <summary>
        /// 陣営画像を表示するコンテナのアニメーターのトリガーを表す列挙型
        /// </summary>
        private enum AllianceImageContainerAnimatorTrigger
        {
            Open, Close
        }

        /// <summary>
        /// スクリーンコンテナのアニメーターのトリガーを表す列挙型
        /// </summary>
        private enum ScreenContainerAnimatorTrigger
        {
            In, Out
        }
        #endregion
    }
}
