/*
 * Handles the end of a scenario. Initialize copies repositories from the root controller's service
 * manager and hooks the result modal's back event, so it has to run before StartResultProcess. In
 * a tutorial, the result only switches the tutorial step. For a story stage, the clear is stored
 * in a transaction. On a first clear, current holdings are snapshotted, rewards plus induction and
 * review triggers go into the same transaction, and after commit each reward is logged with its
 * new total before the modal shows. Pressing back on the modal picks the next story screen.
 */
namespace Mana.GameComponent.Scenario.Controller
{
    using TeldaRel.Transaction;
    using Framework.Exception;
    using Framework.GameComponent;
    using Model.Reward;
    using Model.Story;
    using Mana.GameComponent.Common;
    using Mana.GameComponent.Common.UI;
    using Mana.Model.AnalysisLog;
    using Mana.Model.PlayerData;
    using Mana.Model.SceneParameter;
    using Mana.Repository.PlayerData;
    using Scenario.UI.Result;
    using System;
    using System.Collections.Generic;
    using Tutorial;
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// シナリオの結果の管理
    /// </summary>
    public class ScenarioResultController : GameBehaviour
    {
        [SerializeField]
        private StoryScenarioResultModal _resultModal;

        /// <summary>ルートのコントローラ</summary>
        private ScenarioSceneController _rootController;

        /// <summary>ユーザーカード所有リポジトリ</summary>
        private UserCardPossessionRepository _userCardPossessionRepository;

        /// <summary>ユーザープロフィールリポジトリ</summary>
        private UserProfileRepository _userProfileRepository;

        /// <summary>ユーザー仮想通貨リポジトリ</summary>
        public UserVirtualCurrencyRepository _userVirtualCurrencyRepository;

        /// <summary>ユーザーアイテムリポジトリ</summary>
        public UserItemRepository _userItemRepository;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="rootController">ルートのコントローラ</param>
        public void Initialize(ScenarioSceneController rootController)
        {
            // The repositories are read from the root's service manager here, so the root must
            // have created ServiceManager before calling this.
            _rootController = rootController;
            _userCardPossessionRepository = _rootController.ServiceManager.UserCardPossessionRepository;
            _userProfileRepository = _rootController.ServiceManager.UserProfileRepository;
            _userVirtualCurrencyRepository = _rootController.ServiceManager.UserVirtualCurrencyRepository;
            _userItemRepository = _rootController.ServiceManager.UserItemRepository;

            // The handler is attached here, so the modal's back button leads to _BackToStory only
            // after Initialize has run.
            _resultModal.onBackClicked += _BackToStory;
        }

        /// <summary>
        /// 結果の処理の開始
        /// </summary>
        public void StartResultProcess()
        {
            // チュートリアル時
            if (_rootController.ScenarioSceneParam.IsTutorial)
            {
                // The tutorial path stores no clear, grants no reward and shows no modal; it only
                // hands the step to TutorialManager.
                var tutorialStep = _rootController.ScenarioSceneParam.TutorialStep;
                GameSingleton<TutorialManager>.Instance.SwitchTutorialStep(tutorialStep);
            }
            else
            {
                var storyStage = _rootController.ScenarioSceneParam.StoryStage;
                // storyStageがnullの時は終わり
                if (storyStage == null)
                {
                    // Outside a tutorial with no stage, nothing is stored and no modal is shown.
                    return;
                }

                _EndStoryScenario();
            }
        }

        /// <summary>
        /// ストーリー終了時の処理
        /// </summary>
        private void _EndStoryScenario()
        {
            // ステージのクリアを保存
            var transaction = new MIDEFEN.Repository.StorableClaimAchievementTransaction();
            // The current JST time from TimeManager is passed to StoreScenarioStageClear as the
            // clear time.
            var clearDateTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            // 現在のステージ
            var stage = _rootController.ScenarioSceneParam.StoryStage;
            // ステージクリア結果を考慮してストーリー上のステージクリア情報を更新する
            var storyResult = _rootController.ServiceManager.ScenarioResultService.StoreScenarioStageClear(transaction, stage.StageModel.ID, clearDateTime);

            // Stays null when the stage was cleared before, so the modal receives a null reward
            // list in that case.
            List<RewardModel> givenRewardList = null;
            if (storyResult.IsStageFirstCleared)
            {
                // ステージの報酬を今回の状態に付与
                givenRewardList = stage.CreateFirstRewardList();
                // Holdings are read before GiveRewardList changes them, so the log after commit
                // can add each reward to these starting values and report the resulting totals.
                var beforeDustNum = _userProfileRepository.CreateSingleOrDefault().DustNum;
                var beforeCoinNum = _userProfileRepository.CreateSingleOrDefault().CoinNum;
                var beforeArenaChipNum = _userProfileRepository.CreateSingleOrDefault().ArenaChipNum;
                // The balance read with ID 100u becomes the starting value for Gem rewards in the
                // log.
                var beforeGemNum = _userVirtualCurrencyRepository.Get(100u).Balance;
                // Only card and ticket rewards get per-ID entries; a repeated ID simply writes the
                // same pre-reward count again.
                var beforeCardIdToNumMap = new Dictionary<uint, int>();
                var beforeTicketIdToNumMap = new Dictionary<uint, int>();
                for (int i = 0; i < givenRewardList.Count; i++)
                {
                    // カードだった時
                    if (givenRewardList[i].Type == RewardType.Card)
                    {
                        uint cardId = givenRewardList[i].RewardId;
                        var cardPossession = _userCardPossessionRepository.CreateByCardId(cardId);
                        //　持ってなかったときにはリストにcardidと0個を追加しておく
                        if (cardPossession == null)
                        {
                            // A card not owned yet starts at 0, so the log can add to this key.
                            // For example, a new card given once logs a total of 1.
                            beforeCardIdToNumMap[cardId] = 0;
                        }
                        else
                        {
                            beforeCardIdToNumMap[cardId] = cardPossession.Num;
                        }
                    }
                    else if (givenRewardList[i].Type == RewardType.Ticket)
                    {
                        uint ticketId = givenRewardList[i].RewardId;
                        var ticketPossession = _userItemRepository.CreateByItemId(ticketId);
                        if (ticketPossession == null)
                        {
                            beforeTicketIdToNumMap[ticketId] = 0;
                        }
                        else
                        {
                            beforeTicketIdToNumMap[ticketId] = ticketPossession.Num;
                        }
                    }
                }

                // Rewards, the induction trigger and the review trigger all go into one
                // transaction and are committed together by the Commit below.
                _rootController.ServiceManager.RewardService.GiveRewardList(givenRewardList, transaction);

                // インダクションチェック
                _rootController.ServiceManager.InductionService.CheckAndSaveStoryInductionTrigger(stage, transaction);

                // レビューチェック
                if (storyResult.IsWorldFristCleared)
                {
                    // The review trigger is checked only when this clear is the first clear of the
                    // whole world.
                    _rootController.ServiceManager.ReviewService.CheckAndSaveStoryReviewTrigger(stage.WorldModel, transaction);
                }

                // Commit errors pass through RethrowIfSakashoException and
                // ShowDialogIfGameException with a retry dialog. The log and the modal run only in
                // the Subscribe callback, after a successful commit. AddTo ties the subscription
                // to this component's lifetime.
                transaction.Commit()
                    .RethrowIfSakashoException()
                    .ShowDialogIfGameException(ExceptionDialogType.Retry)
                    .Subscribe(_ =>
                    {
                        // getItemのログ記録
                        _EnqueueGetItemLog(givenRewardList, beforeCardIdToNumMap, beforeDustNum, beforeGemNum, beforeCoinNum, beforeArenaChipNum, beforeTicketIdToNumMap, stage);
                        // リザルトモーダル表示
                        _resultModal.Show(stage, storyResult, givenRewardList);
                    })
                    .AddTo(this);
            }
            else
            {
                // リザルトモーダル表示
                _resultModal.Show(stage, storyResult, givenRewardList);
            }
        }

        /// <summary>
        /// 戻るを押した際の処理
        /// </summary>
        /// <param name="storyStage">ステージ情報</param>
        /// <param name="storyResult">ストーリーの結果</param>
        private void _BackToStory(StoryStage storyStage, StoryResult storyResult)
        {
            // The world-first-clear check comes first, so a last stage that also first-clears its
            // world goes to WorldCleared with the released episode and world IDs, not to
            // WorldSelect.
            StorySceneParam nextParam = null;

            // 1周目の時は遷移先はワールドクリア画面
            if (storyResult.IsWorldFristCleared)
            {
                nextParam = new StorySceneParam(StorySceneParam.SceneType.WorldCleared, storyStage, storyResult.GetReleaseEpisodeId(), storyResult.GetReleaseWorldIdList());
            }
            // 最終ステージの時は遷移先はワールドセレクト
            else if (storyStage.IsLast)
            {
                nextParam = new StorySceneParam(StorySceneParam.SceneType.WorldSelect, storyStage);
            }
            // それ以外はステージセレクトに遷移
            else
            {
                nextParam = new StorySceneParam(StorySceneParam.SceneType.StageSelect, storyStage);
            }

            // The end log takes the stage from the scene parameter, not the storyStage argument.
            AnalysisLogManager.Enqueue(AnalysisLog_SCENARIO_END.Create(_rootController.ScenarioSceneParam.StoryStage));
            SceneSwitcher.SwitchScene(Scenes.Story, nextParam);
        }

        /// <summary>
        /// itemGetのログ送信
        /// </summary>
        /// <param name="givenRewardList">与えた報酬リスト</param>
        /// <param name="cardIdToNumMap">リザルト処理前に所持数していたカードの情報</param>
        /// <param name="dustNum">リザルト処理前のダスト数</param>
        /// <param name="gemNum">リザルト処理前のジェム数</param>
        /// <param name="coinNum">リザルト処理前のコイン数</param>
        /// <param name="arenaChipNum">リザルト処理前のアリーナチップ数</param>
        /// <param name="ticketIdToNumMap">チケット所持数</param>
        /// <param name="storyStage">ストーリーステージ</param>
        private void _EnqueueGetItemLog(List<RewardModel> givenRewardList, Dictionary<uint, int> cardIdToNumMap, int dustNum, int gemNum, int coinNum, int arenaChipNum, Dictionary<uint, int> ticketIdToNumMap, StoryStage storyStage)
        {
            // Rewards are walked in list order, and each amount is added to a running total per
            // type. With 50 coins before and two Coin rewards of 100, the logs report 150 and then
            // 250.
            for (int i = 0; i < givenRewardList.Count; i++)
            {
                var reward = givenRewardList[i];
                var rewardNum = 0;
                switch (reward.Type)
                {
                    case RewardType.Card:
                        // The key exists because the snapshot loop added an entry for every card
                        // reward in this same list.
                        cardIdToNumMap[reward.RewardId] += reward.RewardNum;
                        rewardNum = cardIdToNumMap[reward.RewardId];
                        break;
                    case RewardType.Dust:
                        dustNum += reward.RewardNum;
                        rewardNum = dustNum;
                        break;
                    case RewardType.Gem:
                        gemNum += reward.RewardNum;
                        rewardNum = gemNum;
                        break;
                    case RewardType.Coin:
                        coinNum += reward.RewardNum;
                        rewardNum = coinNum;
                        break;
                    case RewardType.ArenaChip:
                        arenaChipNum += reward.RewardNum;
                        rewardNum = arenaChipNum;
                        break;
                    case RewardType.Ticket:
                        // As with cards, every ticket reward ID was given an entry by the snapshot
                        // loop.
                        ticketIdToNumMap[reward.RewardId] += reward.RewardNum;
                        rewardNum = ticketIdToNumMap[reward.RewardId];
                        break;
                    // Any other reward type is logged with a rewardNum of 0.
                    default:
                        break;
                }

                // One GET_ITEM log is queued per reward, carrying the stage ID and the total after
                // that reward.
                var getItemLog = AnalysisLog_GET_ITEM.Create(reward, storyStage.StageModel.ID, rewardNum);
                AnalysisLogManager.Enqueue(getItemLog);
            }
        }
    }
}
