/*
 * Gives Card entries the shared master base class; the two constructors only forward a list or
 * dictionary, and CloneRaw rebuilds a copy from ToDict.
 */
using System.Collections.Generic;
using Mana.Model;
using Mana.Model.Card;
using UnityEngine.Scripting;
using TeldaRel;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// Cardマスタをアクセスするためのクラス。
	/// </summary>
	public class CardMaster : MasterDaoBase<CardMasterEntry>
	{
		public CardMaster(System.Collections.IList list) : base(list)
		{

		}

		public CardMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			return new CardMaster( this.ToDict() );
		}
	}
}
