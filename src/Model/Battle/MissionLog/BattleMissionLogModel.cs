/*
 * Gathers per-battle mission counters as lists of card ids and int totals, all public get/set
 * properties so System.Text.Json can write and read them. The Use and Destroy methods append ids
 * without removing duplicates, so destroying two copies of one card lists its id twice; the Add
 * methods grow running totals. ToJSON and FromJSON carry the whole state through a string, and
 * ShallowClone reuses that round trip.
 */
using System.Collections.Generic;
using System.Text.Json;
using Mana.Model.Card;

namespace Mana.Model.Battle.MissionLog
{
	/// <summary>
	/// What the self user did in a battle that missions count: cards used, enemy cards and
	/// terrains destroyed, cards drawn, damage and healing dealt. Kept as JSON in the battle result
	/// cache so that the mission check can run after a restart.
	/// </summary>
	public class BattleMissionLogModel
	{
		public List<uint> UsedCardIdList { get; set; } = new List<uint>();
		public List<uint> DestroyedCardIdList { get; set; } = new List<uint>();
		public List<uint> DestroyedTerrainIdList { get; set; } = new List<uint>();
		public int CardDrawNum { get; set; }
		public Dictionary<uint, int> CardStatusIdToDamageToUnit { get; set; } = new Dictionary<uint, int>();
		public int DamageToUnit { get; set; }
		public int DamageToGuardian { get; set; }
		public int HealToUnit { get; set; }
		public int HealToGuardian { get; set; }

		public void UseCard(CardInfo cardInfo)
		{
			UsedCardIdList.Add(cardInfo.ID);
		}

		public void DestoryCard(CardInfo cardInfo)
		{
			DestroyedCardIdList.Add(cardInfo.ID);
		}

		public void DestroyTerrain(CardInfo cardInfo)
		{
			DestroyedTerrainIdList.Add(cardInfo.ID);
		}

		public void AddDamageToUnit(uint cardStatusId, int damage)
		{
			DamageToUnit += damage;
			int total;
			// TryGetValue leaves total at 0 when the id is new, so the first hit creates the
			// entry: damage 3 to status 5, then 2, gives an entry of 5 while DamageToUnit also
			// grows by 5.
			CardStatusIdToDamageToUnit.TryGetValue(cardStatusId, out total);
			CardStatusIdToDamageToUnit[cardStatusId] = total + damage;
		}

		public void AddDamageToGuardian(int damage)
		{
			DamageToGuardian += damage;
		}

		public void AddHealToUnit(int heal)
		{
			HealToUnit += heal;
		}

		public void AddHealToGuardian(int heal)
		{
			HealToGuardian += heal;
		}

		public BattleMissionLogModel ShallowClone()
		{
			// The JSON round trip gives the copy its own lists and dictionary, so adding to the
			// copy does not change this instance.
			return FromJSONString(ToJSON());
		}

		public string ToJSON()
		{
			return JsonSerializer.Serialize(this);
		}

		public void FromJSON(string json)
		{
			// Every property is replaced from the parsed object, so code holding this instance
			// sees the restored state instead of needing a new object.
			var loaded = FromJSONString(json);
			UsedCardIdList = loaded.UsedCardIdList;
			DestroyedCardIdList = loaded.DestroyedCardIdList;
			DestroyedTerrainIdList = loaded.DestroyedTerrainIdList;
			CardDrawNum = loaded.CardDrawNum;
			CardStatusIdToDamageToUnit = loaded.CardStatusIdToDamageToUnit;
			DamageToUnit = loaded.DamageToUnit;
			DamageToGuardian = loaded.DamageToGuardian;
			HealToUnit = loaded.HealToUnit;
			HealToGuardian = loaded.HealToGuardian;
		}

		private static BattleMissionLogModel FromJSONString(string json)
		{
			return JsonSerializer.Deserialize<BattleMissionLogModel>(json);
		}
	}
}
