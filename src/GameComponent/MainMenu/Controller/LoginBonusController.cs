/*
 * Fetches the player's login bonus campaigns, keeps those that can advance, increments their login
 * counts, then loads each campaign's reward records into view models and shows them one window at
 * a time. StartProcess runs _Execute behind a connecting overlay, sets the increment flag, clears
 * the present box cache and then waits on AllFinishedAsObservable. Each hidden window triggers
 * ShowLoginBonus again, which pops the next queued view model until the list is empty and
 * _loginBonusAllFinishedSubject fires. The static _LOGIN_BONUS_RECEIVED_DAY holds the JST day on
 * which the increment was skipped or found already done, so later runs that day return at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.MainMenu.UI;
using Mana.Model.MainMenu;
using Mana.Model.Reward;
using Mana.Service;
using UnityEngine;
using UniRx;
using Mana.Framework.Exception;
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel.Reactive.Core;
using TeldaRel.Transaction;

namespace Mana.GameComponent.MainMenu.Controller
{
    /// <summary>
    /// ログインボーナス受け取り、取得処理
    /// </summary>
    public class LoginBonusController : GameBehaviour
    {
        /// <summary>
        /// 再取得を実施する時間（秒）
        /// </summary>
        private const float RELOAD_THRESHOLD_TIME = 30 * 60;

        [SerializeField]
        private GameObject _loginBonusListCellViewPrefab;

        /// <summary>
        /// Instantiated under _screenModalCanvasTransform once per queued view model by
        /// ShowLoginBonus.
        /// </summary>
        [SerializeField]
        private GameObject _loginBonusWindowPrefab;

        [SerializeField]
        private Transform _screenModalCanvasTransform;

        private LoginBonusWindow _loginBonusWindow;

        /// <summary>
        /// Signals the end of the display sequence; only ShowLoginBonus calls OnNext, when it finds
        /// the queue empty.
        /// </summary>
        private readonly Subject<Unit> _loginBonusAllFinishedSubject = new Subject<Unit>();

        /// <summary>
        /// ログインボーナス受け取り済みか.
        /// 対象の日付で一度でもログインボーナスを受け取っているかどうか
        /// </summary>
        private bool _isLoginBonusAlreadyReceived;

        /// <summary>
        /// ログインボーナス受け取り回数を更新し終えたか
        /// </summary>
        private bool _isIncrementLoginBonusSuccess;

        /// <summary>
        /// ログインボーナス表示１回目か
        /// </summary>
        private bool _isOpenFirst;

        /// <summary>
        /// JST day of month captured just before the increment request, copied into the static
        /// field once today's bonus counts as handled.
        /// </summary>
        private int _loginBonusProcessDay;

        // IDからログインボーナスモデルを紐づけするための辞書
        private readonly Dictionary<int, LoginBonusItemListCell> _recordIdToTodaysLoginBonus = new Dictionary<int, LoginBonusItemListCell>();

        /// <summary>
        /// Filled by GetLoginBonusRecordProcessPart in the order record responses arrive, and
        /// drained from the front by _LoadItemAndRemove.
        /// </summary>
        private readonly List<LoginBonusViewModel> _loginBonusViewModelList = new List<LoginBonusViewModel>();

        /// <summary>
        /// Static, so it is shared by every instance; 0 means unset, otherwise it holds only a day
        /// of month, not a full date.
        /// </summary>
        private static int _LOGIN_BONUS_RECEIVED_DAY;

        public IObservable<Unit> StartProcess()
        {
            // Per-run flags are reset before the early exit so an earlier run's state cannot leak
            // into this one.
            _isLoginBonusAlreadyReceived = false;
            _isIncrementLoginBonusSuccess = false;
            _isOpenFirst = false;

            // 日の取得
            var time = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();

            // 既にログインボーナス処理は受け済み
            if (_LOGIN_BONUS_RECEIVED_DAY > 0 && time.Day == _LOGIN_BONUS_RECEIVED_DAY)
            {
                // Today is already handled, so no request is made and no window is shown.
                return Observable.ReturnUnit();
            }

            // Errors from _Execute are rethrown or shown in a retry dialog; the steps after it run
            // only once the whole chain has emitted.
            return Observable
                .Return(Unit.Default)
                .UsingConnectingOverlayWith(_ => _Execute())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Do(_ =>
                    {
                        // Also reached when the increment failed with the invalid-count error,
                        // since that case is caught and turned into a normal emission.
                        _isIncrementLoginBonusSuccess = true;
                    })
                .Do(_ =>
                    {
                        // プレゼントボックスの取得結果キャッシュを破棄する
                        PresentBoxController.ResetFetchedResultCache();
                    })
                .SelectMany(_ => AllFinishedAsObservable())
                ;
        }

        private IObservable<Unit> _Execute()
        {
            // IDs, then statuses that can advance, then the count increment for those IDs, then
            // their reward records; the increment result is discarded and the statuses are passed
            // on.
            return Observable
                .Return(Unit.Default)
                .SelectMany(_ => _GetLoginBonusProcess())
                .SelectMany(loginBonusIds => _GetLoginBonusStatusProcess(loginBonusIds))
                .SelectMany(loginBonusStatusList =>
                    {
                        // The increment must finish before records are fetched, because a caught
                        // invalid-count error sets _isLoginBonusAlreadyReceived, which makes the
                        // record step skip.
                        return _IncrementLoginBonusProcess(
                            loginBonusStatusList.Select(x => x.ID).ToArray())
                            .Select(_ => loginBonusStatusList);
                    })
                .SelectMany(loginBonusStatusList => _GetLoginBonusRecordProcess(loginBonusStatusList))
                .AsUnitObservable();
        }

        private IObservable<Unit> AllFinishedAsObservable()
        {
            // With nothing to show, it emits at once; otherwise the caller waits until every
            // queued window has been closed.
            if (_isLoginBonusAlreadyReceived || !_isIncrementLoginBonusSuccess || _loginBonusViewModelList.Count == 0)
            {
                return Observable.Return(Unit.Default);
            }
            else
            {
                // Keeps a repeated call within the same run from opening the sequence a second
                // time.
                if (!_isOpenFirst)
                {
                    _isOpenFirst = true;
                    // シーン遷移を無視してログインボーナス表示
                    ShowLoginBonus();
                }
            }
            return _loginBonusAllFinishedSubject.AsObservable();
        }

        // ログインボーナスの結果を表示する
        public void ShowLoginBonus()
        {
            // Reached after the last window hides, or straight away if nothing was queued.
            if (_loginBonusViewModelList.Count == 0)
            {
                _loginBonusAllFinishedSubject.OnNext(Unit.Default);
                return;
            }
            _loginBonusWindow = CommonUITools.SpawnPrefab<LoginBonusWindow>(_loginBonusWindowPrefab, _screenModalCanvasTransform, false);
            _loginBonusWindow.onHide += _OnHideLoginBonusWindow;
            // Hiding this window calls back into ShowLoginBonus, which either shows the next item
            // or ends the sequence.
            _loginBonusWindow.Show(_LoadItemAndRemove());
        }

        /// <summary>
        /// ようこそ！画面が閉じられ時に呼ばれる
        /// </summary>
        private void _OnHideLoginBonusWindow()
        {
            // The window is destroyed before the next one is spawned, so at most one is open at a
            // time.
            Destroy(_loginBonusWindow.CachedGameObject);
            _loginBonusWindow = null;
            // 残りのLoginBonusを表示（ようこそ！画面と報酬受け取り画面の順番で交互に表示する為）
            ShowLoginBonus();
        }

        /// <summary>
        /// 表示用ログインボーナスを取得、リストから削除
        /// </summary>
        /// <returns></returns>
        private LoginBonusViewModel _LoadItemAndRemove()
        {
            // Callers check that the list is not empty first, so RemoveAt(0) does not throw.
            var index = _loginBonusViewModelList.FirstOrDefault();
            _loginBonusViewModelList.RemoveAt(0);
            return index;
        }

        #region ログインボーナス

        private IObservable<int[]> _GetLoginBonusProcess()
        {
            // Requests entries with arguments 1 and MaxItemCount and keeps only their IDs.
            return new SakashoGetLoginBonusProcess()
                .StartProcess(1, SakashoGetLoginBonusProcess.MaxItemCount)
                .Select(response => response.EntryList.Select(x => x.ID).ToArray());
        }

        private IObservable<LoginBonusStatus[]> _GetLoginBonusStatusProcess(int[] loginBonusIds)
        {
            // No campaigns means no status request; an empty array flows on down the chain.
            if (loginBonusIds.Length == 0)
            {
                return Observable.Return(new LoginBonusStatus[0]);
            }

            // Only statuses flagged CanReceiveNext are kept, so the increment and record steps
            // ignore the rest.
            return new SakashoGetLoginBonusStatusProcess()
                .StartProcess(loginBonusIds)
                .Select(response => response.EntryList.Where(status => status.CanReceiveNext).ToArray());
        }

        private IObservable<IncrementLoginCountResult[]> _IncrementLoginBonusProcess(int[] loginBonusIds)
        {
            // Captured before the empty check so both exit paths can store it.
            _loginBonusProcessDay = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime().Day;
            // 保持しているIDが無い場合はそのまま日付をセットして終らせる
            if (loginBonusIds.Length == 0)
            {
                // Nothing to increment, so today is marked as handled and later runs on this day
                // exit early.
                _LOGIN_BONUS_RECEIVED_DAY = _loginBonusProcessDay;
                return Observable.Return(new IncrementLoginCountResult[0]);
            }

            // Only IncrementLoginCountCountInvalidError is caught; any other error reaches
            // StartProcess's handlers.
            return new SakashoIncrementLoginCountProcess()
                .StartProcess(loginBonusIds)
                .CatchIf((SakashoException e) => e.ErrorId == SakashoErrorId.IncrementLoginCountCountInvalidError,
                         (SakashoException e) =>
                    {
                        // 現在日時が「反映されていないということ」 = 「本日のログインボーナス受け済み」のため、ログインボーナス演出処理を無視する
                        _LOGIN_BONUS_RECEIVED_DAY = _loginBonusProcessDay;
                        _isLoginBonusAlreadyReceived = true;
                        // A null container stands for the caught case and is mapped to an empty
                        // result below.
                        return Observable.Return<MIDEFEN.Domain.TransactionObject.SakashoIncrementLoginCount.IncrementLoginCountResultEntryContainer>(null);
                    })
                .Select(response =>
                    {
                        if (response == null)
                        {
                            return new IncrementLoginCountResult[0];
                        }
                        return response.EntryList.ToArray();
                    });
        }

        private IObservable<Unit> _GetLoginBonusRecordProcess(LoginBonusStatus[] loginBonusStatuses)
        {
            // Skips the record requests when today's bonus was already taken or no campaign can
            // advance.
            if (_isLoginBonusAlreadyReceived || loginBonusStatuses.Length == 0)
            {
                return Observable.Return(Unit.Default);
            }

            // One record request per status, all started together and joined by Zip.
            var zip = new List<IObservable<Unit>>();
            foreach (var loginBonusStatus in loginBonusStatuses)
            {
                var status = loginBonusStatus;
                var progress = GetLoginBonusRecordProcessPart(status);
                zip.Add(progress);
            }
            // Zip emits once after every request has emitted, by which point each one has queued
            // its view model.
            return Observable.Zip(zip.ToArray()).Select(_ => Unit.Default);
        }

        /// <summary>
        /// Turns one campaign's reward record into a view model, flagging each item as received,
        /// due today or next in line.
        /// </summary>
        private IObservable<Unit> GetLoginBonusRecordProcessPart(LoginBonusStatus loginBonusStatus)
        {
            // KPI対応で初回ログイン日も含めて+1を登録
            var loginCount = loginBonusStatus.Count + 1;
            // Example: a status Count of 2 gives loginCount 3.
            return new SakashoGetLoginBonusRecordProcess()
                .StartProcess(loginBonusStatus.ID, true, 1, SakashoGetLoginBonusRecordProcess.MaxItemCount)
                .Do(record => {
                        var entry = record;
                        var viewModel = new LoginBonusViewModel(entry.Name, loginBonusStatus.NameForApis, loginCount);
                        var isFirst = false;
                        // Loops up to MaxCount over EntryList, not over the list's own length.
                        for (var i = 0; i < entry.MaxCount; i++)
                        {
                            var bonus = entry.EntryList[i];
                            for (var j = 0; j < bonus.ItemList.Count; j++)
                            {
                                var item = bonus.ItemList[j];
                                var totalDay = bonus.RequiredCount;
                                var isToday = false;
                                // Only the first item of the first reward whose RequiredCount is
                                // above loginCount is marked as the next one.
                                if (!isFirst && totalDay > loginCount)
                                {
                                    isToday = true;
                                    isFirst = true;
                                }
                                // Example with loginCount 3 and rewards at days 1, 3 and 5: days 1
                                // and 3 are received, day 3 is today, and the first item of day 5
                                // is marked next.
                                var viewModelInner = new LoginBonusItemListCell(
                                    RewardModel.GetRewardType(item.Name),
                                    item.Value,
                                    item.Count,
                                    bonus.RequiredCount <= loginCount,
                                    bonus.RequiredCount == loginCount,
                                    isToday,
                                    bonus.RequiredCount);
                                viewModel.AddItem(viewModelInner);
                            }
                        }
                        // Added only after all of its items, so a window never shows a partly
                        // built model.
                        _loginBonusViewModelList.Add(viewModel);
                })
                .Select(_ => Unit.Default);
        }

        #endregion

    }
}
