/*
 * Runs the arena card-drafting screen. Open rebuilds the deck in progress from the saved
 * challenge, loads the candidate pool for the guardian's alliance, and hands both to the pick
 * container. When the container reports a pick, the pick and, unless the deck is now full, the
 * next candidate draw are staged in one transaction and committed behind a connecting overlay, and
 * a flag records when the commit has emitted. When the pick animation ends, a coroutine waits on
 * that flag, then either reloads the candidates or, on the final pick, hides the title and footer
 * and hands onAllCardPickFinished to the container. Initialize must run before Open, and Open
 * before any pick, because they wire the events, create the repositories and fill the candidate
 * pool.
 */
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Arena.UI;
using Mana.GameComponent.Arena.UI.CardPick;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Library.Animation;
using Mana.MasterContext;
using Mana.Model;
using Mana.Model.AnalysisLog;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Resource;
using Mana.Service;
using Mana.Service.Arena;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.Controller.ViewController
{
    /// <summary>
    /// Carries only the back-button callback to the base type; Open casts its parameter to this
    /// type, so passing any other parameter type throws InvalidCastException there.
    /// </summary>
    public class CardPickViewControllerParam : ArenaViewControllerParamBase
    {
        public CardPickViewControllerParam(Action onBackButtonClicked)
            : base(onBackButtonClicked)
        {

        }
    }

    public class CardPickViewController : ArenaViewControllerBase
    {

        [SerializeField]
        private CardPickContainer _cardPickContainer;

        [SerializeField]
        private ArenaDeckBuildTitle _arenaDeckBuildTitle;

        /// <summary>
        /// Starts with an empty handler so it can be handed to the container without a null check;
        /// it reaches the container only after the last pick's animation and save.
        /// </summary>
        public event Action onAllCardPickFinished = () => { };

        // Repository.
        private UserArenaChallengeRepository _userArenaChallengeRepository;
        private UserArenaPickCardRepository _userArenaPickCardRepository;
        private ArenaPickCardWeightRepository _arenaPickCardWeightRepository;
        private ArenaPickCardRarityWeightRepository _arenaPickCardRarityWeightRepository;
        private ArenaVariousRepository _arenaVariousRepository;
        private CardInfoRepository _cardInfoRepository;
        private GuardianRepository _guardianRepository;
        private SkillRepository _skillRepository;
        private SkillKeywordRepository _skillKeywordRepository;

        // 前提条件
        private List<CardInfo> _allPickCandidateCardInfoList;

        /// <summary>
        /// Set false when a pick's transaction is staged and true only in the commit's success
        /// callback; _WaitForPickCardSaved polls it so the next candidates are not shown before
        /// they are stored.
        /// </summary>
        private bool _pickCardSaved;
        /// <summary>
        /// True when the pick just made brought the card count to Config.VALID_DECK_CARD_NUM; both
        /// the commit callback and the animation handler branch on it.
        /// </summary>
        private bool _isLastPick;

        /// <summary>
        /// Handlers are added with +=, so a second call registers every handler again and each
        /// event would be handled twice.
        /// </summary>
        public override void Initialize(ArenaMainHeader header, ArenaMainFooter footer, ModalWindowManager modalWindowManager)
        {
            base.Initialize(header, footer, modalWindowManager);

            _cardPickContainer.Initialize();
            _cardPickContainer.onCardPicked += _OnCardPicked;
            _cardPickContainer.onCardPickAnimationFinished += _OnCardPickAnimationFinished;
            _cardPickContainer.onGuardianClicked += _OnGuardianClicked;
            _cardPickContainer.onDeckCardClicked += _OnDeckCardClicked;

            // User-data repositories are built without arguments, while the master-data ones below
            // read from MasterContextMap.Default.
            _userArenaChallengeRepository = new UserArenaChallengeRepository();
            _userArenaPickCardRepository = new UserArenaPickCardRepository();
            _guardianRepository = new GuardianRepository(MasterContextMap.Default);
            _skillRepository = new SkillRepository(MasterContextMap.Default);
            _skillKeywordRepository = new SkillKeywordRepository(MasterContextMap.Default);
            _arenaPickCardRarityWeightRepository = new ArenaPickCardRarityWeightRepository();
            _arenaPickCardWeightRepository = new ArenaPickCardWeightRepository();
            _arenaVariousRepository = new ArenaVariousRepository();
            _cardInfoRepository = new CardInfoRepository();
        }

        public override void Open(ArenaViewControllerParamBase arenaViewParam, Action onAnimationEnd = null)
        {
            // The cast throws if the caller passed a parameter object of another type.
            var cardPickViewControllerParam = (CardPickViewControllerParam)arenaViewParam;

            // デッキ作成中のUserArenaChallengeModelからそのまま組み立てる.
            var userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
            // The guardian chosen earlier in the challenge fixes the alliance, and that alliance
            // filters the candidate pool kept for every later draw.
            var guardianModel = _guardianRepository.CreateById(userArenaChallengeModel.GuardianId);
            _allPickCandidateCardInfoList = _cardInfoRepository.CreateForArenaPick(guardianModel.AllianceId);
            // The deck has id 0 and empty text fields; only the alliance, guardian and card ids
            // picked so far come from saved data.
            var userDeck = new UserDeck(0, string.Empty, guardianModel.AllianceId, guardianModel.ID, userArenaChallengeModel.CardIds.ToList(), string.Empty);
            // The container also receives the candidate set that is currently stored, so reopening
            // the screen shows the same choices.
            _cardPickContainer.Open(userDeck, _userArenaPickCardRepository.CreateSingleOrDefault(), onAnimationEnd);

            _header.Hide();
            // The third footer argument wires the button that opens the current deck list modal.
            _footer.Show(cardPickViewControllerParam.onBackButtonClicked, null, _OnDeckCardListButtonClicked);

            _arenaDeckBuildTitle.Show("ARENA_SCENE_DECK_BUILD_HEADER_SUB_TEXT");
        }

        public override void Close(Action onAnimationEnd = null)
        {
            _cardPickContainer.Close(onAnimationEnd);
            _arenaDeckBuildTitle.Hide();
        }

        /// <summary>
        /// Both services write into the same transaction, so neither the pick nor the new
        /// candidates are stored unless Commit succeeds.
        /// </summary>
        private void _OnCardPicked(CardInfo cardInfo)
        {
            var tx = new StorableDaoTransaction();

            // PickCardServiceの生成・実行.
            var pickCardService = new PickCardService(_userArenaChallengeRepository, cardInfo.ID);
            pickCardService.Execute(tx);

            // LotPickCardListServiceの生成・実行.
            var userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
            // Example: if Config.VALID_DECK_CARD_NUM were 30 and the challenge now held 30 card
            // ids, this is the last pick and no new candidates are drawn.
            _isLastPick = userArenaChallengeModel.CardIds.Length == Config.VALID_DECK_CARD_NUM;
            if (!_isLastPick)
            {
                // The last argument is the 1-based number of the next pick; with 5 cards already
                // held it passes 6, matching the 1 passed for the first draw on the guardian
                // screen.
                var lotPickCardListService = new LotPickCardListService(_userArenaPickCardRepository, _arenaVariousRepository, _allPickCandidateCardInfoList, _arenaPickCardRarityWeightRepository.CreateAll(), _arenaPickCardWeightRepository.CreateAll(), userArenaChallengeModel.CardIds.Length + 1);
                lotPickCardListService.Execute(tx);
            }

            // Reset before committing, so the animation handler, which may finish first, waits for
            // this pick's save instead of seeing the previous pick's true.
            _pickCardSaved = false;

            // トランザクション処理.
            Observable.Return(Unit.Default)
                .UsingConnectingOverlayWithoutBackgroundWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Subscribe(_ =>
                {
                    // Runs only when the commit chain emits; if it does not, the flag stays false
                    // and the animation handler keeps waiting.
                    _pickCardSaved = true;

                    if (_isLastPick)
                    {
                        // On the final pick the guardian id and the full card id list are queued
                        // for the analysis log, using the model read before the commit.
                        AnalysisLogManager.Enqueue(AnalysisLog_ARENA_DECK.Create(userArenaChallengeModel.GuardianId, userArenaChallengeModel.CardIds));
                    }
                });
        }

        /// <summary>
        /// Always waits for the save flag first, so the screen never moves on before the stored
        /// data matches what it will show.
        /// </summary>
        private void _OnCardPickAnimationFinished(CardInfo cardInfo)
        {
            // Wait for saved of next pick card list.
            Observable.FromCoroutine(() => _WaitForPickCardSaved()).Subscribe(_ =>
            {
                if (_isLastPick)
                {
                    // The final pick hides the title and footer with their out animations, then
                    // lets the container animate back and raise onAllCardPickFinished.
                    _arenaDeckBuildTitle.Hide(ArenaDeckBuildTitle.AnimationTrigger.Out);
                    _footer.Hide(ArenaMainFooter.AnimationTrigger.Out);

                    // Animation to animation to MainContainer.
                    _cardPickContainer.OnPickCompleted(onAllCardPickFinished);
                }
                else
                {
                    // デッキ作成中のUserArenaChallengeModelからそのまま組み立てる.
                    var userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
                    // The deck is read again from the repository, not reused from Open, so it
                    // includes the card just picked.
                    var guardianModel = _guardianRepository.CreateById(userArenaChallengeModel.GuardianId);
                    var userDeck = new UserDeck(0, string.Empty, guardianModel.AllianceId, guardianModel.ID, userArenaChallengeModel.CardIds.ToList(), string.Empty);
                    // Passes the candidate set drawn in _OnCardPicked, which is stored by the time
                    // the wait ends.
                    _cardPickContainer.ReloadPickCardList(userDeck, _userArenaPickCardRepository.CreateSingleOrDefault());  // それ以外はリロードのみ.
                }
            });
        }

        /// <summary>
        /// Polls once per frame via yield return null and has no timeout; it ends only when the
        /// commit callback sets the flag.
        /// </summary>
        private IEnumerator _WaitForPickCardSaved()
        {
            while (!_pickCardSaved)
            {
                yield return null;
            }
        }

        private void _OnGuardianClicked(ArenaDeckBaseContainer container)
        {
            var userDeck = container.GetDeck();

            // Guardian and alliance come from the deck the container currently holds, not from the
            // repository.
            var guardianModel = userDeck.SelectedGuardianModel;
            var alliance = userDeck.AllianceModel;
            var skillModel = _skillRepository.CreateById(guardianModel.SkillId);
            // The keyword table is re-read on each click and keyed by Key; ToDictionary throws if
            // two keywords share a key.
            var skillKeywordModel = _skillKeywordRepository.CreateAll().ToDictionary(e => e.Key, e => e);
            var battleSkill = new BattleSkill(skillModel, skillKeywordModel);
            _modalWindowManager.Get<GuardianDetailModalWindow>().Show(guardianModel, alliance, battleSkill);
        }

        private void _OnDeckCardClicked(CardInfo cardInfo)
        {
            _modalWindowManager.Get<CommonCardDetailModalWindow>().Show(cardInfo);
        }

        /// <summary>
        /// Opens the deck list modal from the footer, building the deck as Open does but with a
        /// localized title as its name.
        /// </summary>
        private void _OnDeckCardListButtonClicked()
        {
            var userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
            var guardianModel = _guardianRepository.CreateById(userArenaChallengeModel.GuardianId);
            var title = GameSingleton<LocalizationManager>.Instance.GetText("ARENA_SCENE_CURRENT_DECK_TITLE");
            var userDeck = new UserDeck(0, title, guardianModel.AllianceId, guardianModel.ID, userArenaChallengeModel.CardIds.ToList(), string.Empty);
            // The second argument is passed as true here; what it switches in the modal is decided
            // inside DeckCardListModalWindow.
            _modalWindowManager.Get<DeckCardListModalWindow>().Show(userDeck, true);
        }
    }
}
