/*
 * Edits a recipe search condition inside a modal and keeps a live count of matching recipes.
 * Initialize must run first. It gathers the alliance toggles already placed under the window,
 * spawns one label toggle per label model, and builds maps from ids to toggles. Show then binds a
 * UserRecipeSearchCondition and a recipe list; every later handler changes that condition in place
 * and syncs toggles from it. Each filter change updates the condition, plays a check sound and
 * recounts through SortAndFilter. OK and Cancel only raise events, leaving the caller to read
 * UserRecipeSearchCondition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using UnityEngine;
using UnityEngine.UI;
using Mana.Model.Deck.Recipe;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Deck.UI.Modal.SearchCondition;
using Mana.GameComponent.Deck.UI.Modal.SearchRecipeCondition;

namespace Mana.GameComponent.Deck.UI.Modal
{
    /// <summary>
    /// 合成ガーディアン検索モーダル
    /// </summary>
    public class RecipeSearchModalWindow : ModalWindow
    {
        /// <summary>
        /// Both events start with an empty handler, so the click callbacks can invoke them with no
        /// subscriber.
        /// </summary>
        public event Action onOkButtonClicked = () => { };

        public event Action onCancelButtonClicked = () => { };

        // ---------------------------------
        // ---- Properties
        // ---------------------------------
        /// <summary> 合成ガーディアン検索条件 </summary>
        public UserRecipeSearchCondition UserRecipeSearchCondition { get; private set; }

        // ---------------------------------
        // ---- Fields
        // ---------------------------------

        [SerializeField]
        private Text _searchedCardNumText;

        [SerializeField]
        private PatternButton _ascButton;

        [SerializeField]
        private PatternButton _descButton;

        [SerializeField]
        private Image _ascButtonArrowImage;

        [SerializeField]
        private Image _descButtonArrowImage;

        [SerializeField]
        private Transform _allianceToggleParentTransform;

        [SerializeField]
        private Transform _recipeLabelToggleParentTransform;

        [SerializeField]
        private GameObject _allianceTogglePrefab;

        [SerializeField]
        private GameObject _recipeLabelTogglePrefab;

        [SerializeField]
        private List<Toggle> _sortTargetToggleList;

        /// <summary>
        /// The "all alliances" toggle. While it is on, its component is disabled so a click cannot
        /// turn it off; the state is left only by choosing a specific alliance.
        /// </summary>
        [SerializeField]
        private Toggle _allAllianceToggle;

        /// <summary>
        /// The caller's list reference, stored by Show and counted on every change.
        /// </summary>
        private List<DeckRecipe> _deckRecipeList;

        private Dictionary<uint, Toggle> _allianceIdToToggleMap;

        private Dictionary<uint, Toggle> _recipeLabelIdToToggleMap;

        /// <summary>
        /// Keys are SortTargetType values cast to int.
        /// </summary>
        private Dictionary<int, Toggle> _sortTargetTypeToToggleMap;

        /// <summary>
        /// Alliance toggles ordered by ascending AllianceId, used to switch them all off together.
        /// </summary>
        private List<Toggle> _allianceToggleList;

        public void Initialize(List<AllianceModel> allianceModelList, List<DeckRecipeLabelModel> deckRecipeLabelModelList)
        {
            // Alliance toggles are not spawned. They are found among the existing children,
            // inactive ones included because of the true argument, so every AllianceSelector in
            // the hierarchy gets a map entry.
            var allianceToggleList = this.CachedGameObject
                .GetComponentsInChildren<AllianceSelector>(true).ToList();
            // Label toggles are spawned from the prefab, one per model, and each is wired to
            // _SwitchRecipeLabelFilter.
            var recipeLabelToggleList = deckRecipeLabelModelList
                .Select(model =>
            {
                var toggle = CommonUITools.SpawnPrefab<RecipeLabelToggle>(this._recipeLabelTogglePrefab, this._recipeLabelToggleParentTransform);
                toggle.Initialize(model.ID, model.Name);
                toggle.onValueChanged += this._SwitchRecipeLabelFilter;
                return toggle;
            }).ToList();

            // Mapの初期化
            this._allianceIdToToggleMap = allianceToggleList.ToDictionary(
                selector => selector.AllianceId,
                selector => selector.CachedGameObject.GetComponent<Toggle>());
            // ToDictionary throws ArgumentException on a duplicate key. Two selectors with the
            // same AllianceId, two label models with the same ID, or two sort toggles with the
            // same SortTargetType make Initialize fail.
            this._recipeLabelIdToToggleMap = recipeLabelToggleList.ToDictionary(recipeLabelToggle =>
            {
                return recipeLabelToggle.RecipeLabelId;
            }, recipeLabelToggle => recipeLabelToggle.Toggle);
            // Every toggle in _sortTargetToggleList needs a SortTargetSelector component;
            // otherwise GetComponent yields null and reading SortTargetType throws.
            this._sortTargetTypeToToggleMap =
                this._sortTargetToggleList.ToDictionary(
                    sortTargetToggle =>
                    (int) sortTargetToggle.GetComponent<SortTargetSelector>().SortTargetType,
                    sortTargetToggle => sortTargetToggle);

            // Each entry is looked up in the map just built, so this list holds the same Toggle
            // instances in id order.
            this._allianceToggleList = allianceToggleList
                .OrderBy(selector => selector.AllianceId)
                .Select(selector => this._allianceIdToToggleMap[selector.AllianceId])
                .ToList();
        }

        /// <summary>
        /// モーダルの表示
        /// </summary>
        /// <param name="userRecipeSearchCondition"></param>
        /// <param name="deckRecipeList"></param>
        public void Show(UserRecipeSearchCondition userRecipeSearchCondition, List<DeckRecipe> deckRecipeList)
        {
            // The condition is kept by reference and changed directly by every handler below. The
            // caller therefore sees those changes even after Cancel unless it passed a copy.
            this.UserRecipeSearchCondition = userRecipeSearchCondition;
            this._deckRecipeList = deckRecipeList;
            this.Show();

            // These refreshes read UserRecipeSearchCondition and _deckRecipeList, so they can only
            // run after both are stored.
            this._UpdateSortOrderSelector();
            this._UpdateSortingTargetType();
            this._UpdateAllianceFilter();
            this._UpdateRecipeLabelFilter();
            this._UpdateSearchedCardNum();
        }

        /// <summary>
        /// ソート順変更
        /// </summary>
        /// <param name="selector"></param>
        public void SetSortingConditionType(SortOrderSelector selector)
        {
            // Only the arrows and button states are refreshed here; the count is not recomputed.
            this.UserRecipeSearchCondition.SortOrder = selector.SortOrderType;
            this._UpdateSortOrderSelector();
        }

        /// <summary>
        /// ソート対象変更
        /// </summary>
        /// <param name="selector"></param>
        public void SetSortintTargetType(SortTargetSelector selector)
        {
            // Unlike a change of order, the sort target toggles are not re-synced here.
            this.UserRecipeSearchCondition.SortTarget = selector.SortTargetType;
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, @"cmn_check_on");
        }

        /// <summary>
        /// 全陣営を選択する
        /// </summary>
        public void SelectAllAlliance()
        {
            this._allAllianceToggle.isOn = true;
            // Disabling the component while it is on stops a click from leaving the "all" state
            // with nothing selected.
            this._allAllianceToggle.enabled = false;
            this.UserRecipeSearchCondition.InitializeAllianceFilter();
            this.UserRecipeSearchCondition.IsAllAllianceSelected = true;
            // In the "all" state the individual toggles are all off; the "all" toggle alone shows
            // the selection.
            this._allianceIdToToggleMap.Values.ToList().ForEach(toggle => { toggle.isOn = false; });
            this._UpdateSearchedCardNum();
        }

        /// <summary>
        /// 召喚ルールを全選択
        /// </summary>
        public void SelectAllRecipeLabel()
        {
            // Unlike alliances, "all labels" is shown by turning every label toggle on, and the
            // condition's label filter is reset through InitializeRecipeLabelFilter.
            this._recipeLabelIdToToggleMap.Values.ToList().ForEach(toggle =>
            {
                toggle.isOn = true;
            });
            this.UserRecipeSearchCondition.InitializeRecipeLabelFilter();
            this._UpdateSearchedCardNum();
        }

        // ---------------------------------
        // ---- Callback
        // ---------------------------------

        /// <summary>
        /// Okボタンを押した時
        /// </summary>
        public void OnOkButtonClicked()
        {
            this.onOkButtonClicked();
        }

        /// <summary>
        /// Cancelボタンを押した時
        /// </summary>
        public void OnCancelButtonClicked()
        {
            this.onCancelButtonClicked();
        }

        /// <summary>
        /// 陣営のスイッチを切り替える
        /// </summary>
        /// <param name="selector"></param>
        public void SwitchAllianceFilter(AllianceSelector selector)
        {
            // "全て"が選択状態である場合、一旦"全て"の選択を解除する
            if (this._allAllianceToggle.isOn)
            {
                // Leaving the "all" state starts from a cleared filter, so the clicked alliance
                // becomes the only one chosen. For example, with "all" on, clicking alliance 2
                // clears the filter, the Contains check below then fails, and 2 is added.
                this.UserRecipeSearchCondition.ClearAllianceFilter();
                this.UserRecipeSearchCondition.IsAllAllianceSelected = false;
                this._allAllianceToggle.isOn = false;
                this._allAllianceToggle.enabled = true;
            }

            // FilterからIdを切り替える
            if (this.UserRecipeSearchCondition.AllianceFilterList.Contains(selector.AllianceId))
            {
                // Removing the last chosen alliance falls back to the "all" state instead of
                // leaving an empty filter. SelectAllAlliance also recounts, so that path counts
                // twice.
                this.UserRecipeSearchCondition.RemoveAllianceFilter(selector.AllianceId);
                if (this.UserRecipeSearchCondition.IsEmptyAllianceFilter())
                {
                    // ひとつも設定されていなければ"全て"を選択状態にする
                    this.SelectAllAlliance();
                }
            }
            else
            {
                this.UserRecipeSearchCondition.AddAllianceFilter(selector.AllianceId);
            }
            // The sound follows the toggle's current isOn rather than the filter list. After a
            // fallback to "all", SelectAllAlliance has just turned that toggle off, so the off
            // sound plays.
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common,
                this._allianceIdToToggleMap[selector.AllianceId].isOn ? @"cmn_check_on" : @"cmn_check_off");
            this._UpdateSearchedCardNum();
        }

        /// <summary>
        /// 召喚ルールフィルタのスイッチを切り替える
        /// </summary>
        /// <param name="recipeLabelToggle"></param>
        private void _SwitchRecipeLabelFilter(RecipeLabelToggle recipeLabelToggle)
        {
            // Membership in RecipeLabelFilterList is flipped. Unlike alliances, removing the last
            // label leaves an empty filter with no fallback.
            if (this.UserRecipeSearchCondition.RecipeLabelFilterList.Contains(recipeLabelToggle.RecipeLabelId))
            {
                this.UserRecipeSearchCondition.RemoveRecipeLabelFilter(recipeLabelToggle.RecipeLabelId);
            }
            else
            {
                this.UserRecipeSearchCondition.AddRecipeLabelFilter(recipeLabelToggle.RecipeLabelId);
            }
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common,
                recipeLabelToggle.Toggle.isOn ? @"cmn_check_on" : @"cmn_check_off");
            this._UpdateSearchedCardNum();
        }

        // ---------------------------------
        // ---- Internal method
        // ---------------------------------

        /// <summary>
        /// ソート順のセレクターを切り替える
        /// </summary>
        private void _UpdateSortOrderSelector()
        {
            // Any order other than Asc is treated as descending.
            var ascButtonIsActive =
               this.UserRecipeSearchCondition.SortOrder == UserRecipeSearchCondition.SortOrderType.Asc;
            var descButtonIsActive = !ascButtonIsActive;

            // The button for the active order is disabled and its arrow shown. With Asc,
            // _ascButton is disabled, _descButton enabled, and only the ascending arrow is
            // visible.
            this._ascButton.SetButtonEnabled(!ascButtonIsActive);
            this._descButton.SetButtonEnabled(!descButtonIsActive);
            this._ascButtonArrowImage.gameObject.SetActive(ascButtonIsActive);
            this._descButtonArrowImage.gameObject.SetActive(descButtonIsActive);
        }

        /// <summary>
        /// ソート対象の表示を更新する
        /// </summary>
        private void _UpdateSortingTargetType()
        {
            // Only the toggle whose key equals SortTarget cast to int is turned on. If no key
            // matches, every sort toggle ends up off.
            this._sortTargetTypeToToggleMap.Keys.ToList().ForEach(sortingType =>
            {
                var isOn = (int) UserRecipeSearchCondition.SortTarget == sortingType;
                this._sortTargetTypeToToggleMap[sortingType].isOn = isOn;
            });
        }

        /// <summary>
        /// 陣営フィルタを更新する
        /// </summary>
        private void _UpdateAllianceFilter()
        {
            // In the "all" state the individual toggles are forced off whatever AllianceFilterList
            // holds.
            if (this.UserRecipeSearchCondition.IsAllAllianceSelected)
            {
                this._allAllianceToggle.isOn = true;
                this._allAllianceToggle.enabled = false;
                this._allianceToggleList.ForEach(toggle => { toggle.isOn = false; });
                return;
            }

            this._allAllianceToggle.isOn = false;
            this._allAllianceToggle.enabled = true;
            // The filter ids are copied into a dictionary for quick lookups; duplicate ids just
            // overwrite each other. Ids with no matching toggle are ignored.
            var allianceFilterMap = new Dictionary<uint, bool>();
            this.UserRecipeSearchCondition.AllianceFilterList.ToList().ForEach(allianceId => allianceFilterMap[allianceId] = true);
            this._allianceIdToToggleMap.Keys.ToList().ForEach(allianceId =>
            {
                var toggle = this._allianceIdToToggleMap[allianceId];
                toggle.isOn = allianceFilterMap.ContainsKey(allianceId);
            });
        }

        /// <summary>
        /// 召喚ルールフィルターを更新する
        /// </summary>
        private void _UpdateRecipeLabelFilter()
        {
            // Same approach as the alliance filter: a toggle is on exactly when its label id
            // appears in RecipeLabelFilterList.
            var recipeLabelFilterMapMap = new Dictionary<uint, bool>();
            this.UserRecipeSearchCondition.RecipeLabelFilterList.ToList().ForEach(recipeLabelId => recipeLabelFilterMapMap[recipeLabelId] = true);
            this._recipeLabelIdToToggleMap.Keys.ToList().ForEach(recipeLabelId =>
            {
                var toggle = this._recipeLabelIdToToggleMap[recipeLabelId];
                toggle.isOn = recipeLabelFilterMapMap.ContainsKey(recipeLabelId);
            });
        }

        /// <summary>
        /// 検索結果の件数表示を更新する
        /// </summary>
        private void _UpdateSearchedCardNum()
        {
            // Runs SortAndFilter over the full list on every change just to get the count, so Show
            // must have stored _deckRecipeList first.
            var cardNum = this.UserRecipeSearchCondition.SortAndFilter(this._deckRecipeList).Count;
            this._searchedCardNumText.text = cardNum.ToString();
            // Zero matches turn the count red and any other count turns it white; for example, 0
            // shows a red "0" and 5 a white "5".
            if (cardNum <= 0)
            {
                this._searchedCardNumText.color = GameColor.Red;
            }
            else
            {
                this._searchedCardNumText.color = GameColor.White;
            }
        }
    }
}
