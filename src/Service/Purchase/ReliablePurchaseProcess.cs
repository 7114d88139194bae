using System.Linq;
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel.Transaction;
using Mana.Model.Gacha;
using Mana.Repository.PlayerData;
using TeldaRel.Transaction;
using UniRx;

namespace Mana.Service.Purchase
{
	/// <summary>
	/// Runs a purchase process and keeps the player's held amount of its currency in step with the
	/// server: the balance that the purchase answers is stored, so the screens read the amount after
	/// the payment.
	/// </summary>
	public class ReliablePurchaseProcess
	{
		private readonly IPurchaseProcess _innerProcess;
		private readonly IVirtualCurrency _virtualCurrency;
		private readonly UserVirtualCurrencyRepository _userVirtualCurrencyRepository = new UserVirtualCurrencyRepository();

		public ReliablePurchaseProcess(IPurchaseProcess innerProcess, IVirtualCurrency virtualCurrency)
		{
			_innerProcess = innerProcess;
			_virtualCurrency = virtualCurrency;
		}

		/// <summary>
		/// Buys the product through the inner process; an error of the inner process passes through
		/// and changes nothing here.
		/// </summary>
		public IObservable<Unit> Execute(Product product)
		{
			return _innerProcess.StartProcess(product)
				.Do(balances =>
				{
					Balance balance = balances.FirstOrDefault(x => x.CurrencyId == _virtualCurrency.Id);
					if (balance != null)
					{
						_userVirtualCurrencyRepository.Store((uint)balance.CurrencyId, balance.Total);
					}
				})
				.Select(_ => Unit.Default);
		}
	}
}
