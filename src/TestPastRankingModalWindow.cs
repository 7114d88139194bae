/*
 * Fills the past ranking window with ten placeholder entries. Awake creates the localization, back
 * key and touch guard singletons, and Unity runs Awake before Start. Start builds each entry from
 * empty user event match, rank and league models plus one fixed normal event match model. It then
 * shows the window with the list.
 */
using UnityEngine;
using System.Collections.Generic;
using Mana;
using Mana.Model.Colosseum;
using Mana.Model.Colosseum.EventMatch;
using Mana.Model.MasterData;
using Mana.Service.Colosseum;
using Mana.GameComponent.Colosseum.UI.Ranking;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.TransactionObject;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Service;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using UniRx;
using Mana.Model.EventMatch;
using Mana.Model.PlayerData;
using Mana.Model.Battle;

public class TestPastRankingModalWindow : MonoBehaviour
{
	[SerializeField]
	private PastRankingWindow _PastRankingModalWindow;

	private void Awake()
	{
		LocalizationManager.CreateInstance ();

		GameSingleton<BackKeyManager> .CreateInstance ();
		GameSingleton<TouchGuardManager> .CreateInstance ();
	}

	// Use this for initialization
	void Start () {
		var userPastRankings = new List<UserPastRanking> ();
		for (int i = 0; i < 10; i++) {
			// A fresh reward list and user model are made for each entry, so no two entries share
			// them.
			var eventMatchRewards = new List<EventRankingReward> ();
			var userEventMatchModel = new UserEventMatchModel ();
			var userPastRanking = new UserPastRanking (
				new UserEventMatch (userEventMatchModel, eventMatchRewards),
				new RankData (),
				new EventMatchModel (0, 0, 0, true, true, EventMatchType.NORMAL, "EventName", "desc"),
				new EventLeagueModel (),
				null
			);
			userPastRankings.Add (userPastRanking);
		}
		_PastRankingModalWindow.Show (userPastRankings);
	}
}
