/*
 * Title area for normal stages. SyncHeader fills the episode and world texts plus the world image.
 * Show flies the area from wherever SetInitPosition placed it back to the position captured by
 * Initialize, and Hide flies it to a given world position. Initialize must run before Show,
 * otherwise the target position stays Vector3.zero. The selection and back-wave effects are
 * started at the area's current spot during these moves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Model.Story;
using Mana.Resource;

namespace Mana.GameComponent.Story.UI.Common
{
    /// <summary>
    /// 通常ステージの題名のエリア.
    /// </summary>
    [RequireComponent(typeof(AnimatorHandler))]
    public class NormalStageEyecatch : Eyecatch
    {
        /// <summary>
        /// Seconds for the entry tween, which runs alongside the In animator trigger.
        /// </summary>
        const float _MOVE_IN_DURATION = 0.58f;  // 登場時の移動アニメーションにかける時間
        const float _MOVE_OUT_DURATION = 0.28f;  // 退場時の移動アニメーションにかける時間

        [SerializeField]
        Text _episodeText;  // 節テキスト

        [SerializeField]
        Text _worldNameText;  // ワールド名テキスト

        [SerializeField]
        Text _worldSubNameText;  // ワールドのサブ名テキスト

        [SerializeField]
        RawImage _worldIamge;  // ワールド背景画像

        [SerializeField]
        GameObject _titleBaseObject;   // タイトルのベース

        [SerializeField]
        XffectHelper _normalStageSelectEffectHelper;  // ステージ選択のエフェクト発生要素

        [SerializeField]
        XffectHelper _normalStageBackEffectHelper;  // ステージ選択の戻りの波エフェクト発生要素

        #region Public functions

        /// <summary>
        /// ヘッダーを章情報と同期する.
        /// </summary>
        /// <param name="storyEpisode">ストーリーの節.</param>
        /// <param name="storyWorld">現在表示しているワールド.</param>
        public override void SyncHeader(StoryEpisode storyEpisode, StoryWorld storyWorld)
        {
            // Recorded so callers can tell which world this header last showed.
            CurrentWorldId = storyWorld.WorldModel.ID;
            _episodeText.text = storyEpisode.EpisodeModel.Name;
            _worldNameText.text = storyWorld.WorldModel.RubyName;  // バトル画面を踏まえて、ルビ付きを使用する
            _worldSubNameText.text = storyWorld.WorldModel.SubName;
            _worldIamge.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.StoryWorld, storyWorld.WorldModel.ImageId);
        }

        /// <summary>
        /// 表示.
        /// </summary>
        /// <param name="isAnimation">アニメ表示の有無.</param>
        /// <param name="callback">コールバック.</param>
        public override void Show(bool isAnimation, Action callback)
        {
            // The title base stays hidden until the entry finishes; then the wrapper turns it on
            // before running the caller's callback.
            _titleBaseObject.SetActive(false);
            Action animtionFinishFunc = () =>
            {
                _titleBaseObject.SetActive(true);
                CallbackUtil.Run(callback);
            };
            CachedGameObject.SetActive(true);
            if (isAnimation) // アニメーションあり
            {
                // エフェクトの出現タイミング前に、エフェクトを発生させて良い場所に移動させる.
                _normalStageSelectEffectHelper.CachedTransform.localPosition = CachedTransform.localPosition;
                _normalStageSelectEffectHelper.CachedGameObject.SetActive(true);
                _normalStageSelectEffectHelper.RestartEffect();
                // デフォルト位置まで移動
                CachedTransform.DOLocalMove(_originalLocalPosition, _MOVE_IN_DURATION).SetEase(Ease.OutBack);
                // アニメ処理は登場で処理する
                _animatorHandler.Play(Convert.ToString(_Trigger.In), animtionFinishFunc);
            }
            else  // アニメーションなし
            {
                // Without animation the area snaps home and the finish wrapper runs at once, so
                // the title and the callback appear in the same call.
                CachedTransform.localPosition = _originalLocalPosition;
                CallbackUtil.Run(animtionFinishFunc);
            }
        }

        /// <summary>
        /// 非表示.
        /// </summary>
        /// <param name="backWorldPosition">直近で表示していたワールドの座標.</param>
        /// <param name="callback">コールバック.</param>
        public override void Hide(Vector3 backWorldPosition, Action callback)
        {
            // 移動
            CachedTransform.DOMove(backWorldPosition, _MOVE_OUT_DURATION);

            // The 0.28-second DOMove above starts alongside Out. The action given here places the
            // back-wave effect wherever the area has moved to at that moment, and the caller's
            // callback is passed as the final argument.
            _animatorHandler.PlayWithNext(Convert.ToString(_Trigger.Out), () =>
            {
                // エフェクトの出現タイミング前に、エフェクトを発生させて良い場所に移動させる.
                _normalStageBackEffectHelper.CachedTransform.localPosition = CachedTransform.localPosition;
                _normalStageBackEffectHelper.CachedGameObject.SetActive(true);
                _normalStageBackEffectHelper.RestartEffect();
            }, callback);
        }

        #endregion
    }
}
