/*
 * A modal window that rebuilds the ranking reward list on each Show call. It destroys the rows
 * from the previous showing, spawns one row per reward inside a coroutine, marks the row whose ID
 * matches the focus ID, and then scrolls so that row is near the top. Show stores the focus ID and
 * the gettable flag in fields before the coroutine starts. The coroutine reads them and writes the
 * focus index, which the scroll step reads after completion. Tapping a card in any row opens the
 * card detail modal from the window's modal manager.
 */
using System.Collections;
using System.Collections.Generic;

using Mana.Framework.UI;

using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Deck.UI.Modal;

using Mana.Model.Card;
using Mana.Model.Colosseum;

using UniRx;

using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Reward
{
    public class RewardWindow : ModalWindow
    {
        private List<RewardListBase> _rewardBaseList = new List<RewardListBase>();

        private List<SuperPlayerRewardListBase> _superPlayerRewardBaseList = new List<SuperPlayerRewardListBase>();

        [SerializeField]
        private GameObject _rewardListBasePrefab = null;

        [SerializeField]
        private GameObject _superPlayerRewardListBasePrefab = null;

        [SerializeField]
        private Transform _rewardListBaseParent = null;

        [SerializeField]
        private ModalWindowManager _modalWindowManager = null;

        [SerializeField]
        private Text _modalRewardTitleText = null;

        [SerializeField]
        private ScrollRect _rewardScrollRect = null;

        [SerializeField]
        private VerticalLayoutGroup _rewardListScrollVerticalLayoutGroup = null;

        // 現在報酬受け取り可能かどうか
        bool _hasGettableReward;

        // 現在表彰中の報酬のID
        uint _focusRewardId;

        // 表彰のフレームのハイライトの対象IDが何個目のインデックスにいるか
        uint _focusRewardIndex;

        // 報酬一覧を作成します
        public void Show(List<RankingReward> rankingRewardList, string titleTextKey, uint focusRewardId = 0, bool hasGettableReward = false, bool isRankS = false)
        {
            // State is reset before spawning. The focus index stays 0 unless a row matches, and an
            // index of 0 also means no scrolling.
            _hasGettableReward = hasGettableReward;
            _focusRewardId = focusRewardId;
            _focusRewardIndex = 0;
            _modalRewardTitleText.text = LocalizationManager.Instance.GetText(titleTextKey);
            // The window is shown before rows are built, so the list fills in while it is visible.
            Show();
            _ResetView();
            _CreateRewardList(rankingRewardList, isRankS);
        }

        /// <summary>
        /// 報酬一覧をスクロールする
        /// </summary>
        private void _ScrollRewardContent()
        {
            // The divisor is the scroll content's own height from sizeDelta; the offset is the
            // summed height of the rows above the focus row.
            float viewHeight = (_rewardListBaseParent as RectTransform).sizeDelta.y;
            float spacing = _rewardListScrollVerticalLayoutGroup.spacing;
            float sumHeight = 0;

            // The count is capped by childCount, so a focus index past the spawned rows never asks
            // for missing children.
            int count = System.Math.Min(_rewardListBaseParent.childCount, (int)_focusRewardIndex);

            // 現在まで所属しているランクの報酬が0の場合はスクロールしない
            if (count == 0) return;

            for (int i = 0; i < count; i++)
            {
                RectTransform rewardRectTransform = _rewardListBaseParent.GetChild(i).GetComponent<RectTransform>();
                sumHeight += rewardRectTransform.sizeDelta.y;
            }

            // verticalNormalizedPosition is 1 at the top, so the ratio is subtracted from 1.
            // Example: focus index 3, rows of 200 and a content height of 1000 give sumHeight 600,
            // yPos 0.6 and a position of 0.4. Results outside 0 to 1 are clamped.
            float yPos = sumHeight / viewHeight;
            _rewardScrollRect.verticalNormalizedPosition = Mathf.Clamp(1 - yPos, 0, 1);
        }

        /// <summary>
        /// 生成されたPrefab群を削除する。
        /// </summary>
        private void _ResetView()
        {
            foreach (RewardListBase listBase in _rewardBaseList)
            {
                Destroy(listBase.gameObject);
            }
            _rewardBaseList.Clear();

            foreach (RewardListBase listBase in _superPlayerRewardBaseList)
            {
                Destroy(listBase.gameObject);
            }
            _superPlayerRewardBaseList.Clear();
        }

        /// <summary>
        /// 報酬一覧のPrefabを生成する
        /// </summary>
        /// <param name="rankingRewardList">報酬一覧</param>
        private void _CreateRewardList(List<RankingReward> rankingRewardList, bool isRankS)
        {
            // The coroutine runs as an observable inside UsingConnectingOverlayWith. The scroll
            // waits for completion, so every row exists and _focusRewardIndex is final when it
            // runs. AddTo ties the subscription to this window's lifetime.
            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ =>
                    _CreateListCoroutine(rankingRewardList, isRankS)
                        .ToObservable()
                        .DoOnCompleted(() => _ScrollRewardContent()))
                .Subscribe(_ => {})
                .AddTo(this);
        }

        private IEnumerator _CreateListCoroutine(List<RankingReward> rankingRewardList, bool isRankS)
        {
            int count = 0;
            int rankingRewardListCount = rankingRewardList.Count;

            // Rows are spawned one every 0.1 seconds, so ten rewards take about a second before
            // the scroll happens.
            while (count < rankingRewardListCount)
            {
                var reward = rankingRewardList[count];
                var rewardBase = _SpawnTargetPrefab(isRankS);
                rewardBase.SetData(reward);

                // Itemを押した時のイベントを登録する。
                rewardBase.OnTappedCard += (cardInfo) =>
                {
                    var cardDetailModalWindow = _modalWindowManager.Get<CardDetailModalWindow>();
                    cardDetailModalWindow.Show(cardInfo, true);
                };

                // A RewardId of 0 never counts as a match, so the default focusRewardId of 0
                // highlights nothing. The matched row shows the current frame only when a reward
                // can be received; otherwise it is drawn like the other rows.
                if (reward.RewardId != 0 && reward.RewardId == _focusRewardId)
                {
                    // 現在の順位なら、報酬受取可能かによって枠のオブジェクトを有効にする
                    _focusRewardIndex = (uint)count;
                    rewardBase.SetCurrent(_hasGettableReward, rankingReward: reward);
                }
                else
                {
                    rewardBase.SetCurrent(false, rankingReward: reward);
                }

                _rewardBaseList.Add(rewardBase);
                yield return new WaitForSeconds(.1f);
                ++count;
            }
        }

        /// <summary>
        /// The returned row is typed as the base class, but SetCurrent is virtual, so the super
        /// player prefab still runs its own override.
        /// </summary>
        private RewardListBase _SpawnTargetPrefab(bool isRankS)
        {
            if (isRankS)
            {
                return CommonUITools.SpawnPrefab<SuperPlayerRewardListBase>(_superPlayerRewardListBasePrefab, _rewardListBaseParent, true);
            }
            else
            {
                return CommonUITools.SpawnPrefab<RewardListBase>(_rewardListBasePrefab, _rewardListBaseParent, true);
            }
        }
    }
}
