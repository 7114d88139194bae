/*
 * Sends the result of a finished rank, event or arena battle. It picks a result helper for the
 * battle type, applies the local user-model, mission and battle-result updates, and gathers the
 * server-side changes into one shared transaction. The returned observable then stores the ranking
 * score, runs the post-update, commits the transaction and syncs platform achievements. Each
 * network step runs under a connecting overlay and is followed by the same exception-to-dialog
 * handlers.
 */
using System;
using UniRx;
using Mana;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Framework.UI;
using Mana.Framework.Exception;
using Mana.GameComponent.MainMenu;
using Mana.Model.Battle;
using Mana.Service;
using Mana.Service.Battle.Manager;
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using Mana.GameComponent.Battle.Helper.Result;
using Mana.GameComponent.Platform;
using Mana.Framework.GameComponent;

/// <summary>
/// バトル結果の送信に失敗したら再送を促してもう一度実行する
/// </summary>
public class BattleResultSender {

    private BattleServiceManager _serviceManager;

    public BattleResultSender()
    {
        // The service manager is initialized here once and handed to every result helper this
        // instance creates.
        _serviceManager = new BattleServiceManager();
        _serviceManager.Initialize();
    }

    public IObservable<Unit> StartResultSeq(BattleInfo battleInfo, bool isWon, DateTime nowTime)
    {
        // Mission checks, stored results, statistics and the post-update all add to this one
        // transaction, and it is committed only in the returned pipeline.
        var tx = new StorableClaimAchievementTransaction();
        var resultHelper = _GetResultHelper(battleInfo, nowTime);
        
        resultHelper.UpdateUserModel(isWon);
        new BattleMissionCheckService().Check(battleInfo, isWon, tx);

        resultHelper.StoreBattleResult(isWon, tx);
        // Statistics are registered only for rank battles; event and arena battles skip this step.
        if(battleInfo.Type == BattleType.RankBattle)
        {
            var battleStatisticsRegisterService = new BattleStatisticsRegisterService(battleInfo, isWon);
            battleStatisticsRegisterService.Execute(tx);
        }
        // Nothing below runs until the caller subscribes. The ranking score is stored before the
        // transaction commits, and achievements sync only after the commit step emits.
        return Observable.ReturnUnit()
            .UsingConnectingOverlayWith(_ => resultHelper.ObservableStoreRankingScore())
            .RethrowIfSakashoException()
            .ShowDialogIfGameException(ExceptionDialogType.Retry)
            .ShowDialogIfGameFatalException(ExceptionDialogType.Cancel)
            .Do(_ => resultHelper.PostUpdateUserModel(isWon, tx))
            .UsingConnectingOverlayWith(_ => tx.Commit())
            .RethrowIfSakashoException()
            .ShowDialogIfGameException(ExceptionDialogType.Retry)
            .ShowDialogIfGameFatalException(ExceptionDialogType.Cancel)
            .Do(_ => GameSingleton<PlatformAchievementManager>.Instance.SyncAchievements())
            .AsUnitObservable();
    }

    /// <summary>
    /// Rank and event helpers also receive the time; arena helpers do not. Any other type fails the
    /// assertion and yields null.
    /// </summary>
    private BattleResultHelper _GetResultHelper(BattleInfo battleInfo, DateTime nowTime)
    {
        switch(battleInfo.Type)
        {
            case BattleType.RankBattle:
                return new RankMatchBattleResultHelper(battleInfo, _serviceManager, null, nowTime);
            case BattleType.EventBattle:
                return new EventMatchBattleResultHelper(battleInfo, _serviceManager, null, nowTime);
            case BattleType.ArenaBattle:
                return new ArenaBattleResultHelper(battleInfo, _serviceManager, null);
            default:
                MANA_ASSERT.Fail(Mana.Model.Config.ErrorCode.INVALID_PARAMETERS, "no pass");
                return null;
        }
    }
}
