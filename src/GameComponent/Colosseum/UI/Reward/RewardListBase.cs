/*
 * Draws one ranking tier of the reward list: its title and suffix text, rank icon, card rewards
 * placed into a fixed set of slots with name labels, and a spawned row for each item reward. Each
 * SetData call spawns new card and item children into the slots and the container. Taps on filled
 * card slots are forwarded through OnTappedCard to the owner. SetCurrent switches between the
 * normal frame and the current-reward frame, and subclasses override it to add more decoration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mana.Model;
using Mana.Model.Card;
using Mana.Model.Colosseum;

using Mana.Resource;

using Mana.GameComponent.Common.UI;

using UniRx;

using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Reward
{
    /// <summary>
    /// 報酬一覧の個々の報酬。
    /// </summary>
    public class RewardListBase : GameBehaviour
    {
        /// <summary>
        /// 順位を表示するテキスト。
        /// </summary>
        [SerializeField]
        protected Text _rankingOrderText = null;

        /// <summary>
        /// ○位以上の部分
        /// </summary>
        [SerializeField]
        protected Text _rankingSuffixText = null;

        /// <summary>
        /// カードの報酬一覧
        /// </summary>
        [SerializeField]
        protected List<RewardCard> _rewardCardList = null;

        /// <summary>
        /// カード名表示ゲームオブジェクト。
        /// </summary>
        [SerializeField]
        protected GameObject _cardNameContainer = null;

        /// <summary>
        /// カード名の報酬一覧
        /// </summary>
        [SerializeField]
        protected List<Text> _cardNameTextList = null;

        /// <summary>
        /// ゴールデンカードのアイコン画像一覧
        /// </summary>
        [SerializeField]
        protected List<Image> _goldenCardIconImageList = null;

        /// <summary>
        /// カードComponetのPrefab
        /// </summary>
        [SerializeField]
        protected GameObject _uiCardCommonPrefab = null;

        /// <summary>
        /// 報酬アイテムList
        /// </summary>
        [SerializeField]
        protected Transform _rewardItemContainer = null;

        /// <summary>
        /// 報酬アイテムPrefab
        /// </summary>
        [SerializeField]
        protected GameObject _rewardItemBasePrefab = null;

        /// <summary>
        /// 現在受け取り可能な報酬のフレーム
        /// </summary>
        [SerializeField]
        protected GameObject _currentRewardFrame = null;

        /// <summary>
        /// 王冠アイコン画像オブジェクト。
        /// </summary>
        [SerializeField]
        protected GameObject _crownIconImageObject = null;

        /// <summary>
        /// ランクアイコン画像オブジェクト。
        /// </summary>
        [SerializeField]
        protected GameObject _rankIconImageObject = null;

        /// <summary>
        /// 報酬フレーム。
        /// </summary>
        [SerializeField]
        protected GameObject _rewardFrame = null;

        /// <summary>
        /// カードをタップした時のイベント
        /// </summary>
        public event Action<CardInfo> OnTappedCard = (_) => { };

        /// <summary>
        /// 初期値を設定します。
        /// </summary>
        public void SetData(RankingReward reward)
        {
            // Title and suffix strings come ready-made from the reward. The same card list feeds
            // both the card slots and the name labels, so the two stay in step.
            _rankingOrderText.text = reward.Title;
            _rankingSuffixText.text = reward.SuffixText;
            _SetRankIconImage(reward.RankId);
            _SetRewardCardList(reward.RewardCardList);
            _SetCardNameTextList(reward.RewardCardList);
            _SetRewardItemList(reward.RewardItemList);
        }

        /// <summary>
        /// 順位によって、タイトルの背景を操作する
        /// </summary>
        public virtual void SetCurrent(bool isCurrentReward, RankingReward rankingReward = null)
        {
            // Exactly one of the two frames is active afterwards. rankingReward is not read here;
            // overrides use it to look up the reward's ID.
            if (isCurrentReward)
            {
                _rewardFrame.SetActive(false);
                _currentRewardFrame.SetActive(true);
            }
            else
            {
                _rewardFrame.SetActive(true);
                _currentRewardFrame.SetActive(false);
            }
        }

        /// <summary>
        /// 王冠or表彰状アイコン画像の設定。
        /// </summary>
        protected void _SetRankIconImage(uint RankId)
        {
            // RankIdが0なら王冠
            if (RankId == 0) return;

            // This is reached only for a nonzero RankId, which hides the crown and shows the
            // RankIcon texture of that ID. For RankId 0 nothing is touched, so both objects keep
            // the state the prefab gave them.
            _crownIconImageObject.SetActive(false);
            _rankIconImageObject.SetActive(true);
            _rankIconImageObject.GetComponent<RawImage>().texture = Resource.ResourceManager.Instance.LoadTexture<Texture>(Resource.ResourceManager.TextureType.RankIcon, RankId);
        }

        /// <summary>
        /// 報酬アイテムの設定。
        /// </summary>
        /// <param name="rewardItemList">報酬アイテム情報一覧。</param>
        protected void _SetRewardItemList(List<RankingReward.RewardItemModel> rewardItemList)
        {
            // One RewardItem is spawned for each entry, in list order, under the item container.
            rewardItemList.ForEach(_SetItems);
        }

        /// <summary>
        /// 報酬アイテムの作成と設定。
        /// </summary>
        /// <param name="itemModel">報酬アイテム情報。</param>
        protected void _SetItems(RankingReward.RewardItemModel itemModel)
        {
            var item = CommonUITools.SpawnPrefab<RewardItem>(_rewardItemBasePrefab, _rewardItemContainer);
            item.SetData(itemModel.type, itemModel.num);
        }

        /// <summary>
        /// 報酬カードの設定。
        /// </summary>
        /// <param name="cardList">カード情報一覧。</param>
        protected void _SetRewardCardList(List<CardInfo> cardList)
        {
            // Slots are filled by position. With 3 slots and 2 cards, slots 0 and 1 get cards 0
            // and 1 and slot 2 is hidden; cards beyond the slot count are not shown.
            int count = 0;
            foreach (RewardCard rewardCard in _rewardCardList)
            {
                if (count < cardList.Count)
                {
                    CardInfo cardInfo = cardList[count];
                    // The card visual is spawned as a child of the slot, and the slot itself keeps
                    // the CardInfo for tap handling.
                    var ui = CommonUITools.SpawnPrefab<Mana.GameComponent.Common.UI.Card.CardCommon>(_uiCardCommonPrefab, rewardCard.transform);
                    // Shown as a plain card (not a leader) with its cost, which CardCommon.SetCard always shows.
                    ui.SetCard(cardInfo, ResourceManager.TextureType.Card);
                    rewardCard.CachedGameObject.SetActive(true);
                    rewardCard.SetCard(cardInfo);
                    // Relays the slot's click through OnTappedCard. The event starts with an empty
                    // handler, so invoking it works even when nothing has subscribed.
                    rewardCard.OnClickEvent += (obj) => OnTappedCard(obj);
                }
                else
                {
                    rewardCard.CachedGameObject.SetActive(false);
                }

                ++count;
            }
        }

        /// <summary>
        /// カード名の設定。
        /// </summary>
        /// <param name="cardList">カード情報一覧。</param>
        protected void _SetCardNameTextList(List<CardInfo> cardList)
        {
            // 何もない場合はコンテナ自体を非表示にして終了
            if (!cardList.Any())
            {
                _cardNameContainer.SetActive(false);
                return;
            }

            // Cards that compare equal as CardInfo keys form one group, in first-seen order, and
            // each group becomes a tuple of name, count and golden flag. Example: two equal cards
            // named Foo plus one Bar give (Foo, 2, flag) and (Bar, 1, flag).
            Tuple<string, int, bool>[] groupedCardLabelDatas =
                cardList
                    .GroupBy(a => a, a => a.ID)
                    .Select(g => new Tuple<string, int, bool>(g.Key.Name, g.Count(), g.Key.IsGolden))
                    .ToArray();

            // Label i pairs with golden icon i, and the icon list is indexed within the label
            // list's bounds, so it needs at least as many entries.
            for (int i = 0; i < _cardNameTextList.Count; i++)
            {
                var cardName = _cardNameTextList[i];
                var goldenCardIconImage = _goldenCardIconImageList[i];
                if (i < groupedCardLabelDatas.Count())
                {
                    // A count above 1 appends x and the count with no space, for example Foox2; a
                    // single card shows just its name.
                    cardName.text = groupedCardLabelDatas[i].Item2 > 1 ? $"{groupedCardLabelDatas[i].Item1}x{groupedCardLabelDatas[i].Item2}" : groupedCardLabelDatas[i].Item1;
                    cardName.gameObject.SetActive(true);
                    // カード名がゴールデンならアイコンを付ける
                    goldenCardIconImage.gameObject.SetActive(groupedCardLabelDatas[i].Item3);
                }
                else
                {
                    // Unused labels and their icons are hidden so that leftover prefab content
                    // does not show.
                    cardName.gameObject.SetActive(false);
                    goldenCardIconImage.gameObject.SetActive(false);
                }
            }
        }
    }
}
