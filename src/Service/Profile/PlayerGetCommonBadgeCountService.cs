using System.Linq;
using Mana.Service.Sakasho.Inquiry;
using TeldaRel.Reactive.Core;
using TeldaRel.Transaction;
using UniRx;
using UnityEngine;

namespace Mana.Service.Profile
{
	/// <summary>
	/// The counts behind the common badges. The inquiry badge counts the support's answers the player has not
	/// seen: those answered after the player last came back from the inquiry page. The count is kept between
	/// calls; a reload (after the inquiry page closes) marks every answer seen and asks the server again.
	/// </summary>
	public class PlayerGetCommonBadgeCountService
	{
		private const string _INQUIRY_SEEN_AT_KEY = "InquiryResponsesSeenAt";
		private const int _INQUIRIES_PER_PAGE = 30;

		private static int? s_inquiriesBadgeCount;

		public IObservable<int> GetInquiriesBadgeCount(bool shouldReload)
		{
			if (shouldReload)
			{
				PlayerPrefs.SetString(_INQUIRY_SEEN_AT_KEY, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
				PlayerPrefs.Save();
			}
			else if (s_inquiriesBadgeCount.HasValue)
			{
				return Observable.Return(s_inquiriesBadgeCount.Value);
			}
			long seenAt;
			long.TryParse(PlayerPrefs.GetString(_INQUIRY_SEEN_AT_KEY, "0"), out seenAt);
			return new SakashoGetInquiryResponsesProcess().StartProcess(1, _INQUIRIES_PER_PAGE)
				.Select(page => page.EntryList.Count(entry => entry.RespondedAt.Value > seenAt))
				.CatchIf<int, SakashoException>(e => true, e => Observable.Return(0))
				.Do(count => s_inquiriesBadgeCount = count);
		}
	}
}
