/*
 * Runs the in-app currency purchase flow as a chain of modal windows. The chain goes from product
 * list, to an age check when no birthday is stored, to purchase confirmation, and ends in a finish
 * or cancel window, with error windows for payment limits and duplicate transactions. Windows are
 * spawned from prefabs on first use and cached in a dictionary keyed by window type, so later
 * calls reuse and re-parent the same instance. Purchases and recovery of aborted transactions run
 * as UniRx chains under a connecting overlay and write the returned balances into the virtual
 * currency repository before the finish window opens. Initialize must run before any other method,
 * since it creates the services and the window dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Mana.Service.Purchase;
using Mana.Model.MasterData;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Purchase;
using Mana.Service.Sakasho.Payment;
using TeldaRel.Transaction;
using Mana.Framework.Exception;
using static MIDEFEN.Domain.TransactionObject.SakashoPurchase;
using Mana.Service.Sakasho.Purchase;
using MIDEFEN.Domain.TransactionObject.SakashoRecover;
using Mana.Repository.PlayerData;
using MIDEFEN.Domain.TransactionObject.SakashoGetPurchasingStatus;
using MIDEFEN.DomainEvents;
using Mana.Framework.UI;
using Mana.Model.Purchase;

namespace Mana.GameComponent.Common.Controller {
    public class PowerGemPurchaseController : GameBehaviour {

        /// <summary>
        /// Prefabs assigned in the Inspector; each is spawned only when no window of the matching
        /// type is cached yet.
        /// </summary>
        [SerializeField] GameObject _productListModalWindowPrefab;
        [SerializeField] GameObject _productConfirmModalWindowPrefab;
        [SerializeField] GameObject _productFinishWindowPrefab;
        [SerializeField] GameObject _productCancelModalWindowPrefab;
        [SerializeField] GameObject _ageConfirmModalWindowPrefab;
        [SerializeField] GameObject _paymentLimitModalWindowPrefab;
        [SerializeField] GameObject _existingTransactionWindowPrefab;
        [SerializeField] GameObject _recoverConfirmModalWindowPrefab;
        /// <summary>
        /// Parent for spawned and re-parented windows; set by both public show methods, so any
        /// window opened later uses the most recently given parent.
        /// </summary>
        Transform _baseTransform;
        /// <summary>
        /// Run by the finish window; set in ShowProductListWindow and replaced by
        /// _FinishItemSetPurchase when a callback is passed (the recovery path), and it stays
        /// replaced until ShowProductListWindow runs again.
        /// </summary>
        Action _finishCallback;
        /// <summary>
        /// Keyed by typeof(T).ToString(), so there is at most one cached window per concrete window
        /// type.
        /// </summary>
        Dictionary<string, ModalWindow> _modalWindowDictionary;
        PurchaseService _purchaseService;
        AgeZoneService _ageZoneService;
        SakashoPurchaseProcess _sakashoPurchaseProcess;
        SakashoRecoverProcess _sakashoRecoverProcess;
        SakashoGetPurchasingProcess _sakashoGetPurchasingProcess;
        /// <summary>
        /// Guards the one-time wiring of the list window and loading of the item sets; nothing
        /// resets it, so later calls only re-show the cached list.
        /// </summary>
        bool _isInitialized;

        /// <summary>
        /// Calling this again replaces the dictionary, so windows spawned earlier are no longer
        /// found or hidden by this controller.
        /// </summary>
        public void Initialize() {
            _purchaseService = new PurchaseService();
            _ageZoneService = new AgeZoneService();
            _sakashoPurchaseProcess = new SakashoPurchaseProcess();
            _sakashoRecoverProcess = new SakashoRecoverProcess();
            _sakashoGetPurchasingProcess = new SakashoGetPurchasingProcess();
            _modalWindowDictionary = new Dictionary<string, ModalWindow>();
        }

        /// <summary>
        /// Windows are only hidden, not destroyed, which keeps them cached for the next flow.
        /// </summary>
        public void HideAllPurchaseModalWindow() {
            foreach (ModalWindow window in _modalWindowDictionary.Values) {
                if (window.IsOpen) {
                    window.Hide();
                }
            }
        }

        public void ShowProductListWindow(Transform baseTransform, Action finishCallback) {
            _baseTransform = baseTransform;
            ProductListModalWindow productListModalWindow = _GetPurchaseModalWindow<ProductListModalWindow>();
            // The item sets arrive through a callback, so the list window can be shown before
            // Initialize fills it.
            if (_isInitialized == false) {
                if (productListModalWindow == null) {
                    productListModalWindow = _CreatePurchaseModalWindow<ProductListModalWindow>(_productListModalWindowPrefab);
                    // Subscribed only when the window is first spawned, so reopening the list does
                    // not add duplicate handlers.
                    productListModalWindow.onBuyClicked += _CheckPlayerAge;
                }
                _purchaseService.CreateValidItemSetList((List<ProductItemSetModel> itemSetList) => {
                    productListModalWindow.Initialize(itemSetList);
                });
                _isInitialized = true;
            }
            // Re-parented at zero position and unit scale on every call, because the caller may
            // pass a different base transform each time.
            CommonUITools.SetInitProperties(productListModalWindow.CachedGameObject, Vector3.zero, Vector3.one,
                                            baseTransform, true);
            productListModalWindow.Show();
            // Wraps the caller's callback: windows are hidden first, the caller is notified, then
            // the balance stored under currency id 100u is read and broadcast.
            _finishCallback = () => {
                HideAllPurchaseModalWindow();
                finishCallback();
                // 課金で参照している Gem 数を共通コンポーネントに通知する
                int balance = new UserVirtualCurrencyRepository().Get(100u).Balance;
                DomainEvents.Raise(new GemChangedEvent(balance));
            };
        }

        void _ShowProductConfirmWindow(ProductItemSetModel itemSetModel) {
            ProductPurchaseConfirmModalWindow productPurchaseConfirmModalWindow = _InitPurchaseModalWindow<ProductPurchaseConfirmModalWindow>(
                _productConfirmModalWindowPrefab,
                (ProductPurchaseConfirmModalWindow window) => {
                    // _InitPurchaseModalWindow runs this setup only when the window is spawned, so
                    // reusing the cached window never stacks a second _BuyPowerGem handler.
                    window.onBuyClicked += _BuyPowerGem;
                });
            productPurchaseConfirmModalWindow.Show(itemSetModel);
        }

        void _ShowProductFinishWindow() {
            ProductFinishModalWindow productFinishModalWindow = _InitPurchaseModalWindow<ProductFinishModalWindow>(
                _productFinishWindowPrefab
            );
            // Passes the callback as stored at this moment; after a recovery it is the
            // scene-reload callback, not the list's finish callback.
            productFinishModalWindow.Show(_finishCallback);
        }

        void _ShowProductCancelWindow() {
            ProductCancelModalWindow productCancelModalWindow = _InitPurchaseModalWindow<ProductCancelModalWindow>(
                _productCancelModalWindowPrefab
            );
            productCancelModalWindow.Show();
        }

        void _ShowAgeConfirmWindow(ProductItemSetModel itemSetModel) {
            AgeConfirmModalWindow ageConfirmModalWindow = _InitPurchaseModalWindow<AgeConfirmModalWindow>(
                _ageConfirmModalWindowPrefab,
                (AgeConfirmModalWindow window) => {
                    // The age window reports the item set along with the year and month, so the
                    // flow can resume with the same item after storing the birthday.
                    window.onAgeInputed += _StorePlayerAge;

                }
            );
            ageConfirmModalWindow.Show(itemSetModel);
        }

        void _ShowPaymentLimitErrorWindow(int maxAge, int paymentLimitYen) {
            PaymentLimitErrorModalWindow paymentLimitErrorModalWindow = _InitPurchaseModalWindow<PaymentLimitErrorModalWindow>(
                _paymentLimitModalWindowPrefab,
                (PaymentLimitErrorModalWindow window) => {
                    window.onOkClicked += () => HideAllPurchaseModalWindow();
                }
            );
            // Both values come from the SakashoPurchaseException handled in
            // _HandlePurchaseException.
            paymentLimitErrorModalWindow.Show(maxAge, paymentLimitYen);
        }

        void _ShowExistingTransactionErrorWindow() {
            ExistingTransactionErrorModalWindow existingModalWindow = _InitPurchaseModalWindow<ExistingTransactionErrorModalWindow>(
                _existingTransactionWindowPrefab,
                (window) => {
                    window.onOkClicked += () => HideAllPurchaseModalWindow();
                }
            );
            existingModalWindow.Show();
        }

        /// <summary>
        /// Also usable outside StartRecoverCheckProcess; it sets the base transform itself so the
        /// window is parented correctly when no list was shown.
        /// </summary>
        public void ShowProductRecoverConfirmWindow(Transform baseTransform) {
            _baseTransform = baseTransform;
            ProductRecoverConfirmModalWindow productRecoverConfirmModalWindow = _InitPurchaseModalWindow<ProductRecoverConfirmModalWindow>(
                _recoverConfirmModalWindowPrefab,
                (ProductRecoverConfirmModalWindow window) => {
                    window.onRecoverClicked += () => _RecoverPowerGem();
                }
            );
            productRecoverConfirmModalWindow.Show();
        }

        /// <summary>
        /// Nothing runs until a caller subscribes. Emits whether an aborted transaction exists and
        /// opens the recover confirmation when it does. Sakasho exceptions are rethrown before the
        /// retry/cancel dialog step, which is reserved for other game exceptions; a cancelled
        /// dialog is given an empty handler.
        /// </summary>
        public IObservable<bool> StartRecoverCheckProcess(Transform baseTransform) {
            return Observable
                .ReturnUnit()
                .UsingConnectingOverlayWith<Unit, bool>(filter => {
                    return _GetRecoverStatusProcess();
                })
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled(__ => { })
                .Select((bool hasTrasaction) => {
                    if (hasTrasaction) {
                        ShowProductRecoverConfirmWindow(baseTransform);
                    }
                    return hasTrasaction;
                });
        }

        /// <summary>
        /// Queries the purchasing status and reduces the response to its AbortedTransactionExists
        /// flag.
        /// </summary>
        IObservable<bool> _GetRecoverStatusProcess() {
            return _sakashoGetPurchasingProcess
                .StartProcess()
                .RethrowIfSakashoException()
                .Select(response => {
                    return response.AbortedTransactionExists;
                });
        }

        /// <summary>
        /// The age zone is fetched on every buy click: a stored birthday goes straight to
        /// confirmation, otherwise the age input window opens first.
        /// </summary>
        void _CheckPlayerAge(ProductItemSetModel itemSetModel) {
            _ageZoneService.GetPlayerAgeZone((PlayerAgeZone ageZone) => {
                if (ageZone.HasSetBirthday) {
                    _ShowProductConfirmWindow(itemSetModel);
                } else {
                    _ShowAgeConfirmWindow(itemSetModel);
                }
            });
        }

        void _StorePlayerAge(ProductItemSetModel itemSetModel, int year, int month) {
            _ageZoneService.StoreBirthday(year, month, () => {
                // The confirm window is shown before LoadPlayerAgeZone is called, so the reload
                // does not delay the flow.
                _ShowProductConfirmWindow(itemSetModel);
                _ageZoneService.LoadPlayerAgeZone();
            });
        }

        /// <summary>
        /// The optional setup action runs before window.Initialize and only for a newly spawned
        /// window; a cached window is returned as is but still re-parented under _baseTransform.
        /// </summary>
        T _InitPurchaseModalWindow<T>(GameObject windowPrefabObject, Action<T> setCallbackAction = null) where T : ModalWindow {
            T window = _GetPurchaseModalWindow<T>();
            if (window == null) {
                window = _CreatePurchaseModalWindow<T>(windowPrefabObject);
                if (setCallbackAction != null) {
                    setCallbackAction(window);
                }
                window.Initialize();
            }
            CommonUITools.SetInitProperties(window.CachedGameObject, Vector3.zero, Vector3.one,
                                            _baseTransform, true);
            return window;
        }

        T _GetPurchaseModalWindow<T>() where T : ModalWindow {
            string type = typeof(T).ToString();
            if (_modalWindowDictionary.ContainsKey(type)) {
                // The cast holds because _CreatePurchaseModalWindow stores each window under the
                // name of its own type parameter.
                return (T)_modalWindowDictionary[type];
            } else {
                return null;
            }
        }

        /// <summary>
        /// Spawns a new instance on every call but registers it only if the key is absent, so
        /// callers look in the cache first to avoid untracked duplicates.
        /// </summary>
        T _CreatePurchaseModalWindow<T>(GameObject prefabObject) where T : ModalWindow {
            string type = typeof(T).ToString();
            var window = CommonUITools.SpawnPrefab<T>(prefabObject,
                                                      _baseTransform, true);
            if (!_modalWindowDictionary.ContainsKey(type)) {
                _modalWindowDictionary.Add(type, window);
            }
            return window;
        }

        void _BuyPowerGem(ProductItemSetModel itemSetModel) {
            // ダミーアイテムの場合はピンク画面に遷移する
            if (itemSetModel.SakashoProductId <= 0) {
                _FinishItemSetPurchase(isSuccess: false);
                return;
            }

            // Payment-limit, cancel and duplicate-transaction errors go to
            // _HandlePurchaseException, which rethrows any other error id. A success shows the
            // finish window, and a cancelled retry dialog shows the cancel window. AddTo(this)
            // ties the subscription to this component's lifetime.
            Observable.ReturnUnit()
                .UsingConnectingOverlayWith<Unit, Unit>(filter => {
                    return _PurchaseInApp((int)itemSetModel.SakashoProductId);
                })
                .CatchIgnore((SakashoException e) => _HandlePurchaseException(e))
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled(__ => {
                    _FinishItemSetPurchase(isSuccess: false);
                })
                .Subscribe(_ => {
                    _FinishItemSetPurchase(isSuccess: true);
                })
                .AddTo(this);
        }

        /// <summary>
        /// The Do step stores every returned balance by currency id before Unit is emitted, so the
        /// repository is updated before the finish window and its callback read it.
        /// </summary>
        IObservable<Unit> _PurchaseInApp(int productLabelId, int purchaseNum = 1) {
            return _sakashoPurchaseProcess.StartProcess(productLabelId, purchaseNum).Do((PurchaseResult result) => {
                foreach (Balance balance in result.BalancesContainer.EntryList) {
                    _purchaseService.VirtualCurrencyRepository.Store((uint)balance.CurrencyId, balance.Total);
                }
            }).AsUnitObservable<PurchaseResult>();
        }

        void _RecoverPowerGem() {
            // On success all windows are hidden and the finish window's callback is swapped for a
            // scene reload. Cancelling the retry dialog shows the existing-transaction window
            // instead.
            Observable.ReturnUnit()
                .UsingConnectingOverlayWith<Unit, Unit>(filter => {
                    return _RecoverInApp();
                })
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled(__ => {
                    _ShowExistingTransactionErrorWindow();
                })
                .Subscribe(_ => {
                    HideAllPurchaseModalWindow();
                    _FinishItemSetPurchase(isSuccess: true, callback: () => {
                        SceneSwitcher.ReloadScene();
                    });
                })
                .AddTo(this);
        }

        IObservable<Unit> _RecoverInApp() {
            // Balances from every successfully recovered transaction are stored in turn, in entry
            // order.
            return _sakashoRecoverProcess.StartProcess().Do((RecoverResponse result) => {
                foreach (RecoverSuccess success in result.Success.EntryList) {
                    foreach (Balance balance in success.Response.BalancesContainer.EntryList) {
                        _purchaseService.VirtualCurrencyRepository.Store((uint)balance.CurrencyId, balance.Total);
                    }
                }
            }).AsUnitObservable<RecoverResponse>();
        }

        void _HandlePurchaseException(SakashoException e) {
            // Each handled case opens a window that ends the flow; other error ids propagate to
            // the caller's error handling.
            switch (e.ErrorId) {
                case SakashoErrorId.APP_PAYMENT_LIMIT:
                    SakashoPurchaseException purchaseExceedException = (SakashoPurchaseException)e;
                    _ShowPaymentLimitErrorWindow(purchaseExceedException.MaxAge, purchaseExceedException.PaymentLimitYen);
                    break;
                case SakashoErrorId.APP_CANCEL:
                    _FinishItemSetPurchase(isSuccess: false);
                    break;
                case SakashoErrorId.APP_DUPLICATE_TRANSACTION:
                    _ShowExistingTransactionErrorWindow();
                    break;
                default:
                    throw e;
            }
        }

        /// <summary>
        /// Failure shows the cancel window. Success optionally replaces the finish callback, shows
        /// the finish window, and resets the cached product list so the next fetch reloads it after
        /// the purchase.
        /// </summary>
        void _FinishItemSetPurchase(bool isSuccess, Action callback = null) {
            if (isSuccess == false) {
                _ShowProductCancelWindow();
            } else {
                if (callback != null) {
                    _finishCallback = callback;
                }
                _ShowProductFinishWindow();
                SakashoGetProductsProcess.ResetProcessCache();
            }
        }

    }
}
