/*
 * Holds the outcome of one gacha draw: the items received, the currency balances, the resource
 * type, total cost, hall id and discount type. GachaProduct.Draw builds it, and GachaProduct.Save
 * consumes it. Inventory ids are set later through RegisterInventoryIds, and their presence
 * decides how Save commits.
 */
using MIDEFEN.Domain;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.Model.Gacha
{
	public class GachaResult {
		private List<Inventory> inventories;
		private List<Balance> balances;

		public GachaResult(uint gachaHallId, IEnumerable<Inventory> inventories, IEnumerable<Balance> balances, GachaProduct.GachaResourceType resourceType, int totalCost, GachaProduct.DiscountType discountType = GachaProduct.DiscountType.Undef) {
			this.GachaHallId = gachaHallId;
			// Copying into lists makes the Select sequences passed by Draw run once here instead
			// of each time they are enumerated.
			this.inventories = new List<Inventory>(inventories);
			this.balances = new List<Balance>(balances);
			this.GachaResourceType = resourceType;
			this.TotalCost = totalCost;
			this.GachaDiscountType = discountType;
		}

		public List<Inventory> Inventories {
			get {
				return inventories;
			}
		}

		public List<Balance> Balances {
			get {
				return balances;
			}
		}

		/// <summary>
		/// Stays true until RegisterInventoryIds is called; even an empty id list makes it false.
		/// </summary>
		public bool IsLocal {
			get {
				return InventoryIds == null;
			}
		}

		public List<long> InventoryIds {
			get;
			private set;
		}

		public void RegisterInventoryIds(IEnumerable<long> ids) {
			InventoryIds = new List<long>(ids);
		}

		public GachaProduct.GachaResourceType GachaResourceType {
			get;
			private set;
		}

		public int TotalCost{
			get;
			private set;	
		}

		public uint GachaHallId{
			get;
			private set;	
		}

		public GachaProduct.DiscountType GachaDiscountType {
			get;
			private set;
		}


		public class Inventory {
			public Inventory(int itemId, int itemCount) {
				ItemId = itemId;
				ItemCount = itemCount;
			}

			public int ItemId { get; private set; }

			public int ItemCount { get; private set; }

			/// <summary>
			/// Starts true, and _GiveGachaCard overwrites it with the possession check.
			/// </summary>
			public bool IsNew = true;
		}

		public class Balance : EntityBase<Balance, int> {
			public Balance(int currencyId, string currencyName, int remaining, int free, int paid) {
				Id = currencyId;
				Name = currencyName;
				Remaining = remaining;
				Free = free;
				Paid = paid;
			}

			/// <summary>
			/// Treats the whole remaining amount as free currency, with 0 paid.
			/// </summary>
			public Balance(int currencyId, string currencyName, int remaining) : this(currencyId, currencyName, remaining, remaining, 0) {
			}

			public int Remaining { get; private set; }
			public int Free { get; private set; }
			public int Paid { get; private set; }
			public string Name { get; private set; }

			/// <summary>
			/// Refuses without change when Remaining is below value. Receive likewise refuses zero
			/// or negative amounts.
			/// </summary>
			public bool Consume(int value) {
				if (Remaining < value) {
					return false;
				}
				Remaining -= value;
				return true;
			}

			public bool Receive(int value) {
				if (value <= 0) {
					return false;
				}
				Remaining += value;
				return true;
			}
		}
	}
}
