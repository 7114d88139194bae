/*
 * Requests one page of products for a currency and emits a ProductPage; two overloads add a
 * product type or a label argument.
 */
using TeldaRel.Transaction;
using UniRx;

namespace Mana.Service.Sakasho.Payment
{
    public interface ISakashoGetProductsProcess
    {
        IObservable<MIDEFEN.Domain.TransactionObject.SakashoGetProducts.ProductPage> StartProcess(int currencyId, int pageNum, int itemsPerPage);
        IObservable<MIDEFEN.Domain.TransactionObject.SakashoGetProducts.ProductPage> StartProcess(int currencyId, SakashoGetProductsProcess.ProductType productType, int pageNum, int itemsPerPage);
        /// <summary>
        /// Label comes before pageNum; the three-int overload has no label, so argument order
        /// decides which one binds.
        /// </summary>
        IObservable<MIDEFEN.Domain.TransactionObject.SakashoGetProducts.ProductPage> StartProcess(int currencyId, int label, int pageNum, int itemsPerPage);
    }
}
