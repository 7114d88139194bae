/*
 * Sets up one reward display in the arena reward effect from an ArenaRewardInfo, then plays one of
 * six motions picked at random. A card reward activates the card branch and spawns a card view
 * with a rarity-based glow and a new-card badge. Every other type activates the item branch and
 * sets an item texture and an "x" count text, with Dust and Coin also loading a glow texture and
 * spawning an appear effect. The animator handler is looked up on first use and cached.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Arena.Controller.ViewController;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.Library.Animation;
using Mana.Model;
using Mana.Model.Card;
using static Mana.Model.Config;
using Mana.Model.Reward;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace Mana.GameComponent.Arena.UI.RewardEffect
{
    public class ArenaRewardCommonUI : GameBehaviour
    {
        /// <summary>
        /// Member names are passed as strings to the animator handler, so renaming a member changes
        /// the string it is given.
        /// </summary>
        private enum Motions {
            MotionA,
            MotionB,
            MotionC,
            MotionD,
            MotionE,
            MotionF,
        }

        // 共通設定
        //------------------------------------
        // Card
        [SerializeField]
        private Transform _cardParentTransform;
        [SerializeField]
        private GameObject _cardCommonPrefab;
        [SerializeField]
        private Image _cardGlowImage;

        [SerializeField]
        private Color _colorForEpic;
        [SerializeField]
        private Color _colorForLegendary;

        // Reward
        [SerializeField]
        private Transform _rewardParentTransform;
        [SerializeField]
        private RawImage _rewardImage;
        [SerializeField]
        private Text _rewardNumText;
        [SerializeField]
        private RawImage _rewardGlowImage;
        
        [SerializeField]
        private GameObject _newCardContainerGameObject;
        //------------------------------------

        private AnimatorHandler _animatorHandler;
        private System.Random _random = new System.Random();

        // Methods
        private AnimatorHandler _AnimatorHandler
        {
            // The result is cached after the first successful lookup; while GetComponent finds
            // nothing, the lookup repeats on each access.
            get
            {
                if (_animatorHandler == null)
                {
                    _animatorHandler = GetComponent<AnimatorHandler>();
                }
                return _animatorHandler;
            }
        }
        public void Initialize(ArenaRewardInfo rewardInfo)
        {
            RewardType type = rewardInfo.rewardType;
            uint id = rewardInfo.id;
            int num = rewardInfo.num;
            
            // Cardはnumは使用しない.
            _cardParentTransform.gameObject.SetActive(type == RewardType.Card);
            // CardはRewardと排他
            _rewardParentTransform.gameObject.SetActive(type != RewardType.Card);

            // Each branch sets only the children it uses: the item glow is activated only for Dust
            // and Coin, and the new-card badge is set only for cards, so other types leave those
            // objects as they were.
            switch (type) {
                case RewardType.Gem:
                    _rewardImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(
                        ResourceManager.TextureType.Item,
                        Config.GEM_ITEM_IMAGE_ID
                    );
                    _rewardNumText.gameObject.SetActive(true);
                    _rewardNumText.text = "x" + num;
                    break;
                case RewardType.Dust:
                    _rewardImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(
                        ResourceManager.TextureType.Item,
                        Config.DUST_ITEM_IMAGE_ID
                    );
                    _rewardNumText.gameObject.SetActive(true);
                    _rewardNumText.text = "x" + num;

                    // グローの設定
                    _rewardGlowImage.gameObject.SetActive(true);
                    _rewardGlowImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(
                        ResourceManager.TextureType.Item,
                        "glow_" + Config.DUST_ITEM_IMAGE_ID
                    );

                    // エフェクト取得
                    GameObject effectPrefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(
                        ResourceManager.PrefabType.ArenaReward,
                        "RewardAppear" + Config.DUST_ITEM_IMAGE_ID,
                        false
                    );

                    // エフェクト生成
                    CommonUITools.SpawnPrefab(effectPrefab, _rewardParentTransform);
                    break;
                case RewardType.Card:
                    CardInfo cardInfo = rewardInfo.cardInfo;

                    CardCommon cardCommon = CommonUITools.SpawnPrefab<CardCommon>(
                        prefab: _cardCommonPrefab,
                        spawnParent: _cardParentTransform,
                        worldPositionStays: false
                    );
                    cardCommon.SetCard(cardInfo, ResourceManager.TextureType.Card, false, true);

                    // グローの設定
                    _cardGlowImage.gameObject.SetActive(true);
                    // Only Epic and Legendary change the glow color; other rarities keep the glow
                    // active with its existing color.
                    if (cardInfo.Rarity == Config.Card.Rarity.EPIC)
                    {
                        _cardGlowImage.color = _colorForEpic;
                    }
                    else
                    if (cardInfo.Rarity == Config.Card.Rarity.LEGENDARY)
                    {
                        _cardGlowImage.color = _colorForLegendary;
                    }

                    _rewardImage.gameObject.SetActive(false);
                    _rewardNumText.gameObject.SetActive(false);

                    _newCardContainerGameObject.SetActive(rewardInfo.isNew);
                    break;
                case RewardType.Coin:
                    _rewardImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(
                        ResourceManager.TextureType.Item,
                        Config.COIN_ITEM_IMAGE_ID
                    );
                    _rewardNumText.gameObject.SetActive(true);
                    _rewardNumText.text = "x" + num;
                    
                    // グローの設定
                    _rewardGlowImage.gameObject.SetActive(true);
                    _rewardGlowImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(
                        ResourceManager.TextureType.Item,
                        "glow_" + Config.COIN_ITEM_IMAGE_ID
                    );

                    // エフェクト取得
                    GameObject effectPrefab2 = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(
                        ResourceManager.PrefabType.ArenaReward,
                        "RewardAppear" + Config.COIN_ITEM_IMAGE_ID,
                        false
                    );

                    // エフェクト生成
                    CommonUITools.SpawnPrefab(effectPrefab2, _rewardParentTransform);
                    break;
                case RewardType.Ticket:
                    // Ticket textures are keyed by the reward's own id, while the other item types
                    // use fixed image ids from Config.
                    _rewardImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(
                        ResourceManager.TextureType.GachaTicketThumbnail,
                        id
                    );
                    _rewardNumText.gameObject.SetActive(true);
                    _rewardNumText.text = "x" + num;
                    break;
                case RewardType.ArenaChip:
                    _rewardImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(
                        ResourceManager.TextureType.Item,
                        Config.ARENA_CHIP_ITEM_IMAGE_ID
                    );
                    _rewardNumText.gameObject.SetActive(true);
                    _rewardNumText.text = "x" + num;
                    break;
            }

            _PlayRandomMotion();
        }

        /// <summary>
        /// Enum.GetValues returns all six members and Random.Next excludes its upper bound, so the
        /// index runs from 0 to 5 and each motion is equally likely; index 2 selects MotionC, and
        /// that name is what gets played.
        /// </summary>
        private void _PlayRandomMotion()
        {
            Array motions = Enum.GetValues(typeof(Motions));
            _AnimatorHandler.Play(motions.GetValue(_random.Next(0, motions.Length)).ToString(), false);
        }
    }
}
