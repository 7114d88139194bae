/*
 * Plays the result of a gacha movie for one card. It shows the card's details and its alliance,
 * then plays card, NEW, camera, rarity-text and effect animations picked by a rarity-based index
 * into three parallel name tables and two prefab lists. Initialize must run before Play, because
 * it spawns the card detail and alliance objects that Play uses. Stop hides the card and alliance
 * and destroys the spawned rarity text. The spawned effect stays until the next Play destroys it,
 * so only one effect instance exists at a time.
 */
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Resource;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Gacha.UI
{
    /// <summary>
    /// ガチャムービー演出の結果カードルートのコンテナ
    /// </summary>
    public class GachaMovieResultCardDetailContainer : GameBehaviour
    {
        #region serialize-field

        /// <summary>演出カード用アニメーションハンドラ</summary>
        [SerializeField]
        private AnimatorHandler _cardAnimatorHandler;

        /// <summary>NEW演出カード用アニメーションハンドラ</summary>
        [SerializeField]
        private AnimatorHandler _newAnimatorHandler;

        /// <summary>背景用アニメーションハンドラ</summary>
        [SerializeField]
        private AnimatorHandler _cameraAnimatorHandler;

        /// <summary>カード詳細共通親トランスフォーム</summary>
        [SerializeField]
        private Transform _cardDetailCommonParentTransform;

        /// <summary>演出テキストの親トランスフォーム</summary>
        [SerializeField]
        private Transform _cardRarityTextParentTransform;

        /// <summary>演出エフェクトの親トランスフォーム</summary>
        [SerializeField]
        private Transform _cardEffectParentTransform;

        /// <summary>カード詳細共通プレハブ</summary>
        [SerializeField]
        private GameObject _cardDetailCommonPrefab;

        /// <summary>演出テキストプレハブリスト</summary>
        [SerializeField]
        private List<GameObject> _cardRarityTextPrefabList;

        /// <summary>演出エフェクトプレハブリスト</summary>
        [SerializeField]
        private List<GameObject> _cardEffectPrefabList;

        /// <summary>アライアンスコンテナプレハブ</summary>
        [SerializeField]
        private GameObject _allianceContainerPrefab;

        /// <summary>アライアンスコンテナの親トランスフォーム</summary>
        [SerializeField]
        private Transform _allianceContainerParentTransform;

        #endregion

        #region private-field

        /// <summary>
        /// These four are set at runtime and not serialized. The first two are spawned once by
        /// Initialize, and the last two point into prefab instances that Play spawns.
        /// </summary>
        private RewardAllianceContainer _allianceContainer;
        private CardDetailCommon _cardDetailCommon;
        private AnimatorHandler _cardRarityTextAnimationHandler;
        private AnimatorHandler _cardEffectAnimationHandler;

        /// <summary>アニメーションの名前</summary>
        private readonly string[] _animationNames = new string[]
            {
                "Open",
                "Open",
                "Open",
                "Open",
                "OpenLegend",
                "OpenLegend",
            };

        /// <summary>アニメーションの名前</summary>
        private readonly string[] _rarityAnimationNames = new string[]
            {
                "Open",
                "Open",
                "Open",
                "Open",
                "Open",
                "Open",
            };

        /// <summary>アニメーションの名前</summary>
        private readonly string[] _cameraAnimationNames = new string[]
            {
                "CameraDefault",
                "CameraDefault",
                "CameraDefault",
                "CameraDefault",
                "CameraLegend",
                "CameraLegend",
            };

        #endregion

        #region public-methods

        /// <summary>
        /// アクティブ管理を行う
        /// </summary>
        /// <param name="active">アクティブ判定</param>
        public void SetActive(bool active)
        {
            // Switches the whole container on or off without touching any animation or spawned
            // objects.
            CachedGameObject.SetActive(active);
        }

        /// <summary>
        /// カードのプレイを行う
        /// </summary>
        /// <param name="cardInfo">カード情報</param>
        /// <param name="isNew">N E W フラグ</param>
        /// <param name="canRankUpEffect">ランクアップ判定</param>
        public void Play(CardInfo cardInfo, bool isNew, bool canRankUpEffect)
        {
            // The card and alliance views are shown again here because Stop hides them.
            _cardDetailCommon.CachedGameObject.SetActive(true);
            _cardDetailCommon.SetCard(cardInfo, ResourceManager.TextureType.Card);

            _allianceContainer.CachedGameObject.SetActive(true);
            _allianceContainer.UpdateByAlliance(cardInfo.AllianceModel);

            // The index is the rarity minus one, so a rarity value of 3 picks entry 2 of each name
            // table and prefab list. With canRankUpEffect set and a legendary card, the index is
            // the raw LEGENDARY value instead, which is one entry past the usual legendary entry.
            int animationIndex = (int)cardInfo.Rarity - 1;
            if (canRankUpEffect && (long)cardInfo.Rarity == (long)Mana.Model.Config.Card.Rarity.LEGENDARY)
            {
                animationIndex = (int)Mana.Model.Config.Card.Rarity.LEGENDARY;
            }

            Play(animationIndex, isNew);
        }

        /// <summary>
        /// カードのプレイを行う
        /// </summary>
        /// <param name="animationIndex">アニメーション番号</param>
        /// <param name="isNew">N E W フラグ</param>
        public void Play(int animationIndex, bool isNew)
        {
            // Every table and list is indexed with the same animationIndex, so the three name
            // arrays and both prefab lists must stay aligned and long enough for the largest index
            // used. The name arrays hold 6 entries, indexes 0 to 5.
            _cardAnimatorHandler.Play(_animationNames[animationIndex]);

            // アライアンスエフェクトを再生する
            _allianceContainer.AnimatorHandler.Play("In");

            // The NEW marker is only switched on here; Stop and Initialize are what hide it again.
            if (isNew)
            {
                _newAnimatorHandler.CachedGameObject.SetActive(true);
                _newAnimatorHandler.Play(_animationNames[animationIndex]);
            }
            if (animationIndex >= 0 && _cardRarityTextPrefabList[animationIndex] != null)
            {
                // The handler lives on the "GachaTextAnimatorRoot" child of the spawned prefab.
                // That is why Stop destroys the handler transform's parent, which removes the
                // whole spawned instance.
                var gameObject = _cardRarityTextPrefabList[animationIndex].SpawnPrefab(_cardRarityTextParentTransform);
                _cardRarityTextAnimationHandler = gameObject.transform.FindChild("GachaTextAnimatorRoot").GetComponent<AnimatorHandler>();
                _cardRarityTextAnimationHandler.Play(_rarityAnimationNames[animationIndex]);
            }
            // The previous card's effect is removed before a new one is spawned. This is the only
            // place it is destroyed, since Stop leaves it alone.
            if (_cardEffectAnimationHandler != null)
            {
                Destroy(_cardEffectAnimationHandler.CachedTransform.parent.gameObject);
                _cardEffectAnimationHandler = null;
            }

            if (_cameraAnimatorHandler != null)
            {
                _cameraAnimatorHandler.Play(_cameraAnimationNames[animationIndex]);
            }

            if (animationIndex >= 0 && _cardEffectPrefabList[animationIndex] != null)
            {
                var gameObject = _cardEffectPrefabList[animationIndex].SpawnPrefab(_cardEffectParentTransform);
                _cardEffectAnimationHandler = gameObject.transform.FindChild("GachaCardEffectAnimatorRoot").GetComponent<AnimatorHandler>();
                // Unlike the rarity text, the effect prefab's handler is null-checked, so an
                // effect prefab without a "GachaCardEffectAnimatorRoot" handler is spawned but not
                // played, and is not tracked for later removal.
                if (_cardEffectAnimationHandler != null)
                {
                    _cardEffectAnimationHandler.Play(_rarityAnimationNames[animationIndex]);
                }
            }
        }

        /// <summary>
        /// アニメーションを停止する
        /// </summary>
        public void Stop()
        {
            // Each field is null-checked, so Stop can run before Initialize or before any Play.
            if (_newAnimatorHandler != null)
            {
                _newAnimatorHandler.CachedGameObject.SetActive(false);
            }
            if (_cardDetailCommon != null)
            {
                _cardDetailCommon.CachedGameObject.SetActive(false);
            }
            if (_allianceContainer != null)
            {
                _allianceContainer.CachedGameObject.SetActive(false);
            }
            if (_cardRarityTextAnimationHandler != null)
            {
                // Destroying the parent removes the whole spawned rarity-text prefab, and clearing
                // the field keeps a second Stop from touching the destroyed object.
                Destroy(_cardRarityTextAnimationHandler.CachedTransform.parent.gameObject);
                _cardRarityTextAnimationHandler = null;
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize()
        {
            // This hides the NEW marker on every call, but the card detail and alliance objects
            // are spawned only once, so repeated Initialize calls reuse them.
            _newAnimatorHandler.CachedGameObject.SetActive(false);

            if (_cardDetailCommon == null)
            {
                _cardDetailCommon = CommonUITools.SpawnPrefab<CardDetailCommon>(_cardDetailCommonPrefab, _cardDetailCommonParentTransform, true);
            }
            if (_allianceContainer == null)
            {
                _allianceContainer = CommonUITools.SpawnPrefab<RewardAllianceContainer>(_allianceContainerPrefab, _allianceContainerParentTransform, true);
            }
        }

        #endregion
    }
}
