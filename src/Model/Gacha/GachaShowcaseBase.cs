/*
 * Base for gacha listings: each instance creates its own products process in the constructor and
 * keeps it together with the fixed page settings that subclasses pass to it when they implement
 * GetGachas.
 */
using System.Collections.Generic;
using Mana.Service;
using Mana.Service.Sakasho.Payment;
using UniRx;

namespace Mana.Model.Gacha
{
    public abstract class GachaShowcaseBase<TGacha> where TGacha : IGacha
    {
        // ガチャ画面は全部1ページで20件取得する
        protected const int kSakashoPageNum = 1;
        protected const int kSakashoItemsPerPage = 20;
        protected SakashoGetProductsProcess sakashoGetProductsProcess;

        public abstract IObservable<List<TGacha>> GetGachas(VirtualCurrency virtualCurrency);

        public GachaShowcaseBase()
        {
            sakashoGetProductsProcess = new SakashoGetProductsProcess();
        }
    }
}
