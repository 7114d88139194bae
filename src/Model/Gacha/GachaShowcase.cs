/*
 * Builds the gacha list for one currency by starting the base class's products request with its
 * fixed page settings and mapping each product on the returned page to a gacha entry. Only that
 * one page is requested.
 */
using System;
using System.Collections.Generic;
using MIDEFEN;
using MIDEFEN.Domain.Collections.Generic;
using MIDEFEN.Domain.TransactionObject.Response;
using Mana.Service;
using UniRx;

namespace Mana.Model.Gacha
{
    public class GachaShowcase : GachaShowcaseBase<GachaProduct>
    {
        public override IObservable<List<GachaProduct>> GetGachas(VirtualCurrency virtualCurrency)
        {
            IObservable<List<GachaProduct>> gachas = sakashoGetProductsProcess
                .StartProcess(virtualCurrency.Id, kSakashoPageNum, kSakashoItemsPerPage)
                .Select(productPage =>
                {
                    var productList = new List<GachaProduct>();
                    foreach (Product product in productPage.EntryList)
                    {
                        // The currency's ID and free flag are copied onto every entry, every entry
                        // is typed Normal, and the list argument is always empty here.
                        productList.Add(new GachaProduct(product.ID, product.Name, product.Label, virtualCurrency.Id, product.Price, virtualCurrency.IsFree, GachaType.Normal, product.OpenedAt, product.ClosedAt,
                            new List<int>(), (int) product.BuyLimit, (int)product.BoughtQuantity));
                    }
                    return productList;
                });
            return gachas;
        }
    }
}
