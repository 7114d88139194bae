/*
 * A serializable text record with a uint ID and a Name. Both are stored in Unity-serialized
 * private fields so the asset keeps them, and are exposed through properties.
 */
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using System;
using UnityEngine;

namespace Mana.Dao.MasterData
{
	[Serializable]
	public class ProductItemTextMasterEntry : IDaoEntry, IScriptableDaoEntry<uint>
	{
		[SerializeField]
		private uint _ID;

		[SerializeField]
		private string _Name;

		public string IDAsString
		{
			get
			{
				return this.ID.ToString();
			}
		}

		public uint ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				this._ID = value;
			}
		}

		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				this._Name = value;
			}
		}
	}
}
