/*
 * Base for the result steps that run after a battle: Create picks a subclass, the tutorial helper
 * first and then one per battle type, and the hooks below share a transaction. StoreBattleResult
 * records the battle time and sets _isWin, which every shown subclass passes to its modal.
 * ShowNextBattleResultModal creates the modal and assigns _modalWindow, which EndResult then
 * reads. So StoreBattleResult has to run before the modal is shown, and the modal before
 * EndResult; otherwise the win flag is still false and EndResult dereferences a null window.
 */
using MIDEFEN;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI.Result;
using Mana.GameComponent.Common.UI;
using Mana.Model.Battle;
using Mana.Service.Battle.Manager;
using System;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Battle.Helper.Result
{
    public abstract class BattleResultHelper
    {
        protected BattleUI _battleUI;
        protected BattleInfo _battleInfo;
        protected BattleServiceManager _serviceManager;
        /// <summary>
        /// Assigned by each subclass's ShowNextBattleResultModal; EndResult calls ShowConfirm on it
        /// without a null check.
        /// </summary>
        protected AbstractBattleResultModal _modalWindow;
        protected CompositeDisposable _subscriptions = new CompositeDisposable();
        protected bool _isWin;

        public BattleResultHelper(BattleInfo battleInfo, BattleServiceManager serviceManager, BattleUI battleUI)
        {
            _battleInfo = battleInfo;
            // Cached from the battle info; Create chooses the subclass from its own battleType
            // argument, not from this value.
            BattleType = battleInfo.Type;
            _serviceManager = serviceManager;
            _battleUI = battleUI;
        }

        public BattleType BattleType { get; protected set; }

        public static BattleResultHelper Create(BattleType battleType, BattleUI battleUI, BattleInfo battleInfo, DateTime nowTime)
        {
            // Checked before the switch, so a tutorial battle of any type gets the tutorial
            // helper.
            if (battleInfo.InitParam.IsTutorial)
            {
                return new TutorialBattleResultHelper(battleInfo, battleUI.ServiceManager, battleUI);
            }

            switch (battleType)
            {
                case BattleType.StoryBattle:
                    return new StoryBattleResultHelper(battleInfo, battleUI.ServiceManager, battleUI);

                case BattleType.RankBattle:
                    return new RankMatchBattleResultHelper(battleInfo, battleUI.ServiceManager, battleUI, nowTime);

                case BattleType.EventBattle:
                    return new EventMatchBattleResultHelper(battleInfo, battleUI.ServiceManager, battleUI, nowTime);

                case BattleType.FreeBattle:
                    return new FreeBattleResultHelper(battleInfo, battleUI.ServiceManager, battleUI);

                case BattleType.PrivateBattle:
                    return new PrivateBattleResultHelper(battleInfo, battleUI.ServiceManager, battleUI);

                case BattleType.ArenaBattle:
                    return new ArenaBattleResultHelper(battleInfo, battleUI.ServiceManager, battleUI);
                default:
                    break;
            }
            // Any battle type not listed above yields null, so callers must handle a missing
            // helper.
            return null;
        }

        public abstract IObservable<Unit> ShowNextBattleResultModal(GameObject prefab, Transform baseTransform);

        public virtual void UpdateUserModel(bool isWin)
        {
        }

        public virtual void StoreBattleResult(bool isWin, MIDEFEN.Repository.StorableClaimAchievementTransaction tx)
        {
            _isWin = isWin;
            var currentTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            _serviceManager.UserProfileService.UpdateBattleDateTime(currentTime, tx);
        }

        public virtual IObservable<Unit> ObservableStoreRankingScore()
        {
            // The default completes at once with a single Unit, so battle types without rankings
            // pass straight through this step.
            return Observable.ReturnUnit();
        }

        public virtual void PostUpdateUserModel(bool isWin, MIDEFEN.Repository.StorableClaimAchievementTransaction tx)
        {
        }

        /// <summary>
        /// リザルトの終了処理
        /// </summary>
        public virtual void EndResult()
        {
            // Mission achievements are processed first; the mission progress modal and the confirm
            // step are shown only after that observable emits.
            _battleUI.GetMissionAchievementController().StartProcess()
            .Subscribe(
                _ =>
            {
                _battleUI.GetMissionProgressModalController().ShowMissionProgressIfNeeded();
                _modalWindow.ShowConfirm();
            });
        }
    }
}
