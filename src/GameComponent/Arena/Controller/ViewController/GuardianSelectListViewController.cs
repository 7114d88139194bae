/*
 * Runs the arena guardian choice screen. Open reads the three guardian ids saved in the user's
 * pick data, builds a battle skill for each, and opens the container while the screen shadow,
 * footer and title play their animations. When the container's decision button reports a guardian,
 * the choice and the first card-candidate draw for that guardian's alliance are staged in one
 * transaction and committed behind a connecting overlay. onPickAndSaved fires only after the
 * commit emits. Initialize must run before Open or any decision, because it creates the
 * repositories and subscribes the decision handler.
 */
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Arena.UI;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.GuardianSelect;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Library.Animation;
using Mana.MasterContext;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service;
using Mana.Service.Arena;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Mana.Model;
using Mana.Model.Deck;

namespace Mana.GameComponent.Arena.Controller.ViewController
{
    /// <summary>
    /// Carries only the back-button callback; Open casts its parameter to this type, so any other
    /// parameter type throws InvalidCastException.
    /// </summary>
    public class GuardianSelectListViewControllerParam : ArenaViewControllerParamBase
    {
        public GuardianSelectListViewControllerParam(Action onBackButtonClicked)
            : base(onBackButtonClicked)
        {

        }
    }

    public class GuardianSelectListViewController : ArenaViewControllerBase
    {

        [SerializeField]
        private GuardianSelectListContainer _guardianSelectListContainer;

        [SerializeField]
        private ArenaDeckBuildTitle _arenaDeckBuildTitle;

        [SerializeField]
        private Mana.Library.Animation.AnimatorHandler _screenShadowAnimatorHandler;

        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check; it is raised
        /// only from the commit's success callback.
        /// </summary>
        public event Action onPickAndSaved = () => { };

        // Repository.
        private UserArenaChallengeRepository _userArenaChallengeRepository;
        private UserArenaTotalStatisticsRepository _userArenaTotalStatisticsRepository;
        private UserArenaPickGuardianRepository _userArenaPickGuardianRepository;
        private UserArenaPickCardRepository _userArenaPickCardRepository;
        private ArenaPickCardWeightRepository _arenaPickCardWeightRepository;
        private ArenaPickCardRarityWeightRepository _arenaPickCardRarityWeightRepository;
        private ArenaVariousRepository _arenaVariousRepository;
        private CardInfoRepository _cardInfoRepository;
        private GuardianRepository _guardianRepository;
        private SkillRepository _skillRepository;
        private SkillKeywordRepository _skillKeywordRepository;

        /// <summary>
        /// Unlike the card pick screen, this also creates the total-statistics and guardian-pick
        /// repositories that PickGuardianService needs.
        /// </summary>
        public override void Initialize(ArenaMainHeader header, ArenaMainFooter footer, ModalWindowManager modalWindowManager)
        {
            base.Initialize(header, footer, modalWindowManager);

            _userArenaChallengeRepository = new UserArenaChallengeRepository();
            _userArenaTotalStatisticsRepository = new UserArenaTotalStatisticsRepository();
            _userArenaPickGuardianRepository = new UserArenaPickGuardianRepository();
            _userArenaPickCardRepository = new UserArenaPickCardRepository();
            _guardianRepository = new GuardianRepository(MasterContextMap.Default);
            _skillRepository = new SkillRepository(MasterContextMap.Default);
            _skillKeywordRepository = new SkillKeywordRepository(MasterContextMap.Default);
            _arenaPickCardRarityWeightRepository = new ArenaPickCardRarityWeightRepository();
            _arenaPickCardWeightRepository = new ArenaPickCardWeightRepository();
            _arenaVariousRepository = new ArenaVariousRepository();
            _cardInfoRepository = new CardInfoRepository();

            // Added with +=, so calling Initialize twice would run the decision handler twice per
            // click.
            _guardianSelectListContainer.onDecitionButtonClicked += _OnDecitionButtonClicked;
        }

        public override void Open(ArenaViewControllerParamBase arenaViewParam, Action onAnimationEnd = null)
        {
            var guardianSelectListViewControllerParam = (GuardianSelectListViewControllerParam)arenaViewParam;

            // The three ids are read in a fixed order, GuardianId1 to GuardianId3, and that order
            // carries through to the container.
            var userArenaPickGuardianModel = _userArenaPickGuardianRepository.CreateSingleOrDefault();
            var guardianModelList = new List<GuardianModel>()
            {
                _guardianRepository.CreateById(userArenaPickGuardianModel.GuardianId1),
                _guardianRepository.CreateById(userArenaPickGuardianModel.GuardianId2),
                _guardianRepository.CreateById(userArenaPickGuardianModel.GuardianId3),
            };

            // battleSkills[i] belongs to guardianModelList[i]; the keyword table is re-read and
            // re-keyed for each guardian, and ToDictionary throws on a duplicate Key.
            var battleSkills = guardianModelList.Select(guardianModel => new BattleSkill(_skillRepository.CreateById(guardianModel.SkillId), _skillKeywordRepository.CreateAll().ToDictionary(e => e.Key, e => e))).ToList();

            // Plays the "InOut" animation on the screen shadow alongside the container's open
            // animation.
            _screenShadowAnimatorHandler.Play("InOut");

            _guardianSelectListContainer.Open(guardianModelList, battleSkills, onAnimationEnd);

            _header.Hide();
            // No deck-list callback is passed, since no cards are picked yet; the extra trigger
            // sets which footer animation plays here.
            _footer.Show(guardianSelectListViewControllerParam.onBackButtonClicked, null, null, (ArenaMainFooter.AnimationTrigger.WaitForGuardianSelectFooter));

            _arenaDeckBuildTitle.Show("ARENA_SCENE_GUARDIAN_SELECT_HEADER_SUB_TEXT", ArenaDeckBuildTitle.AnimationTrigger.WaitForGuardianSelectTitle);
        }

        /// <summary>
        /// Only the container is closed; the title and footer are left to whichever screen opens
        /// next.
        /// </summary>
        public override void Close(Action onAnimationEnd = null)
        {
            _guardianSelectListContainer.Close(onAnimationEnd);
        }

        private void _OnDecitionButtonClicked(GuardianModel selectedGuardianModel)
        {
            // Guardian choice and first candidate draw share this transaction, so both are stored
            // together or not at all.
            var tx = new StorableDaoTransaction();

            // PickGuardianServiceの生成・実行.
            var pickGuardianService = new PickGuardianService(_userArenaChallengeRepository, _userArenaTotalStatisticsRepository, selectedGuardianModel.ID);
            // The service receives the total-statistics repository along with the challenge
            // repository and the chosen guardian's ID.
            pickGuardianService.Execute(tx);

            // LotPickCardListServiceの生成・実行.
            var allPickCandidateCardInfoList = _cardInfoRepository.CreateForArenaPick(selectedGuardianModel.AllianceId);
            // The candidate pool is loaded here for the chosen alliance, and 1 marks this as the
            // first pick; later draws pass the next pick number.
            var lotPickCardListService = new LotPickCardListService(_userArenaPickCardRepository, _arenaVariousRepository, allPickCandidateCardInfoList, _arenaPickCardRarityWeightRepository.CreateAll(), _arenaPickCardWeightRepository.CreateAll(), 1);
            // After staging, the commit below runs behind a connecting overlay, and onPickAndSaved
            // is raised only once it emits.
            lotPickCardListService.Execute(tx);

            // トランザクション処理.
            Observable.Return(Unit.Default)
                .UsingConnectingOverlayWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Subscribe(_ =>
                {
                    // UI処理はここ以降で入れる.

                    onPickAndSaved();
                });
        }
    }
}
