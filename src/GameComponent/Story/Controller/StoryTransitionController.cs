/*
 * Drives navigation inside the story scene: normal world select, event episode and event world
 * select, stage select, deck select and the deck confirmation modal, then hands off to the deck,
 * battle, scenario or main menu scene. Initialize wires each container, footer and modal event to
 * the transition methods, and ShowInit picks the first screen from the incoming scene parameter.
 * The chosen episode, world, stage and deck are kept in fields as the user goes deeper, and later
 * steps such as ShowDeckSelect, ShowDeckConfirm, StartBattle and StartScenario read them, so a
 * stage must be selected before those run. Most show methods hide all views, refresh header and
 * footer for the new display state, then clear the touch guard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using TeldaRel;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Story.UI.Common;
using static Mana.GameComponent.Story.UI.ViewState;
using Mana.GameComponent.Story.UI.Modal;
using Mana.GameComponent.Story.UI.EpisodeSelect;
using Mana.GameComponent.Story.UI.WorldSelect;
using Mana.GameComponent.Story.UI.StageSelect;
using Mana.GameComponent.Story.UI.DeckSelect;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Tutorial;
using Mana.Library;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.Induction;
using Mana.Model.MasterData;
using Mana.Model.SceneParameter;
using Mana.Model.Story;
using Mana.Service.Deck.Logic;

using Mana.Model.Tutorial;
using UniRx;
using Mana.GameComponent.Achievement;
using UnityEngine;
using Mana.Model.Profile;

namespace Mana.GameComponent.Story.Controller
{
    /// <summary>
    /// ストーリー画面の遷移処理を管理するコンポーネントです。
    /// </summary>
    public partial class StoryTransitionController : GameBehaviour
    {
        /// <summary>
        /// Shown again on every screen change with the current display state; _HideAllViews never
        /// hides it.
        /// </summary>
        [SerializeField]
        StoryHeaderContainer _headerContainer;

        // Normal
        [SerializeField]
        NormalWorldSelectContainer _normalWorldSelectContainer;

        /// <summary>
        /// Lists event episodes; its Hide callback is where the event branch starts the next
        /// screen.
        /// </summary>
        [SerializeField]
        EventEpisodeSelectContainer _eventEpisodeSelectContainer;

        [SerializeField]
        EventWorldSelectContainer _eventWorldSelectContainer;

        /// <summary>
        /// Normal and event stage select containers are picked by _GetStageSelectContainer from the
        /// episode's IsEvent flag, the same rule that sets the display state in ShowStageSelect.
        /// </summary>
        [SerializeField]
        NormalStageSelectContainer _normalStageSelectContainer;

        [SerializeField]
        EventStageSelectContainer _eventStageSelectContainer;

        [SerializeField]
        StoryDeckSelectContainer _deckSelectContainer;

        /// <summary>
        /// Footer for every screen except deck select; its ClickBackButton is bound as the device
        /// back key by each show method.
        /// </summary>
        [SerializeField]
        StoryMainFooter _mainFooter;

        /// <summary>
        /// Footer used only in the DeckSelect state, where it also becomes the back key target.
        /// </summary>
        [SerializeField]
        StoryDeckSelectFooter _deckSelectFooter;

        // Modal
        [SerializeField]
        ModalWindowManager _modalWindowManager;


        /// <summary>
        /// Set once in Initialize; every method below reaches progress data, services, tutorials
        /// and induction through it, so Initialize must run first.
        /// </summary>
        StorySceneController _rootController;
        /// <summary>
        /// Last screen shown; ShowEventWorldSelect reads it to animate only the event stage select
        /// out instead of hiding everything.
        /// </summary>
        DisplayState _displayState;
        /// <summary>
        /// Selection fields are filled by ShowEventWorldSelect, ShowStageSelect and SelectStage and
        /// read later when the deck and battle steps run without arguments.
        /// </summary>
        StoryEpisode _selectedEpisode;
        StoryWorld _selectedWorld;
        StoryStage _selectedStage;
        /// <summary>
        /// Set by ShowDeckConfirm even when the deck is rejected; an ID of 0 marks the fixed deck
        /// built in SelectStage, which StartBattle does not save.
        /// </summary>
        UserDeck _selectedUserDeck;
        /// <summary>
        /// When true, backing out of the event episode screen goes to the main menu instead of
        /// normal world select.
        /// </summary>
        bool _shouldBackToMainMenuFromEventEpisode;


        /// <summary>
        /// Wires all UI events to transition methods, registers modal initializers, initializes
        /// each container and builds the user deck list once, which is handed to the deck select
        /// container.
        /// </summary>
        public void Initialize(StorySceneController rootController)
        {
            _rootController = rootController;

            _modalWindowManager.Initialize();

            _normalWorldSelectContainer.onNormalWorldClicked += SelectNormalWorld;
            _normalWorldSelectContainer.onEventBannerClicked += ShowEventList;
            _normalWorldSelectContainer.onWorldReleaseEffectEnded += ShowStoryInduction;
            _eventEpisodeSelectContainer.onEventEpisodeClicked += SelectEventEpisode;
            // Hides the event episode list and shows normal world select from the hide callback,
            // the same as BackFromEventEpisode minus the main menu check.
            _eventEpisodeSelectContainer.onShowNormalWorldSelectButtonClicked += () =>
            {
                _eventEpisodeSelectContainer.Hide(() =>
                {
                    ShowNormalWorldSelect();
                });
            };
            _eventWorldSelectContainer.onEventWorldClicked += SelectEventWorld;
            _normalStageSelectContainer.onStageClicked += SelectStage;
            _normalStageSelectContainer.onStageDetailClicked += ShowStageDetail;
            _eventStageSelectContainer.onStageClicked += SelectStage;
            _eventStageSelectContainer.onStageDetailClicked += ShowStageDetail;
            _deckSelectContainer.onDeckClicked += ShowDeckConfirm;
            _deckSelectContainer.onDeckCardClicked += ShowCardDetail;
            _deckSelectContainer.onGuardianClicked += _ShowGuardianDetail;
            // Uses the stored selection rather than event arguments, so SelectStage must already
            // have filled the fields.
            _deckSelectContainer.onGoToDeckButtonClicked += () =>
            {
                GoToDeck(_selectedStage, _selectedWorld, _selectedEpisode);
            };

            _mainFooter.onNormalWorldSelectBackClicked += GoToMenu;
            _mainFooter.onEventEpisodeSelectBackClicked += BackFromEventEpisode;
            _mainFooter.onEventWorldSelectBackClicked += BackFromEventWorld;
            // Normal stage select goes straight back to world select; the event handler takes an
            // episode argument, matching the episode given to _mainFooter.Show in ShowStageSelect.
            _mainFooter.onNormalStageSelectBackClicked += ShowNormalWorldSelect;
            _mainFooter.onEventStageSelectBackClicked += ShowEventWorldSelect;
            // Back from deck select returns to the stored world's stage select without the entry
            // animation.
            _deckSelectFooter.onBackClicked += (StoryWorld world, StoryEpisode episode) =>
            {
                ShowStageSelect(world, episode, false);
            };
            _deckSelectFooter.onDeckEditClicked += (StoryStage stage, StoryWorld world, StoryEpisode episode) =>
            {
                GoToDeck(stage, world, episode);
            };

            // The initializer wires each modal type's buttons once: Yes starts the battle with
            // _selectedUserDeck, No closes the modal, and the guardian opens the guardian detail.
            _modalWindowManager.SetInitializer<ConfirmDeckModalWindow>(modalWindow =>
            {
                modalWindow.onYesButtonClicked += StartBattle;
                modalWindow.onNoButtonClicked += CloseDeckConfirm;
                modalWindow.onGuardianClicked += _ShowGuardianDetail;
            });
            // Tapping the guardian description opens the skill detail titled with the guardian
            // power name and listing the cards and keywords the skill refers to.
            _modalWindowManager.SetInitializer<GuardianDetailModalWindow>(modalWindow =>
            {
                modalWindow.onDescriptionAreaClicked += (guardianModel, allianceModel, battleSkill) =>
                {
                    _modalWindowManager.Get<SkillDetailModalWindow>().Show(guardianModel.GuardianPowerName, battleSkill.ReferredCardInfoList, battleSkill.ReferredKeywordInfoList);
                };
            });

            _normalWorldSelectContainer.Initialize();
            _normalStageSelectContainer.Initialize();
            _eventEpisodeSelectContainer.Initialize();
            _eventWorldSelectContainer.Initialize();
            _eventStageSelectContainer.Initialize();
            _headerContainer.Initialize();
            _mainFooter.Initialize();
            _deckSelectFooter.Initialize();

            // The deck list is built here only, so the deck select container shows the decks as
            // they were when the scene initialized.
            List<UserDeck> userDeckList = _rootController.DeckController.CreateUserDeckList();
            _deckSelectContainer.Initialize(userDeckList);

            // Achievementロード処理
            if (!GameSingleton<AchievementManager>.Instance.IsInitialized)
            {
                // The subscription body is empty because only the loading side effect matters;
                // AddTo(this) disposes the subscription together with this component.
                _CheckProcess().Subscribe((_) =>
                {

                }).AddTo(this);
            }
        }


        /// <summary>
        /// Builds the normal list (false) and the event list (true, as in ShowEventList) and gives
        /// both to the normal world select container before any screen is shown.
        /// </summary>
        public void PreSetup()
        {
            List<StoryEpisode> normalEpisodeList = _rootController.ProgressController.CreateEpisodeList(false);
            List<StoryEpisode> eventEpisodeList = _rootController.ProgressController.CreateEpisodeList(true);
            _normalWorldSelectContainer.SetEpisodeList(normalEpisodeList, eventEpisodeList);
        }


        /// <summary>
        /// Chooses the first screen: None shows normal world select; a given stage outside its
        /// episode period shows the expired warning; EpisodeSelect and EventList set the main menu
        /// back flag; other types need a stage and fall back to normal world select without one.
        /// Example: WorldCleared with a normal-episode stage finds the episode by the stage's world
        /// id and opens normal world select on that episode with the released world ids.
        /// </summary>
        public void ShowInit(StorySceneParam.SceneType sceneType, StoryStage storyStage, uint initEpisodeId, List<uint> releaseWorldIdList)
        {
            // Logs each released world id as a warning; a null list is skipped by the
            // null-conditional call.
            releaseWorldIdList?.ForEach(id =>
            {
                Debug.LogWarning($"- id = {id}");
            });

            if (sceneType == StorySceneParam.SceneType.None)
            {
                ShowNormalWorldSelect();
                return;
            }

            var now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            // The period check applies only when a stage is given, and it runs before every scene
            // type except None, EventList included.
            if (storyStage != null && !DateTimeUtil.IsInPeriod(now, storyStage.EpisodeModel.StartDate, storyStage.EpisodeModel.EndDate))
            {
                ShowEventExpiredWarning();
                return;
            }

            // EpisodeSelect
            if (sceneType == StorySceneParam.SceneType.EpisodeSelect)
            {
                // An unknown id (null) or a normal episode both fall back to normal world select;
                // only event episodes open directly.
                StoryEpisode episode = _rootController.ProgressController.CreateEpisodeByEpisodeId(initEpisodeId);
                if (episode != null && episode.EpisodeModel.IsEvent)
                {
                    _shouldBackToMainMenuFromEventEpisode = true;
                    SelectEventEpisode(episode);
                }
                else
                {
                    ShowNormalWorldSelect();
                }
                return;
            }

            // EventList
            if (sceneType == StorySceneParam.SceneType.EventList)
            {
                // The flag makes back from the event list return to the main menu, since the user
                // never came through normal world select.
                _shouldBackToMainMenuFromEventEpisode = true;
                ShowEventList();
                return;
            }

            // 異常系
            if (storyStage == null)
            {
                ShowNormalWorldSelect();
                return;
            }

            // The episode is recovered from the stage's world id, and the world is then looked up
            // inside that episode.
            uint worldId = storyStage.StageModel.WorldId;
            StoryEpisode selectedEpisode = _rootController.ProgressController.CreateEpisodeByWorldId(worldId);
            StoryWorld selectedWorld = selectedEpisode.GetWorldById(worldId);

            // A scene type without a case here leaves the screen unchanged.
            switch (sceneType)
            {
                // Re-entering through SelectStage means a fixed-deck stage goes straight to deck
                // confirmation, a free-deck stage to deck select and a scenario stage to scenario
                // start.
                case StorySceneParam.SceneType.DeckSelect:
                    SelectStage(storyStage, selectedWorld, selectedEpisode);
                    break;
                case StorySceneParam.SceneType.StageSelect:
                    ShowStageSelect(selectedWorld, selectedEpisode, false);
                    break;
                case StorySceneParam.SceneType.WorldSelect:
                    if (selectedEpisode.EpisodeModel.IsEvent)
                    {
                        ShowEventWorldSelect(selectedEpisode);
                    }
                    else
                    {
                        ShowNormalWorldSelect(selectedEpisode.EpisodeModel.ID, null, false);
                    }
                    break;
                // Differs from WorldSelect only in passing releaseWorldIdList for normal episodes,
                // which lets the container play the world release effect; event episodes ignore
                // the list.
                case StorySceneParam.SceneType.WorldCleared:
                    if (selectedEpisode.EpisodeModel.IsEvent)
                    {
                        ShowEventWorldSelect(selectedEpisode);
                    }
                    else
                    {
                        ShowNormalWorldSelect(selectedEpisode.EpisodeModel.ID, releaseWorldIdList, false);
                    }
                    break;
            }
        }


        /// <summary>
        /// Opens normal world select with episode id 0, no released worlds and no animation.
        /// </summary>
        public void ShowNormalWorldSelect()
        {
            ShowNormalWorldSelect(0, null, false);
        }


        /// <summary>
        /// Clearing the flag here means any later back from an event episode returns to this screen
        /// instead of the main menu.
        /// </summary>
        public void ShowNormalWorldSelect(uint initEpisodeId, List<uint> releaseWorldIdList, bool isAnimation = false)
        {
            _shouldBackToMainMenuFromEventEpisode = false;

            // Binds the device back key to the main footer's back button.
            GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_mainFooter.ClickBackButton, true);
            Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_storymode");

            // The animated path hides normal stage select with an eyecatch, shows world select
            // without hiding all views so the eyecatch stays visible, then moves the eyecatch to
            // the world's position and hides the stage container at the end; it reads
            // _selectedEpisode, so an episode must have been selected.
            if (isAnimation && !_selectedEpisode.EpisodeModel.IsEvent)
            {
                _normalStageSelectContainer.HideWithAnimation(eyecatch =>
                {
                    _ShowWorldSelect(initEpisodeId, releaseWorldIdList, false);

                    var worldPosition = _normalWorldSelectContainer.GetWorldPosition(eyecatch.CurrentWorldId);
                    eyecatch.Hide(worldPosition, () =>
                    {
                        _normalStageSelectContainer.Hide();
                    });
                });
            }
            else
            {
                _ShowWorldSelect(initEpisodeId, releaseWorldIdList, true);

                // On the first arrival, the story tutorial plays its first-landing trigger and is
                // marked complete, so it shows once.
                if (!GameSingleton<TutorialManager>.Instance.IsFinished(TutorialManager.TutorialKey.Story))
                {
                    _rootController.TutorialController.ShowTutorial(TutorialEventTrigger.StoryWorldSelectFirstLanding, 0);
                    GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.Story);
                }
            }
        }

        /// <summary>
        /// The display state is set before the header and footer are shown because both receive it.
        /// </summary>
        private void _ShowWorldSelect(uint initEpisodeId, List<uint> releaseWorldIdList, bool hideAllViewsBeforeShow)
        {
            _displayState = DisplayState.NormalWorldSelect;

            if (hideAllViewsBeforeShow)
            {
                _HideAllViews();
            }

            _headerContainer.Show(_displayState);
            _mainFooter.Show(_displayState, null);
            _normalWorldSelectContainer.Show(initEpisodeId, releaseWorldIdList);

            // The touch guard is cleared right after Show here, while the event and stage screens
            // clear it in the container's show callback.
            GameSingleton<TouchGuardManager>.Instance.Clear();
        }


        /// <summary>
        /// Called when the world release effect ends: each released world id triggers its release
        /// tutorial, and the induction modal for world select is then checked even when the list is
        /// null or empty.
        /// </summary>
        public void ShowStoryInduction(List<uint> releaseWorldIdList)
        {
            if (!ListUtil.IsNullOrEmpty(releaseWorldIdList))
            {
                foreach (var id in releaseWorldIdList)
                {
                    _rootController.TutorialController.ShowTutorial(TutorialEventTrigger.StoryWorldReleaseEffectEnded, id);
                }
            }
            _rootController.InductionModalController.ShowInductionIfNeeded(ShowingPlace.WorldSelect);
        }


        /// <summary>
        /// The event episode list is built at call time, before the normal world container starts
        /// hiding, and is shown from the hide callback.
        /// </summary>
        public void ShowEventList()
        {
            List<StoryEpisode> eventEpisodeList = _rootController.ProgressController.CreateEpisodeList(true);

            _normalWorldSelectContainer.Hide(() =>
            {
                ShowEventEpisodeSelect(eventEpisodeList);
            });
        }


        public void ShowEventEpisodeSelect(List<StoryEpisode> eventEpisodeList)
        {
            GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_mainFooter.ClickBackButton, true);
            Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_storymode");

            _displayState = DisplayState.EventEpisodeSelect;

            _HideAllViews();

            _headerContainer.Show(_displayState);
            _mainFooter.Show(_displayState, null);
            // The touch guard is released only from the show callback, after the container has
            // finished appearing.
            _eventEpisodeSelectContainer.Show(eventEpisodeList, true, () =>
            {
                GameSingleton<TouchGuardManager>.Instance.Clear();
            });
        }


        /// <summary>
        /// An episode outside its period shows the expired warning and leaves the selection
        /// unchanged.
        /// </summary>
        public void ShowEventWorldSelect(StoryEpisode selectedEpisode)
        {
            var now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            if (!DateTimeUtil.IsInPeriod(now, selectedEpisode.EpisodeModel.StartDate, selectedEpisode.EpisodeModel.EndDate))
            {
                ShowEventExpiredWarning();
                return;
            }

            _selectedEpisode = selectedEpisode;

            GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_mainFooter.ClickBackButton, true);
            Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_storymode");

            // Coming back from event stage select, only that container animates out and other
            // views are left alone; from any other screen all views are hidden at once.
            if (_displayState == DisplayState.EventStageSelect)
            {
                _eventStageSelectContainer.HideWithAnimation();
            }
            else
            {
                _HideAllViews();
            }

            _displayState = DisplayState.EventWorldSelect;
            _headerContainer.Show(_displayState);
            _mainFooter.Show(_displayState, null);

            // Locked worlds are left out: an episode with worlds A (unlocked) and B (locked) shows
            // only A.
            List<StoryWorld> unlockedWorldList = _selectedEpisode.WorldList.Where(world => !world.IsLocked).ToList();
            _eventWorldSelectContainer.Show(unlockedWorldList, _selectedEpisode, true, () =>
            {
                GameSingleton<TouchGuardManager>.Instance.Clear();
            });
        }


        /// <summary>
        /// A locked world opens its detail modal; otherwise the tapped position is given to the
        /// stage select container before it opens with animation.
        /// </summary>
        public void SelectNormalWorld(StoryWorld world, StoryEpisode episode, Vector3 position)
        {
            if (world.IsLocked)
            {
                ShowLockedWorldDetail(world, episode);
            }
            else
            {
                _normalStageSelectContainer.SetWorldPosition(position);
                ShowStageSelect(world, episode, true);
            }
        }


        /// <summary>
        /// A null world or an episode outside its period shows the expired warning; that warning
        /// always leads to the event list, even from a normal world.
        /// </summary>
        public void ShowStageSelect(StoryWorld world, StoryEpisode episode, bool isAnimation)
        {
            DateTime now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            if (world == null || !DateTimeUtil.IsInPeriod(now, episode.EpisodeModel.StartDate, episode.EpisodeModel.EndDate))
            {
                ShowEventExpiredWarning();
                return;
            }

            GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_mainFooter.ClickBackButton, true);
            Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, world.WorldModel.BgmName);

            _selectedEpisode = episode;
            _selectedWorld = world;

            // The stage list is built fresh from the world and episode models each time the screen
            // opens.
            List<StoryStage> stageList = _rootController.ProgressController.CreateStageList(world.WorldModel, episode.EpisodeModel);
            // The state follows IsEvent, the same rule _GetStageSelectContainer uses below, so the
            // footer state and the shown container always match.
            _displayState = episode.EpisodeModel.IsEvent ? DisplayState.EventStageSelect : DisplayState.NormalStageSelect;

            _HideAllViews();

            _headerContainer.Show(_displayState);
            // Stage select is the only main footer state given an episode; other screens pass
            // null.
            _mainFooter.Show(_displayState, episode);

            StageSelectContainer stageSelectContainer = _GetStageSelectContainer(_selectedEpisode);
            stageSelectContainer.Show(stageList, world, episode, isAnimation, () =>
            {
                GameSingleton<TouchGuardManager>.Instance.Clear();
            });
        }


        StageSelectContainer _GetStageSelectContainer(StoryEpisode episode)
        {
            if (episode.EpisodeModel.IsEvent)
            {
                return _eventStageSelectContainer;
            }
            else
            {
                return _normalStageSelectContainer;
            }
        }


        /// <summary>
        /// The selection is stored first because ShowDeckSelect, ShowDeckConfirm, StartBattle and
        /// StartScenario read it from the fields. A battle stage with a fixed deck skips deck
        /// select and goes to confirmation, a free battle opens deck select, a scenario starts at
        /// once, and any other stage type does nothing.
        /// </summary>
        public void SelectStage(StoryStage stage, StoryWorld world, StoryEpisode episode)
        {
            _selectedEpisode = episode;
            _selectedWorld = world;
            _selectedStage = stage;

            switch (stage.StageModel.StageType)
            {
                case StageType.Battle:
                    if (stage.CpuBattleModel.IsFixedDeckBattle())
                    {
                        uint guardianId = _selectedStage.CpuBattleModel.PlayerGuardianId;
                        uint allianceId = _rootController.ServiceManager.GuardianService.GetAllianceIdByGuardianId(guardianId);
                        string name = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_FIXED_PLAYER_DECK_NAME");
                        // The fixed deck uses the stage's player guardian and cards, the
                        // guardian's alliance and a localized name; ID 0 keeps StartBattle from
                        // saving it.
                        UserDeck userDeck = new UserDeck(0, name, allianceId, guardianId, _selectedStage.CpuBattleModel.PlayerCardIds.ToList(), string.Empty);
                        userDeck.CheckBanCardAndReplace();

                        ShowDeckConfirm(userDeck);
                    }
                    else
                    {
                        ShowDeckSelect();
                    }
                    break;
                // Scenario stages have no deck step, so StartScenario is called directly with the
                // stage just stored.
                case StageType.Scenario:
                    StartScenario();
                    break;
            }
        }


        public void ShowStageDetail(StoryStage stage)
        {
            _modalWindowManager.Get<StageDetailModalWindow>().Show(stage);
        }


        /// <summary>
        /// Shows a modal with the localized expired title and body; its button opens the event list
        /// and then hides the modal, whichever screen raised it.
        /// </summary>
        public void ShowEventExpiredWarning()
        {
            var title = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_EVENT_EXPIRED_TITLE");
            var body = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_EVENT_EXPIRED_BODY");

            var commonWindow = _modalWindowManager.Get<CommonModalWindow>();
            commonWindow.Show(title, body, CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Small, () =>
            {
                ShowEventList();
                commonWindow.Hide();
            }, null, null, null, true);
        }


        /// <summary>
        /// Binds the back key to the deck select footer and plays the selected world's BGM, so
        /// _selectedWorld must be set by SelectStage first.
        /// </summary>
        public void ShowDeckSelect()
        {
            GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_deckSelectFooter.ClickBackButton, true);
            Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, _selectedWorld.WorldModel.BgmName);

            _displayState = DisplayState.DeckSelect;

            _HideAllViews();

            _deckSelectContainer.Show();
            // The scroll position is reset on every entry so the list starts at the top.
            _deckSelectContainer.ResetScrollPosition();
            _headerContainer.Show(_displayState);
            _deckSelectFooter.Show(_selectedStage, _selectedWorld, _selectedEpisode);

            GameSingleton<TouchGuardManager>.Instance.Clear();
        }


        /// <summary>
        /// Collects the deck's banned cards and cards invalid for its guardian; if any exist, lists
        /// their names in a modal and stops, otherwise opens the story deck confirmation with the
        /// stage and world names.
        /// </summary>
        public void ShowDeckConfirm(UserDeck userDeck)
        {
            _selectedUserDeck = userDeck;

            if (_selectedUserDeck.BanCardInfoListCache.Count > 0 || _selectedUserDeck.HasInvalidDeckGuardianIdCard())
            {
                List<CardInfo> illegalCardInfoList = _selectedUserDeck.BanCardInfoListCache.ToList();
                illegalCardInfoList.AddRange(_selectedUserDeck.GetInvalidDeckGuardianIdCardList());
                // Duplicates are removed by card ID keeping the first entry: banned IDs 5 and 7
                // plus invalid IDs 7 and 9 give 5, 7 and 9, so each name is listed once.
                illegalCardInfoList = illegalCardInfoList.GroupBy(cardInfo => cardInfo.ID).Select(g => g.First()).ToList();

                List<string> banCardNameList = new List<string>();
                for (int i = 0; i < illegalCardInfoList.Count; ++i)
                {
                    banCardNameList.Add(illegalCardInfoList[i].Name);
                }
                _modalWindowManager.Get<DeckBanCardListModalWindow>().Show(banCardNameList);
            }
            else
            {
                var type = global::Mana.GameComponent.Common.UI.Modal.ConfirmDeckModalWindow.ModalType.Story;
                var stageName = _selectedStage.StageModel.Name;
                var worldName = _selectedWorld.WorldModel.Name;

                _modalWindowManager.Get<ConfirmDeckModalWindow>().Show(type, userDeck, stageName, worldName);
            }
        }


        public void CloseDeckConfirm()
        {
            _modalWindowManager.Get<ConfirmDeckModalWindow>().Hide();
        }


        public void ShowCardDetail(CardInfo cardInfo)
        {
            _modalWindowManager.Get<CardDetailModalWindow>().Show(cardInfo, true);
        }


        /// <summary>
        /// Builds the guardian detail from the deck held by the tapped container: its guardian and
        /// alliance, plus a BattleSkill made from the guardian's skill and every skill keyword.
        /// </summary>
        private void _ShowGuardianDetail(DeckBaseContainer deckBaseContainer)
        {
            UserDeck userDeck = deckBaseContainer.GetDeck();
            GuardianModel guardianModel = userDeck.SelectedGuardianModel;
            AllianceModel allianceModel = userDeck.AllianceModel;
            SkillModel skillModel = _rootController.ServiceManager.SkillRepository.CreateById(guardianModel.SkillId);
            // All keyword models are loaded and keyed by Key; ToDictionary throws if two models
            // share a Key.
            Dictionary<string, SkillKeywordModel> skillKeywordModelDictionary = _rootController.ServiceManager.SkillKeywordRepository.CreateAll()
                .ToDictionary((SkillKeywordModel e) => e.Key, e => e);
            BattleSkill battleSkill = new BattleSkill(skillModel, skillKeywordModelDictionary);

            _modalWindowManager.Get<GuardianDetailModalWindow>().Show(guardianModel, allianceModel, battleSkill);
        }


        public void GoToMenu()
        {
            SceneSwitcher.SwitchScene(Scenes.MainMenu);
        }

        /// <summary>
        /// Checks the episode period, then opens the deck scene with a DeckSelect story parameter
        /// for the stage, the type ShowInit handles by calling SelectStage.
        /// </summary>
        public void GoToDeck(StoryStage stage, StoryWorld world, StoryEpisode episode)
        {
            DateTime now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            if (!DateTimeUtil.IsInPeriod(now, episode.EpisodeModel.StartDate, episode.EpisodeModel.EndDate))
            {
                ShowEventExpiredWarning();
                return;
            }

            // Episode id 0 and a null release list are passed because the DeckSelect case uses
            // only the stage.
            var storySceneParam = new StorySceneParam(StorySceneParam.SceneType.DeckSelect, stage, 0, null);
            var deckSceneParam = new DeckSceneParam(DeckSceneParam.SceneType.DeckSelect, Scenes.Story, storySceneParam);
            SceneSwitcher.SwitchScene(Scenes.Deck, deckSceneParam);
        }


        /// <summary>
        /// Checks the stage's episode period, records the battle start and, for saved decks, the
        /// deck's last battle time in one transaction, then enters battle only after the commit
        /// succeeds.
        /// </summary>
        public void StartBattle()
        {
            DateTime now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            if (!DateTimeUtil.IsInPeriod(now, _selectedStage.EpisodeModel.StartDate, _selectedStage.EpisodeModel.EndDate))
            {
                ShowEventExpiredWarning();
                return;
            }

            // One transaction collects both writes so they are committed together.
            StorableDaoTransaction saveDataTransaction = new StorableDaoTransaction();
            // Decks with ID 0 are the fixed decks from SelectStage and are not saved.
            if (_selectedUserDeck.ID != 0)
            {
                // The time is stored as DateTime.ToString() text, which uses the current culture's
                // default format.
                var lastBattleDateTime = now.ToString();
                _selectedUserDeck.LastBattleDateTime = lastBattleDateTime;
                var saveDeckService = new SaveDeckService(_selectedUserDeck, _rootController.ServiceManager.DeckService, false);
                saveDeckService.Execute(saveDataTransaction);
            }

            _rootController.ServiceManager.StoryStartService.StoreStoryBattleStart(saveDataTransaction, _selectedStage.StageModel.ID);

            // Sakasho exceptions are rethrown, other game exceptions show a retry dialog, and the
            // success handler runs only after a successful commit.
            saveDataTransaction.Commit()
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Subscribe((_) =>
                {
                    // After saving, the deck list order and scroll are refreshed to reflect the
                    // new last battle time.
                    if (_selectedUserDeck.ID != 0)
                    {
                        _deckSelectContainer.UpdateUserDeckDisplayOrder();
                        _deckSelectContainer.ResetScrollPosition();
                    }

                    // 通信していたらマスタ更新ダイアログをショー
                    if (GameSingleton<TransactionManagerProxy>.Instance.isRequiredUpdateData())
                    {
                        GameSingleton<TransactionManagerProxy>.Instance.ShowDialogIfRequiredUpdateData();
                    }
                    else
                    {
                        // The battle scene opens only when no data update is required; otherwise
                        // the update dialog is shown instead.
                        _GoToBattleScene();
                    }
                }).AddTo(this);
        }


        /// <summary>
        /// Gathers the player's profile, the stage's background and both guardians, then hands off
        /// to GoToStoryBattle.
        /// </summary>
        void _GoToBattleScene()
        {
            UserProfile selfUserProfile = _rootController.ServiceManager.ProfileService.CreateCurrentUserProfile();

            uint selfUserId = selfUserProfile.UserProfileModel.SakashoUserId;
            BattleBackgroundModel battleBackgroundModel = _rootController.ServiceManager.BattleBackgroundRepository.CreateById(_selectedStage.CpuBattleModel.BackgroundId);
            Guardian selfGuardian = _rootController.ServiceManager.GuardianService.CreateById(_selectedUserDeck.GuardianId);
            Guardian opponentGuardian = _rootController.ServiceManager.GuardianService.CreateById(_selectedStage.CpuBattleModel.EnemyGuardianId);

            // The card ids are copied so the shuffle in GoToStoryBattle cannot reorder the deck's
            // own list.
            List<uint> selfCardIdList = new List<uint>(_selectedUserDeck.CardIdList);

            GoToStoryBattle(selfUserId,
                selfUserProfile.UserProfileModel.UserName,
                selfUserProfile.CurrentTitleModel.Name,
                _selectedStage,
                battleBackgroundModel.BackgroundId,
                battleBackgroundModel.BgmName,
                selfCardIdList,
                selfGuardian,
                opponentGuardian);
        }


        /// <summary>
        /// Builds the battle parameters for a story CPU battle and switches to the battle scene; it
        /// is static and takes all its data as arguments.
        /// </summary>
        public static void GoToStoryBattle(uint selfUserId,
                                           string selfUserName,
                                           string selfTitleName,
                                           StoryStage selectedStage,
                                           uint backgroundId, string bgmName,
                                           List<uint> selfCardIdList,
                                           Guardian selfGuardian,
                                           Guardian opponentGuardian)
        {
            List<uint> enemyCardIdList = selectedStage.CpuBattleModel.EnemyCardIds.ToList();
            // The enemy cards are wrapped in a temporary deck with zero ids only so
            // CheckBanCardAndReplace runs on them before they are used.
            UserDeck opponentUserDeck = new UserDeck(0, "", 0, 0, enemyCardIdList, "");
            opponentUserDeck.CheckBanCardAndReplace();

            List<uint> opponentCardIdList = opponentUserDeck.CardIdList.ToList();

            // Each side is shuffled only when the stage's CPU battle model asks for it.
            if (selectedStage.CpuBattleModel.IsPlayerDeckShuffle) { ListUtil.Shuffle(selfCardIdList, null); }
            if (selectedStage.CpuBattleModel.IsEnemyDeckShuffle) { ListUtil.Shuffle(opponentCardIdList, null); }

            uint opponentUserId = 0;
            // The CPU side has user id 0, so the first attacker is the player's id when
            // IsFirstAttacker is true and 0 otherwise: player 1234 with the flag set gives 1234.
            uint firstAttackUserId = selectedStage.CpuBattleModel.IsFirstAttacker ? selfUserId : opponentUserId;

            // Opponent name and title are empty, both ranks use the default rank id, the six
            // numeric slots and both rates are zero, and both rankings are null.
            BattleSceneParam battleSceneParam = new BattleSceneParam(BattleType.StoryBattle,
                                                                     selfUserId,
                                                                     opponentUserId,
                                                                     selfCardIdList.ToArray(),
                                                                     opponentCardIdList.ToArray(),
                                                                     selfGuardian,
                                                                     opponentGuardian,
                                                                     selectedStage.CpuBattleModel.PlayerHp,
                                                                     selectedStage.CpuBattleModel.EnemyHp,
                                                                     selfUserName,
                                                                     string.Empty,
                                                                     selfTitleName,
                                                                     string.Empty,
                                                                     Config.DEFAULT_RANK_ID,
                                                                     Config.DEFAULT_RANK_ID,
                                                                     0,
                                                                     0,
                                                                     0,
                                                                     0,
                                                                     0,
                                                                     0,
                                                                     firstAttackUserId,
                                                                     new Rate(0),
                                                                     new Rate(0),
                                                                     (Ranking)null,
                                                                     (Ranking)null);
            battleSceneParam.SetBackground(backgroundId, bgmName);
            battleSceneParam.SetBattleTitle(selectedStage.WorldModel.Name, selectedStage.StageModel.Name);
            battleSceneParam.SetStoryInfo(selectedStage);
            battleSceneParam.SetCpuBattleModel(selectedStage.CpuBattleModel);

            // Only the first placement supplies the starting mana values, but the whole placement
            // list is passed along; an empty list leaves the mana unset.
            List<InitPlacementModel> initPlacementModelList = battleSceneParam.StoryStage.InitPlacementList;
            if (initPlacementModelList.Count != 0)
            {
                InitPlacementModel initPlacementModel = initPlacementModelList.First();

                battleSceneParam.SetInitialMana(initPlacementModel.SelfInitialMana,
                                                initPlacementModel.SelfInitialMaxMana,
                                                initPlacementModel.OpponentInitialMana,
                                                initPlacementModel.OpponentInitialMaxMana,
                                                initPlacementModelList);
            }
            SceneSwitcher.SwitchScene(Scenes.Battle, battleSceneParam);
        }

        /// <summary>
        /// Same period check and start record as StartBattle, without a deck save, then opens the
        /// scenario scene after the commit succeeds.
        /// </summary>
        public void StartScenario()
        {
            DateTime now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            if (!DateTimeUtil.IsInPeriod(now, _selectedStage.EpisodeModel.StartDate, _selectedStage.EpisodeModel.EndDate))
            {
                ShowEventExpiredWarning();
                return;
            }

            // The transaction holds only the stage start record.
            StorableDaoTransaction saveDataTransaction = new StorableDaoTransaction();

            _rootController.ServiceManager.StoryStartService.StoreStoryBattleStart(saveDataTransaction, _selectedStage.StageModel.ID);

            saveDataTransaction.Commit()
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Subscribe((_) =>
                {
                    _GoToScenarioScene();
                }).AddTo(this);
        }

        /// <summary>
        /// Opens the scenario scene with the selected stage's id and the stage itself.
        /// </summary>
        void _GoToScenarioScene()
        {
            ScenarioSceneParam scenarioSceneParam = new ScenarioSceneParam(_selectedStage.StageModel.ID, _selectedStage);
            SceneSwitcher.SwitchScene(Scenes.Scenario, scenarioSceneParam);
        }


        /// <summary>
        /// Hides every screen container and both footers with no callbacks; the header stays
        /// visible because each show method updates it.
        /// </summary>
        void _HideAllViews()
        {
            _normalWorldSelectContainer.Hide(null);
            _eventEpisodeSelectContainer.Hide(null);
            _eventWorldSelectContainer.Hide(null);
            _normalStageSelectContainer.Hide();
            _eventStageSelectContainer.Hide();
            _deckSelectContainer.Hide(null, true);

            _mainFooter.Hide();
            _deckSelectFooter.Hide();
        }
    }
}
