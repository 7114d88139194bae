/*
 * Holds a user's time-limited gacha sale: the gacha hall ID and the close time as a string.
 * IsEnableTimeLimitedSaleGacha parses that string as UTC, converts it to JST and compares it with
 * the current JST time from TimeManager. GetTimeLimitedSaleCloseUnixTime turns the same string
 * into a UnixTime.
 */
using TeldaRel;
using Mana.Framework.GameComponent;
using Mana.Library;
using System;

namespace Mana.Model.PlayerData
{
	/// <summary>
	/// 期間限定ガシャの情報を保持する
	/// </summary>
	public class UserTimeLimitedSaleGachaModel
	{
		private GuardProperty.GuardUint _GachaHallId = new GuardProperty.GuardUint();
		private GuardProperty.GuardString _TimeLimitedSaleCloseTime = new GuardProperty.GuardString();

		public UserTimeLimitedSaleGachaModel()
		{
		}

		public UserTimeLimitedSaleGachaModel(uint id, uint gachaHallId, string timeLimitedSaleCloseTime)
		{
			ID = id;
			GachaHallId = gachaHallId;
			TimeLimitedSaleCloseTime = timeLimitedSaleCloseTime;
		}

		public uint ID { get; private set; }

		// ガシャID
		public uint GachaHallId
		{
			get { return _GachaHallId; }
			private set { _GachaHallId.Value = value; }
		}

		// 期間限定ガシャの終了日時
		public string TimeLimitedSaleCloseTime
		{
			get { return _TimeLimitedSaleCloseTime; }
			private set { _TimeLimitedSaleCloseTime.Value = value; }
		}

		/// <summary>
		/// 期間限定ガシャが有効かを取得する
		/// </summary>
		/// <returns>有効ならtrue</returns>
		public bool IsEnableTimeLimitedSaleGacha()
		{
			// A null or empty close time means the sale is off.
			if (string.IsNullOrEmpty (TimeLimitedSaleCloseTime))
			{
				return false;
			}

			DateTime now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
			DateTime closeTime = DateTimeUtil.ParseToUTC (TimeLimitedSaleCloseTime);
			DateTime convertedCloseTime = DateTimeUtil.ConvertFromUTCtoJST (closeTime);

			// The check is inclusive: the sale still counts as enabled at the exact close instant.
			return now.CompareTo(convertedCloseTime) <= 0;
		}

		/// <summary>
		/// 期間限定ガシャの終了日時のUnixTimeを取得する
		/// </summary>
		/// <returns>期間限定ガシャの終了日時のUnixTime</returns>
		public UnixTime GetTimeLimitedSaleCloseUnixTime()
		{
			// Unix time needs no JST step, so the parsed UTC value is converted directly.
			var closeTime = DateTimeUtil.ParseToUTC(TimeLimitedSaleCloseTime);
			return new UnixTime(DateTimeUtil.UtcDateTimeToUnixTime(closeTime));
		}
	}
}
