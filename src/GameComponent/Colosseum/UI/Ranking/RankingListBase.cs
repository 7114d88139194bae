/*
 * Fills one row of a ranking list from a RankData entry: guardian image, player name, rank, and
 * either score plus win/loss record or a capped score, depending on the match type. Visible hides
 * the row through the CanvasGroup alpha and raycast blocking. Hide and Show also take the row out
 * of layout or put it back, so a hidden row stays in the hierarchy but uses no space. SetData
 * chooses one of four backgrounds by rank and shows a badge on the local player's own row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Resource;
using Mana.Model.EventMatch;
using Mana.TransactionObject;

namespace Mana.GameComponent.Colosseum.UI.Ranking
{
    public class RankingListBase : GameBehaviour
    {
        /// <summary>
        /// Display cap for counts. A value of 12345 is shown as "9999".
        /// </summary>
        public static readonly int COUNT_STOP_NUM_WIN = 9999;

        [SerializeField]
        private RawImage _guardianImage;
        [SerializeField]
        private TextLocalization _rankNumText;
        [SerializeField]
        private TextLocalization _userNameText;
        [SerializeField]
        private TextLocalization _pointNumText;
        [SerializeField]
        private TextLocalization _recordText;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private GameObject _selfBadgeImageObject = null;
        [SerializeField]
        private GameObject _commonBackgroundObject = null;
        [SerializeField]
        private GameObject _firstBackgroundObject = null;
        [SerializeField]
        private GameObject _secondBackgroundObject = null;
        [SerializeField]
        private GameObject _thirdBackgroundObject = null;
        [SerializeField]
        private GameObject _rankingCountTextObject = null;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private LayoutElement _layoutElement;

        private bool _visible;
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                // Without a CanvasGroup, only the flag changes.
                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = _visible ? 1.0f : 0.0f;
                    _canvasGroup.blocksRaycasts = _visible;
                }
            }
        }

        public void Hide()
        {
            Visible = false;
            // ignoreLayout removes the row's space from the layout group. Show restores it.
            _layoutElement.ignoreLayout = true;
        }

        public void Show()
        {
            Visible = true;
            _layoutElement.ignoreLayout = false;
        }

        public void SetData(RankData rankData, EventMatchType eventMatchType)
        {
            var resourceManager = TeldaRel.Singleton<ResourceManager>.Instance;
            _guardianImage.texture = resourceManager.LoadTexture<Texture>(ResourceManager.TextureType.CharacterMedium, rankData.GuardianCharacterId);
            _userNameText.SetValue(rankData.PlayerName);
            _rankNumText.SetValue(rankData.Rank.ToString());
            if(eventMatchType == EventMatchType.THREE_TIMES_LOSE_END)
            {
                _pointNumText.gameObject.SetActive(true);
                _pointNumText.SetValue(rankData.Score.ToString());
                // Each WinLoseNum entry is capped separately and passed as one string per value.
                // The score in this branch is not capped.
                _recordText.SetValue(rankData.WinLoseNum.Select(a => Mathf.Min(a, COUNT_STOP_NUM_WIN).ToString()).ToArray());
            }
            else
            {
                _pointNumText.gameObject.SetActive(false);
                // Other match types hide the point field and show the capped score in the record
                // field.
                _recordText.SetValue(Mathf.Min(rankData.Score, COUNT_STOP_NUM_WIN).ToString());
            }
            // 初期表示はアニメーションを再生せずにすべて表示状態として扱う
            // 本来はすべて非表示としたいが、この関数がスクロールの度に呼ばれるので、真っ白な状態が生まれて表示がおかしくなる
            _animator.Play("Disabled");

            // The badge shows only when this row's PlayerId equals the logged-in player's id.
            _selfBadgeImageObject.SetActive(rankData.PlayerId == SakashoLoginSetting.PlayerId);

            // All four backgrounds are cleared first, so exactly one is active even when the same
            // row is refilled with a different rank.
            _commonBackgroundObject.SetActive(false);
            _firstBackgroundObject.SetActive(false);
            _secondBackgroundObject.SetActive(false);
            _thirdBackgroundObject.SetActive(false);

            // Ranks 1 to 3 get their own background and hide the count text. Any other rank,
            // including 0, gets the common background with the count text. For example, rank 3
            // uses the third background and rank 4 uses the common one.
            switch (rankData.Rank)
            {
                case 1:
                    {
                        _firstBackgroundObject.SetActive(true);
                        _rankingCountTextObject.SetActive(false);
                    }
                    break;
                case 2:
                    {
                        _secondBackgroundObject.SetActive(true);
                        _rankingCountTextObject.SetActive(false);
                    }
                    break;
                case 3:
                    {
                        _thirdBackgroundObject.SetActive(true);
                        _rankingCountTextObject.SetActive(false);
                    }
                    break;
                default:
                    {
                        _commonBackgroundObject.SetActive(true);
                        _rankingCountTextObject.SetActive(true);
                    }
                    break;
            }
        }
    }
}
