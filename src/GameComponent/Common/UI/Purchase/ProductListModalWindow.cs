/*
 * A product list dialog. Initialize(list) shows the two header buttons only for Japanese, spawns
 * one ProductListBase row per product and forwards each row's buy click to this window's
 * onBuyClicked. An empty list shows the no-item text instead. Each header button opens a support
 * page for its target through the window's SakashoWebView, which is initialized at the end of
 * Initialize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.Model.MasterData;
using UniRx;
using System;
using Mana.Service;

namespace Mana.GameComponent.Common.UI.Purchase
{
    public class ProductListModalWindow : ModalWindow
    {
        public event System.Action<ProductItemSetModel> onBuyClicked = (a) => { };

        [SerializeField] private GameObject _productListBasePrefab;
        [SerializeField] private Transform _listBaseParentTransform;
        [SerializeField] private GameObject _kessaihoButtonObject;
        [SerializeField] private GameObject _tokushohoButtonObject;
        [SerializeField] private GameObject _noItemTextContainerGameObject;

        private SakashoWebView _webView = new SakashoWebView();

        public ProductListModalWindow() : base()
        {
        }

        /// <summary>
        /// Each call spawns another set of rows. A null list throws in the foreach below.
        /// </summary>
        public void Initialize(List<ProductItemSetModel> itemSetList)
        {
            base.Initialize();
            
            _SwitchHeaderButtonDisplay();

            _DeployProductItemSetList(itemSetList);

            _noItemTextContainerGameObject.SetActive(itemSetList.Count == 0);

            _webView.Initialize();
        }

        private void _SwitchHeaderButtonDisplay()
        {
            bool isJapanese = LocalizationManager.Instance.IsJapanese();

            _kessaihoButtonObject.SetActive(isJapanese);
            _tokushohoButtonObject.SetActive(isJapanese);
        }

        private void _DeployProductItemSetList(List<ProductItemSetModel> itemSetList)
        {
            foreach (ProductItemSetModel itemSetModel in itemSetList)
            {
                ProductListBase productListBase = CommonUITools.SpawnPrefab<ProductListBase>(_productListBasePrefab, _listBaseParentTransform);
                productListBase.SetItemSet(itemSetModel);
                // This adds the window's handler list as it stands now. Handlers added to
                // onBuyClicked after Initialize are not reached from rows, so subscribe before
                // calling it.
                productListBase.onBuyClicked += this.onBuyClicked;
            }
        }

        public void ClickTokshohoButton()
        {
            // Each click builds a one-value stream that opens the page for the TokushoHo target.
            // AddTo ties the subscription to this component's lifetime.
            Observable.ReturnUnit()
                .ThrottleFirst(TimeSpan.FromSeconds(0.5))
                .SelectMany(_ =>
                {
                    return _webView.Open(SakashoGetSupportSiteUrlProcess.Target.TokushoHo);
                })
                .Subscribe()
                .AddTo(this);
        }

        public void ClickKessaihoButton()
        {
            // Works the same as the other header button, but for the FundSettlement target.
            Observable.ReturnUnit()
                .ThrottleFirst(TimeSpan.FromSeconds(0.5))
                .SelectMany(_ =>
                {
                    return _webView.Open(SakashoGetSupportSiteUrlProcess.Target.FundSettlement);
                })
                .Subscribe()
                .AddTo(this);
        }
    }
}
