using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Sakasho.Payment;
using UniRx;

namespace Mana.Service.Purchase
{
	/// <summary>
	/// ジェム購入: the gem packs on sale are the purchasable item sets of the master that the server sells as gem
	/// products (the product's label is the item set's label); each gets the server's product ID and price.
	/// </summary>
	public class PurchaseService
	{
		/// <summary>ジェムの通貨ID</summary>
		public const int GEM_CURRENCY_ID = 100;

		private const int _ITEMS_PER_PAGE = 50;

		private ProductItemSetRepository _productItemSetRepository;
		private ISakashoGetProductsProcess _getProductsProcess;

		public PurchaseService(ISakashoGetProductsProcess getProductsProcess = null)
		{
			_productItemSetRepository = ProductItemSetRepository.GetRepository();
			_getProductsProcess = getProductsProcess ?? new SakashoGetProductsProcess();
			VirtualCurrencyRepository = new UserVirtualCurrencyRepository();
		}

		public UserVirtualCurrencyRepository VirtualCurrencyRepository { get; private set; }

		/// <summary>
		/// Calls back with the item sets on sale, in display order, once the server has answered; a server error
		/// goes to onError when given (else the list is empty).
		/// </summary>
		public IDisposable CreateValidItemSetList(Action<List<ProductItemSetModel>> callback, Action<Exception> onError = null)
		{
			return _getProductsProcess.StartProcess(GEM_CURRENCY_ID, SakashoGetProductsProcess.ProductType.Gem, 1, _ITEMS_PER_PAGE)
				.Subscribe(page =>
				{
					var itemSets = new List<ProductItemSetModel>();
					foreach (var itemSet in _productItemSetRepository.CreateValidItemSetList().OrderBy(model => model.DispOrder))
					{
						var product = page.EntryList.FirstOrDefault(entry => entry.Label == itemSet.LabelId);
						if (product == null)
						{
							continue;
						}
						itemSet.SetSakashoProductId(product.ID);
						// The server's price is in yen; the store gives prices in micros.
						itemSet.SetPrice(product.Price * 1000000m, "JPY");
						itemSets.Add(itemSet);
					}
					callback(itemSets);
				}, e =>
				{
					if (onError != null)
					{
						onError(e);
					}
					else
					{
						callback(new List<ProductItemSetModel>());
					}
				});
		}
	}
}
