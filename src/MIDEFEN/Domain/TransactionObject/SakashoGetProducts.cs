/*
 * The constructor stores the currency, filters and paging values, SendSakashoRequest passes them
 * with the handler's success and error callbacks to SakashoPayment.GetProducts, and Parse turns
 * the answer dictionary into a ProductPage through SakashoPageParser.
 */
using System.Collections;
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads one page of the products sold for a currency (label and productType -1 take all).
	/// </summary>
	public class SakashoGetProducts : ObservableSakashoApiBase<SakashoGetProducts.ProductPage>
	{
		public class ProductPage : SakashoPageBase<Product>
		{
		}

		private int _currencyId;
		private int _label;
		private int _productType;
		private int _page;
		private int _ipp;

		public SakashoGetProducts(int currencyId, int label, int productType, int page, int ipp)
		{
			_currencyId = currencyId;
			_label = label;
			_productType = productType;
			_page = page;
			_ipp = ipp;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoPayment.GetProducts(_currencyId, _label, _productType, _page, _ipp, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override ProductPage Parse(IDictionary dict)
		{
			// Entries come from the "products" list; a missing page becomes 1, and a missing ipp
			// or total becomes the number of entries read.
			return SakashoPageParser<ProductPage, Product>.Parse(dict, "products");
		}
	}
}
