/*
 * Turns a remaining time span into a localized countdown string. It picks the largest unit that is
 * above zero, days first and then hours, and falls back to minutes. It then passes that unit's
 * count to the localization manager.
 */
using Mana.Framework.GameComponent;
using System;
using UnityEngine;

namespace Mana.GameComponent.Colosseum.Controller
{
	public class Utils
	{
		/// <summary>
		/// Member names double as localization keys through ToString in MakeRestTimeString, so
		/// renaming a member changes the text key that is looked up.
		/// </summary>
		private enum RemainTimeType
		{
			COLOSSEUM_REMAIN_TIME_DAY,
			COLOSSEUM_REMAIN_TIME_HOUR,
			COLOSSEUM_REMAIN_TIME_MINUTE
		}

		/// <summary>
		/// Example: 1 day 5 hours gives the DAY key with 1. 0 days 3 hours gives the HOUR key with
		/// 3. 45 seconds gives the MINUTE key with 0. A negative span fails both checks and yields
		/// a negative minute count.
		/// </summary>
		public static string MakeRestTimeString(TimeSpan restTimeSpan)
		{
			Utils.RemainTimeType key;
			int num;
			if (restTimeSpan.Days > 0)
			{
				key = Utils.RemainTimeType.COLOSSEUM_REMAIN_TIME_DAY;
				num = restTimeSpan.Days;
			}
			else if (restTimeSpan.Hours > 0)
			{
				key = Utils.RemainTimeType.COLOSSEUM_REMAIN_TIME_HOUR;
				num = restTimeSpan.Hours;
			}
			else
			{
				key = Utils.RemainTimeType.COLOSSEUM_REMAIN_TIME_MINUTE;
				num = restTimeSpan.Minutes;
			}
			return GameSingleton<LocalizationManager>.Instance.GetText(key.ToString(), new object[]
			{
				num.ToString()
			});
		}
	}
}
