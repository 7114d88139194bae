using System.Collections.Generic;
using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service.Sakasho.Payment
{
	/// <summary>
	/// Reads the products sold for a currency; a page once read is kept until ResetProcessCache.
	/// </summary>
	public class SakashoGetProductsProcess : ISakashoGetProductsProcess
	{
		public enum ProductType
		{
			Gacha = 1,
			Gem = 2,
		}

		private const int ANY = -1;

		private static readonly Dictionary<string, SakashoGetProducts.ProductPage> _cache = new Dictionary<string, SakashoGetProducts.ProductPage>();

		/// <summary>
		/// Forgets the pages read, so the next request asks the server again (after a purchase, say).
		/// </summary>
		public static void ResetProcessCache()
		{
			_cache.Clear();
		}

		public IObservable<SakashoGetProducts.ProductPage> StartProcess(int currencyId, int pageNum, int itemsPerPage)
		{
			return _Start(currencyId, ANY, ANY, pageNum, itemsPerPage);
		}

		public IObservable<SakashoGetProducts.ProductPage> StartProcess(int currencyId, ProductType productType, int pageNum, int itemsPerPage)
		{
			return _Start(currencyId, ANY, (int)productType, pageNum, itemsPerPage);
		}

		public IObservable<SakashoGetProducts.ProductPage> StartProcess(int currencyId, int label, int pageNum, int itemsPerPage)
		{
			return _Start(currencyId, label, ANY, pageNum, itemsPerPage);
		}

		private IObservable<SakashoGetProducts.ProductPage> _Start(int currencyId, int label, int productType, int pageNum, int itemsPerPage)
		{
			var key = string.Join(",", currencyId, label, productType, pageNum, itemsPerPage);
			return Observable.Defer(() =>
			{
				SakashoGetProducts.ProductPage cached;
				if (_cache.TryGetValue(key, out cached))
				{
					return Observable.Return(cached);
				}
				return new SakashoGetProducts(currencyId, label, productType, pageNum, itemsPerPage)
					.EnqueueOrStart()
					.Do(page => _cache[key] = page);
			});
		}
	}
}
