/*
 * One reward lottery row showing its items, one per line as name and count, and its chance as a
 * percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Modal.ArenaRewardModal
{
    /// <inheritdoc />
    /// <summary>
    /// アリーナのタイトル画面，アリーナ報酬抽選ボタンを押したときに，登場するモーダル上の，抽選リスト上の一つの行にあたるエンティティ
    /// </summary>
    public class RandomRewardListContainer : GameBehaviour
    {
        [SerializeField] 
        private Text _rewardNameText;

        [SerializeField] 
        private Text _probabilityText;

        /// <summary>
        /// Aggregate without a seed needs at least one item; an empty list throws.
        /// </summary>
        public void Initialize(List<WinNumRewardItem> itemList, double probability)
        {
            _rewardNameText.text = itemList
                .Select(item => $"{item.name}x{item.num}")
                .Aggregate((a, b) => $"{a}\n{b}");

            // Probability is a fraction turned into a percent with up to four decimals, e.g. 0.125
            // × 1,000,000 = 125,000, divided by 10,000 gives "12.5%".
            var rewardProbability = Math.Floor(probability * 10000 * 100) / 10000;
            _probabilityText.text = $"{rewardProbability}%";
        }
    }
}
