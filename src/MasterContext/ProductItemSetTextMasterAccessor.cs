/*
 * Turns raw bytes into a ProductItemSetTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class ProductItemSetTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<ProductItemSetTextMaster, ProductItemSetTextMasterEntry, uint>, IProductItemSetTextMasterAccessor
	{
		protected override ProductItemSetTextMaster Parse(byte[] source)
		{
			return new ProductItemSetTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}
