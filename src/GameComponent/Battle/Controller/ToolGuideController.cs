/*
 * Connects long presses and selections on the deck, opponent hand, guardian power and terrain
 * widgets to guide views that show a localized title and description. Selecting a guardian power
 * or showing a terrain card stores its subject text and its referred card and keyword lists in
 * fields. The skill detail modal reads those fields when a guide's description area is clicked, so
 * it always shows whatever was selected last. While a guardian power or terrain guide is open, an
 * optional touch sensor is active. A click on the sensor tells the guardian power and terrain
 * controllers that the detail was closed, then hides the sensor. Initialize subscribes to every
 * event, so calling it more than once adds duplicate handlers.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI.Deck;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.GameComponent.Battle.UI.ToolGuide;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Resource;
using UnityEngine;
using Mana.Model.Battle.Helper;

namespace Mana.GameComponent.Battle.Controller
{
    public class ToolGuideController : GameBehaviour
    {
        /// <summary>
        /// Both decks share this one view. The self deck places it at OffSet1 and the opponent deck
        /// at OffSet2.
        /// </summary>
        [SerializeField]
        private ToolGuideView _deckToolGuideView;

        [SerializeField]
        private ToolGuideView _opponentHandCardToolGuideView;

        [SerializeField]
        private ToolGuideView _guardianPowerToolGuideView;

        [SerializeField]
        private ToolGuideView _terrainToolGuideView;

        [SerializeField]
        private DeckContainer _selfDeckContainer;

        [SerializeField]
        private DeckContainer _opponentDeckContainer;

        [SerializeField]
        private GuardianPower _selfGuardianPower;

        [SerializeField]
        private GuardianPower _opponentGuardianPower;

        [SerializeField]
        private HandGridContainer _opponentHandGridContainer;

        /// <summary>
        /// The sensor may be left unassigned, so every use below checks it for null first.
        /// </summary>
        [SerializeField]
        private ToolGuideViewTouchSensor _touchSensor;

        private BattleUI _battleUI;
        
        /// <summary>
        /// Cached once in Initialize. _SetTerrainToolGuidePosition moves this transform for each
        /// terrain card.
        /// </summary>
        private Transform _terrainToolGuideParentTransform;

        // 詳細表示機能用
        private string _skillDetailSubjectText;            
        /// <summary>
        /// Overwritten by each guardian power selection or terrain show, then handed to the skill
        /// detail modal.
        /// </summary>
        private List<CardInfo> _referredCardInfoList;      
        private List<ReferredKeywordInfo> _referredKeywordInfoList;
        /// <summary>
        /// Fetched lazily from the modal manager the first time a detail is opened, and reused
        /// after that.
        /// </summary>
        private SkillDetailModalWindow _skillDetailModalWindow;

        public void Initialize(BattleInfo battleInfo, BattleUI battleUI)
        {
            _battleUI = battleUI;

            _selfDeckContainer.onBeginLongPress += delegate
            {
                // The remaining library count is read when the press begins, so the title reflects
                // the deck at that moment.
                var deckNum = battleInfo.SelfUser.RemainingCardNumInLibrary();
                var subject = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_TOOL_GUIDE_DECK_TITLE", deckNum);
                var description = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_TOOL_GUIDE_DECK_DETAIL");
                this._deckToolGuideView.SetLocalAnchoredPosition(this._deckToolGuideView.OffSet1);
                this._deckToolGuideView.Show(subject, description);
            };

            _selfDeckContainer.onEndLongPress += delegate
            {
                this._deckToolGuideView.Hide();
            };

            _opponentDeckContainer.onBeginLongPress += delegate
            {
                var deckNum = battleInfo.OpponentUser.RemainingCardNumInLibrary();
                var subject = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_TOOL_GUIDE_DECK_TITLE", deckNum);
                var description = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_TOOL_GUIDE_DECK_DETAIL");
                this._deckToolGuideView.SetLocalAnchoredPosition(this._deckToolGuideView.OffSet2);
                this._deckToolGuideView.Show(subject, description);
            };

            _opponentDeckContainer.onEndLongPress += delegate
            {
                this._deckToolGuideView.Hide();
            };

            // Self and opponent guardian power handlers differ only in the offset used, OffSet1
            // here and OffSet2 below.
            this._selfGuardianPower.TouchHandler.onSelected += delegate(GuardianPower guardianPower)
            {
                // 詳細表示のための情報をメンバに退避しておく
                _skillDetailSubjectText = guardianPower.User.GuardianModel.GuardianPowerName;
                // These fields are stored before the view is shown, so a later click on the
                // description area opens the modal for this guardian power.
                _referredCardInfoList = guardianPower.User.GuardianPowerSkill.ReferredCardInfoList;
                _referredKeywordInfoList = guardianPower.User.GuardianPowerSkill.ReferredKeywordInfoList;

                var subject = guardianPower.User.GuardianModel.GuardianPowerName;
                var description = guardianPower.User.GuardianPowerSkill.LinkedDescription;
                this._guardianPowerToolGuideView.SetLocalAnchoredPosition(this._guardianPowerToolGuideView.OffSet1);
                // No thumbnail is passed for guardian powers. The last argument passes the skill's
                // HasReferrerDescription flag.
                this._guardianPowerToolGuideView.Show(subject, description, null, guardianPower.User.GuardianPowerSkill.HasReferrerDescription);
                if (_touchSensor != null)
                {
                    // Sets the guardian power's rect as the sensor's ignore range, then activates
                    // the sensor.
                    _touchSensor.IgnoreTouchRectTransformRange = guardianPower.CachedRectTransform;
                    _touchSensor.CachedGameObject.SetActive(true);
                }
            };

            this._selfGuardianPower.TouchHandler.onDeselected += delegate
            {
                this._guardianPowerToolGuideView.Hide();
                
                if (_touchSensor != null) {
                    _touchSensor.CachedGameObject.SetActive(false);
                }

                // Deselecting also closes the skill detail modal if it was opened from this guide.
                _CloseSkillDetailModalWindow();
            };

            this._opponentGuardianPower.TouchHandler.onSelected += delegate(GuardianPower guardianPower)
            {
                // 詳細表示のための情報をメンバに退避しておく
                _skillDetailSubjectText = guardianPower.User.GuardianModel.GuardianPowerName;
                _referredCardInfoList = guardianPower.User.GuardianPowerSkill.ReferredCardInfoList;
                _referredKeywordInfoList = guardianPower.User.GuardianPowerSkill.ReferredKeywordInfoList;

                var subject = guardianPower.User.GuardianModel.GuardianPowerName;
                var description = guardianPower.User.GuardianPowerSkill.LinkedDescription;
                // Same as the self handler, except the opponent guide is placed at OffSet2.
                this._guardianPowerToolGuideView.SetLocalAnchoredPosition(this._guardianPowerToolGuideView.OffSet2);
                this._guardianPowerToolGuideView.Show(subject, description, null, guardianPower.User.GuardianPowerSkill.HasReferrerDescription);
                if (_touchSensor != null)
                {
                    _touchSensor.IgnoreTouchRectTransformRange = guardianPower.CachedRectTransform;
                    _touchSensor.CachedGameObject.SetActive(true);
                }
            };

            this._opponentGuardianPower.TouchHandler.onDeselected += delegate
            {
                this._guardianPowerToolGuideView.Hide();

                 if (_touchSensor != null) {
                    _touchSensor.CachedGameObject.SetActive(false);
                }						
                _CloseSkillDetailModalWindow();
            };

            this._opponentHandGridContainer.onBeginLongPress += delegate
            {
                // The title shows the opponent's current hand count at the moment the press
                // begins.
                var cardNum = battleInfo.OpponentUser.CardInfoListInHand.Count;
                var subject = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_TOOL_GUIDE_HAND_CARD_TITLE", cardNum);
                var description = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_TOOL_GUIDE_HAND_CARD_DETAIL");
                this._opponentHandCardToolGuideView.Show(subject, description);
            };

            this._opponentHandGridContainer.onEndLongPress += delegate
            {
                this._opponentHandCardToolGuideView.Hide();
            };

            this._terrainToolGuideParentTransform = this._terrainToolGuideView.CachedTransform;
            // The terrain card controller's show and hide events drive the terrain guide in the
            // same way as the guardian power guide.
            var terrainCardController = battleUI.GetTerrainCardController();

            terrainCardController.onShowToolGuideView += delegate(UserCard terrainUserCard)
            {
                // 詳細表示のための情報をメンバに退避しておく
                _skillDetailSubjectText = terrainUserCard.CardInfo.Name;
                _referredCardInfoList = terrainUserCard.CardInfo.ReferredCardInfoList;
                _referredKeywordInfoList = terrainUserCard.CardInfo.ReferredKeywordInfoList;

                var subject = terrainUserCard.CardInfo.Name;
                var description = terrainUserCard.CardInfo.LinkedDescription;

                // The thumbnail is loaded from the terrain texture set using the card's ImageId.
                var thumbnail = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Terrain, terrainUserCard.CardInfo.ImageId);

                // The view is positioned before it is shown, using the card's side and row.
                this._SetTerrainToolGuidePosition(terrainUserCard);
                this._terrainToolGuideView.Show(subject, description, thumbnail, terrainUserCard.CardInfo.HasReferrerDescription);
                if (_touchSensor != null)
                {
                    // The ignore range is cleared here because the sensor is shared, and a
                    // guardian power selection may have left its rect set.
                    _touchSensor.IgnoreTouchRectTransformRange = null;
                    _touchSensor.CachedGameObject.SetActive(true);
                }
            };

            terrainCardController.onHideToolGuideView += delegate
            {
                this._terrainToolGuideView.Hide();

                 if (_touchSensor != null) {
                    _touchSensor.CachedGameObject.SetActive(false);
                }						
                // Hiding the terrain guide closes any open skill detail modal as well.
                _CloseSkillDetailModalWindow();
            };
            
            this._guardianPowerToolGuideView.onDescriptionAreaClicked += delegate
            {
                // Both description-area handlers open the modal with whatever subject and lists
                // were stored most recently.
                _ShowSkillDetailModalWindow(_guardianPowerToolGuideView.CachedTransform);
            };
            
            this._terrainToolGuideView.onDescriptionAreaClicked += delegate
            {
                _ShowSkillDetailModalWindow(_terrainToolGuideView.CachedRectTransform);
            };

            if (_touchSensor != null)
            {
                // One click notifies both the guardian power and terrain controllers, whichever
                // guide activated the sensor.
                _touchSensor.onClick.AddListener(delegate {
                    var guardianPowerController = battleUI.GetGuardianPowerController();

                    guardianPowerController.OnCardDetailClosed();

                    terrainCardController.OnCardDetailClosed();

                    _touchSensor.CachedGameObject.SetActive(false);
                });
            }
        }

        /// <summary>
        /// Picks a vertical slot from the card's side and row, then multiplies it by OffSet1.y. A
        /// self back-row card gets slot 0 and a self forward card slot 1. An opponent forward card
        /// gets slot 2 and an opponent back-row card slot 3. For example, with OffSet1.y of -100,
        /// an opponent back-row card puts the guide at y -300.
        /// </summary>
        private void _SetTerrainToolGuidePosition(UserCard terrainUserCard)
        {
            int index;
            if (terrainUserCard.IsSelfCard)
            {
                index = FieldIndexHelper.IsForward(terrainUserCard.FieldIndex) ? 1 : 0;
            }
            else
            {
                index = FieldIndexHelper.IsForward(terrainUserCard.FieldIndex) ? 2 : 3;
            }
            this._terrainToolGuideParentTransform.localPosition = new Vector2(0, this._terrainToolGuideView.OffSet1.y * index);
        }

        private void _ShowSkillDetailModalWindow(Transform toolGuideViewTransform)
        {
            if (_skillDetailModalWindow == null)
            {
                _skillDetailModalWindow = _battleUI.GetModalWindowManager().Get<SkillDetailModalWindow>();
            }
            // Moving the modal to the last sibling makes Unity UI draw it above the other children
            // of its parent.
            _skillDetailModalWindow.CachedTransform.SetAsLastSibling();
            _skillDetailModalWindow.Show(_skillDetailSubjectText, _referredCardInfoList, _referredKeywordInfoList);
        }

        private void _CloseSkillDetailModalWindow()
        {
            // The window stays null until the first detail is shown, so a close before then does
            // nothing.
            if (_skillDetailModalWindow != null)
            {
                _skillDetailModalWindow.Hide();
            }
        }
    }
}
