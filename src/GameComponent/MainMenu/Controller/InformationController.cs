/*
 * Shows the news pickup modal on the main menu, both on demand from the info button and
 * automatically at most once per day. ReloadNews requests _INFORMATION_NUM entries, keeps those
 * with positive severity, resets the shared TopNewsListModel and saves read logs for entries
 * already marked read. ShowInformation then opens the modal with that model. The modal's buttons
 * are wired through an initializer, and a detail click records a read log before opening the
 * detail page. CheckInformation compares a check time stored in preferences with the start of
 * today, and completes through a subject when the modal closes or loading fails.
 */
using System.Linq;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.MainMenu.UI;
using Mana.Library;
using Mana.Model.Information;
using Mana.Model.PlayerData;
using Mana.Service;
using Mana.Service.Information;
using PreferenceAccessor;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.MainMenu.Controller
{
    public class InformationController : GameBehaviour
    {
        [SerializeField]
        private InfoButton _infoButton;

        [SerializeField]
        private ModalWindowManager _modalWindowManager;

        private static readonly int _INFORMATION_NUM = 10;
        private TopNewsListModel _topNewsListModel;
        
        // SakashoWebView
        private SakashoWebView _webView = new SakashoWebView();

        // 通知購読者リスト
        private UniRx.Subject<Unit> _onFinishedSubject = new UniRx.Subject<Unit>();

        // 登録を解除する必要があるiDisposableを管理するのに使用
        private CompositeDisposable _subscriptions = new CompositeDisposable();

        private IPreferenceAccessor _prefsAccessor = PreferenceAccessor.PreferenceAccessor.Instance;

        /// <summary>
        /// Key under which the last check time is stored as Unix seconds in a decimal string.
        /// </summary>
        private static string _InfomationCheckedDateAccessorKey = "Mana_TitleInformationCheckedDateKey";

        public void Initialize()
        {
            _infoButton.Initialize();
            _topNewsListModel = new TopNewsListModel();

            // The click subscription is kept in _subscriptions together with the modal button
            // subscriptions below.
            _infoButton.OnClickAsObservable()
                        .UsingConnectingOverlayWith(_ => ShowInformation())
                        .RethrowIfSakashoException()
                        .ShowDialogIfGameException()
                        .Subscribe()
                        .AddTo(_subscriptions);

            // Runs for the pickup modal through the manager, wiring its two buttons and its close
            // event.
            _modalWindowManager.SetInitializer<PickupInformationModalWindow>(modalWindow =>
            {
                modalWindow.OnClickShowMoreAsObservable()
                            .UsingConnectingOverlayWith(_ => _webView.SimpleOpenWebView(SakashoGetSupportSiteUrlProcess.Target.Information))
                            .RethrowIfSakashoException()
                            .ShowDialogIfGameException()
                            .Subscribe()
                            .AddTo(_subscriptions);
                // The read log is saved first and the model passed on, then the detail page is
                // opened using the entry's unique key.
                modalWindow.OnClickDetailAsObservable()
                            .UsingConnectingOverlayWith(model => SetNewsReadLog(model)
                            .SelectMany(_webView.SimpleOpenWebView(SakashoGetSupportSiteUrlProcess.Target.InformationDetail, model.MetaInformation.UniqueKey)))
                            .RethrowIfSakashoException()
                            .ShowDialogIfGameException()
                            .Subscribe()
                            .AddTo(_subscriptions);
                // Closing the modal records the check time and completes the subject returned by
                // CheckInformation.
                modalWindow.onClosed += _OnClosedInCheckInformation;
            });
        }

        /// <summary>
        /// 新しいお知らせのチェック
        /// </summary>
        public IObservable<Unit> CheckInformation()
        {
            // Already checked today: returns at once, without showing the modal or touching the
            // subject.
            if (!_IsDisplayAndUpdateAccessDate())
            {
                return Observable.ReturnUnit();
            }

            // This flow is subscribed here rather than returned, so the caller only waits on
            // _onFinishedSubject. The check time is saved once the modal is shown and saved again
            // when it closes.
            UIExtension.UsingConnectingOverlayWith(Observable.ReturnUnit(), _ => ShowInformation())
                        .Do(_ => _SaveDate(DateTimeUtil.UtcCurrentUnixTime()))
                        .RethrowIfSakashoException()
                        .ShowDialogIfGameException()
                        .DoOnError(_ => { _onFinishedSubject.OnNext(Unit.Default); _onFinishedSubject.OnCompleted(); })
                        .Subscribe()
                        .AddTo(_subscriptions);

            // Completes once the modal closes, or once the news fails past its error dialog. After
            // OnCompleted, a second CheckInformation in the same session gets an already completed subject.
            return _onFinishedSubject.AsObservable();
        }

        public IObservable<Unit> ShowInformation()
        {
            // The modal opens only after the reload, including the read-log commit, has emitted.
            return ReloadNews()
                   .Do(_ => _modalWindowManager.Get<PickupInformationModalWindow>().Show(_topNewsListModel));
        }

        // 通知情報の再取得
        public IObservable<Unit> ReloadNews()
        {
            // Only entries with Severity above zero are kept. The model is reset with them before
            // the read logs are saved.
            return UIExtension.UsingConnectingOverlayWith(Observable.ReturnUnit(), _ => new AnnounceInformationService().GetAllEntryObservable(1, _INFORMATION_NUM)) // 追加する本数を11本以上にすると、スクロール内容をスナップさせられなくなるため 10本
                                                    .Select(informatinList => informatinList.Where(information => information.Severity > 0).ToList())
                                                    .Do(informationList => _topNewsListModel.Reset(informationList))
                                                    .UsingConnectingOverlayWith(_ =>
                                                    {
                                                        // One transaction collects a read log for each kept
                                                        // entry already flagged as read, and the commit
                                                        // result is reduced to Unit.
                                                        var tx = new StorableDaoTransaction();
                                                        var newsReadLogModelList = _topNewsListModel.News
                                                                                                    .Where(n => n.IsRead)
                                                                                                    .Select(n => new UserNewsReadLogModel(0u, n.MetaInformation.ID, n.MetaInformation.OpenedAt.Value))
                                                                                                    .ToList();
                                                        var saveService = new UserNewsReadLogListSaveService(newsReadLogModelList);

                                                        saveService.Execute(tx);
                                                        return Observable.AsUnitObservable(tx.Commit());
                                                    });
        }

        /// <summary>
        /// news clicked
        /// </summary>
        public IObservable<NewsTopModel> SetNewsReadLog(NewsTopModel model)
        {
            // An entry that is already read needs no log, so it is passed on directly without a
            // commit.
            if (model.IsRead)
            {
                return Observable.Return(model);
            }

            var tx = new StorableDaoTransaction();
            var saveService = new SaveUserNewsReadLogService(model);

            saveService.Execute(tx);
            // The model is emitted again after the commit so the caller can open its detail page.
            return Observable.AsUnitObservable(tx.Commit())
                                        .RethrowIfSakashoException()
                                        .ShowDialogIfGameException()
                                        .Select(_ => model);
        }

        private void _OnClosedInCheckInformation()
        {
            // Saving the time first prevents the automatic check from opening the modal again
            // today. Completing the subject then ends the wait started by CheckInformation.
            _SaveDate(DateTimeUtil.UtcCurrentUnixTime());
            
            _onFinishedSubject.OnNext(Unit.Default);
            _onFinishedSubject.OnCompleted();
        }

        private bool _IsDisplayAndUpdateAccessDate()
        {
            var accessDateString = _prefsAccessor.GetString(_InfomationCheckedDateAccessorKey, string.Empty);
            long accessDate = 0L;
            // Returns true when no time is stored or the stored time is not later than the start
            // of today. A time saved at noon today gives false, and one saved yesterday gives
            // true. An unparsable string leaves accessDate at 0, which is not later than the start
            // of today, so it also gives true.
            long.TryParse(accessDateString, out accessDate);
            var beginningOfTheDay = Mana.Library.DateTimeUtil.BegininngOfDayAsUnixTime();

            if (accessDateString == string.Empty)
            {
                return true;
            }
            
            // どんなに早くても当日になる
            if (beginningOfTheDay < accessDate)
            {
                return false;
            }
            return true;
        }

        private void _SaveDate(long newTime)
        {
            // Stored as a decimal string, which _IsDisplayAndUpdateAccessDate parses back with
            // long.TryParse.
            _prefsAccessor.SetString(_InfomationCheckedDateAccessorKey, newTime.ToString());
            _prefsAccessor.Save();
        }
    }
}
