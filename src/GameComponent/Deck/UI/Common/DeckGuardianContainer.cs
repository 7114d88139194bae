/*
 * Shows the alliance and guardian selection panel. Show fills the header with the alliance and the
 * current guardian, builds one pooled GuardianItem for each player-available guardian, and opens
 * those items one after another. Hide plays the exit animation before closing every item and
 * deactivating the panel. Both item toggles and Show's fallback choice go through
 * OnGuardianChanged, which redraws the detail area and raises onGuardianChanged. Initialize must
 * supply the modal manager before any description tap opens the skill detail window.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Library.Animation;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Common
{
    public class DeckGuardianContainer : GameBehaviour
    {
        #region Serialize Field
        [SerializeField]
        private RawImage _allianceImage;
        [SerializeField]
        private Text _allianceNameText;
        [SerializeField]
        private Text _allianceRubyNameText;
        [SerializeField]
        private Text _guardianNameText;
        [SerializeField]
        private Text _guardianRubyNameText;
        [SerializeField]
        private Text _guardianDescriptionText;
        [SerializeField]
        private RawImage _guardianImage;
        [SerializeField]
        private Transform _guardianItemListTransform;
        [SerializeField]
        private GameObject _guardianItemPrefab;
        [SerializeField]
        private ToggleGroup _toggleGroup;
        [SerializeField]
        private AnimatorHandler _guardianImageAnimatorHandler;
        #endregion

        #region Private Field
        /// <summary>
        /// Taken from this GameObject in Awake; it drives the panel's In and Out animations.
        /// </summary>
        private AnimatorHandler _screenAnimatorHandler;
        private ModalWindowManager _modalWindowManager;

        /// <summary>
        /// Holds every GuardianItem ever spawned, for reuse. Items are never removed, so the list
        /// only grows. Hide deactivates the items, and _GetGuardianItem hands inactive ones back
        /// out. Calling Show twice without a Hide in between therefore spawns fresh items.
        /// </summary>
        private List<GuardianItem> _guardianItemList = new List<GuardianItem>();
        #endregion

        #region Event Field
        /// <summary>
        /// The no-op default lets OnGuardianChanged raise the event without a null check.
        /// </summary>
        public event Action<Guardian> onGuardianChanged = (a) => { };
        #endregion

        private void Awake()
        {
            _screenAnimatorHandler = GetComponent<AnimatorHandler>();
        }

        public void Initialize(ModalWindowManager modalWindowManager)
        {
            _modalWindowManager = modalWindowManager;
        }

        public void Show(AllianceModel allianceModel, List<Guardian> guardianList, uint currentGuardianId)
        {
            Guardian currentGuardian = guardianList.FirstOrDefault(guardian => guardian.GuardianModel.ID == currentGuardianId);
            // When currentGuardianId matches no guardian, the first guardian in the caller's
            // unsorted order whose ID is in Config.INITIAL_USABLE_GUARDIAN_ID_LIST is used
            // instead. First throws InvalidOperationException if none qualifies. OnGuardianChanged
            // is called so that onGuardianChanged listeners learn of the substitute.
            if (currentGuardian == null)
            {
                currentGuardian = guardianList.First(guardian => Config.INITIAL_USABLE_GUARDIAN_ID_LIST.Contains(guardian.GuardianModel.ID));
                OnGuardianChanged(currentGuardian);
            }
            // Sorting happens after the fallback, so the fallback uses the caller's order. The
            // sort is descending: DisplayOrder values 3, 1, 2 come out as 3, 2, 1.
            guardianList = guardianList.OrderByDescending(guardian => guardian.GuardianModel.DisplayOrder).ToList();
            GuardianModel currentGuardianModel = currentGuardian.GuardianModel;

            _allianceNameText.text = allianceModel.Name;
            _allianceRubyNameText.text = allianceModel.RubyName;
            _guardianNameText.text = currentGuardianModel.Name;
            _guardianRubyNameText.text = currentGuardianModel.SubName;
            _guardianDescriptionText.text = currentGuardianModel.Description;
            _allianceImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceSymbol, allianceModel.ID);
            _guardianImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterMedium, currentGuardianModel.CharacterId);

            CachedGameObject.SetActive(true);

            // Only IsPlayerAvailable guardians get an item. The header still shows the current
            // guardian even if it is filtered out here.
            List<Guardian> filteredGuardianList = guardianList.Where(guardian => guardian.GuardianModel.IsPlayerAvailable).ToList();
            List<GuardianItem> availableGuardianItemList = filteredGuardianList.Select(guardian =>
            {
                GuardianItem guardianItem = _GetGuardianItem();
                // Only the item whose ID equals the current guardian's starts selected. Every item
                // gets OnGuardianChanged as its selection callback.
                guardianItem.Initialize(guardian, _toggleGroup, guardian.GuardianModel.ID == currentGuardianModel.ID, OnGuardianChanged);
                return guardianItem;
            }).ToList();

            // The variable is declared as null first so the lambda can call itself. Each item's
            // open-animation callback starts the next item, so item 1 opens only after item 0
            // reports back. The chain stops once i reaches Count, and an empty list opens nothing.
            Action<int> recursiveGeneration = null;
            recursiveGeneration = (i) =>
            {
                if (i >= availableGuardianItemList.Count)
                {
                    return;
                }

                GuardianItem guardianItem = availableGuardianItemList[i];
                guardianItem.PlayOpenAnimation(() =>
                {
                    recursiveGeneration(i + 1);
                });
            };
            recursiveGeneration(0);

            // The panel and guardian-image animations start immediately, independent of the item
            // chain.
            _screenAnimatorHandler.Play(ScreenContainerAnimatorTrigger.In.ToString(), false);
            _guardianImageAnimatorHandler.Play(GuardianImageAnimatorTrigger.Open.ToString(), false);
        }

        public void Hide(Action callback)
        {
            // Items are closed and the panel deactivated only after the Out animation finishes.
            // The caller's callback runs last.
            _screenAnimatorHandler.Play(ScreenContainerAnimatorTrigger.Out.ToString(), () =>
            {
                _guardianItemList.ForEach(item => item.Close());
                CachedGameObject.SetActive(false);
                callback();
            }, false);
        }

        /// <summary>
        /// Called by item toggles and by Show's fallback. Each call reloads the guardian texture
        /// and replays the image's Open trigger.
        /// </summary>
        public void OnGuardianChanged(Guardian guardian)
        {
            GuardianModel guardianModel = guardian.GuardianModel;

            _guardianNameText.text = guardianModel.Name;
            _guardianRubyNameText.text = guardianModel.SubName;
            _guardianDescriptionText.text = guardianModel.Description;
            _guardianImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterMedium, guardianModel.CharacterId);
            _guardianImageAnimatorHandler.Play(GuardianImageAnimatorTrigger.Open.ToString(), false);

            onGuardianChanged(guardian);
        }

        private GuardianItem _GetGuardianItem()
        {
            // An inactive item is reused if one exists; otherwise a new one is spawned.
            GuardianItem guardianItem = _guardianItemList.FirstOrDefault(_item => !_item.isActiveAndEnabled);
            if (guardianItem == null)
            {
                guardianItem = CommonUITools.SpawnPrefab<GuardianItem>(_guardianItemPrefab, _guardianItemListTransform, true);
                // The handler is subscribed only when an item is spawned, so reused items never
                // get a second subscription.
                guardianItem.onDescriptionAreaClicked += _OnShowSkillDetailModalWindow;

                _guardianItemList.Add(guardianItem);
            }
            guardianItem.CachedGameObject.SetActive(true);

            return guardianItem;
        }

        #region Event
        private void _OnShowSkillDetailModalWindow(Guardian guardian)
        {
            // Relies on the manager passed to Initialize. It shows the guardian power name with
            // the skill's referred cards and keywords.
            _modalWindowManager.Get<SkillDetailModalWindow>().Show(guardian.GuardianModel.GuardianPowerName, guardian.Skill.ReferredCardInfoList, guardian.Skill.ReferredKeywordInfoList);
        }
        #endregion

        #region Animator
        /// <summary>
        /// The enum names are passed to the animator as trigger strings through ToString, so they
        /// must match the animator's trigger names.
        /// </summary>
        private enum ScreenContainerAnimatorTrigger
        {
            In,
            Out,
        }

        private enum GuardianImageAnimatorTrigger
        {
            Open,
            Close,
        }
        #endregion
    }
}
