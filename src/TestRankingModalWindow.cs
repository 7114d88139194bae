/*
 * Opens the event match ranking window. Initialization first fills the inspector ranking list row
 * with fixed data, then runs PreLoad under a connecting overlay with exception handling.
 * Afterwards _ShowRankingModal reads the current event league, user event match, profile and
 * ranking pages from the services that PreLoad created, and hands them to the window.
 */
using UnityEngine;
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

public class TestRankingModalWindow : global::Mana.Scene.SceneRoot {

	public RankingWindow						_rankingModalWindow;
	public RankingListBase						_rankingListBase;
	private RankingService						_rankingService;
	private EventMatchService					_eventMatchService;
	private UserProfileService					_userProfileService;
	private System.DateTime						_nowTime;
	private uint								_rankingId;

	protected override void  _Initialize()
	{
		base._Initialize ();
		_UpdateRankingListBase ();

		_StartProcess ();

	}
		
	private void _StartProcess ()
	{
		// _ShowRankingModal is called from onNext, after PreLoad's observable has passed through
		// the two exception operators.
		UniRx.Observable
			.ReturnUnit()
			.UsingConnectingOverlayWith(_ => PreLoad ())
			.RethrowIfSakashoException()
			.ShowDialogIfGameException()
			.Subscribe(_ => {
				_ShowRankingModal ();
				});
	}

	private IObservable<UniRx.Unit> PreLoad()
	{
		_rankingService = new RankingService ();
		_eventMatchService = new EventMatchService (null,null );
		_userProfileService = new UserProfileService ();
		// The services and the current time are set here, and _ShowRankingModal reads them, so
		// PreLoad must run first.
		_nowTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime ();

		EventLeagueModel eventLeagueModel = null;

		if ( eventLeagueModel == null )
		{
			return UniRx.Observable.ReturnUnit ();
		}
		else
		{
			_rankingId = 9477;
			return UniRx.Observable
				.ReturnUnit ()
				.SelectMany ( _rankingService.SakashoGetRanksAroundSelf( _rankingId.ToString() ) )
				.SelectMany ( _rankingService.SakashoGetTopRanksProcess( _rankingId.ToString(), BattleType.EventBattle ) );
		}
	}
	private void _ShowRankingModal()
	{
		EventLeagueModel eventLeagueModel = _eventMatchService.OpenedEventLeague (_nowTime);
		MANA_ASSERT.IsNotNull(eventLeagueModel, string.Empty) ;
		var myRanking = _eventMatchService.GetCurrentUserEventMatch (_nowTime);
		MANA_ASSERT.IsNotNull(myRanking, string.Empty);
		var userProfile = _userProfileService.CreateCurrentUserProfile ();
		MANA_ASSERT.IsNotNull (userProfile, string.Empty);
		// rankData may be null. The rank text below becomes "--" for null or a rank of 0, and the
		// rank number otherwise; for example, rank 12 gives "12".
		var rankData = _rankingService.GetSelfRankData (userProfile, _rankingId.ToString ());
		var rankingPage = _rankingService.GetRankingPage ( _rankingId.ToString() );
		var topRankingPage = _rankingService.GetTopRankingPage ( _rankingId.ToString() );	//トップランキング情報
		// myRanking.Point is passed in three places, alongside the fixed strings "10" and "1234"
		// and a zero.
		_rankingModalWindow.SetEventMatchRankingData(
			"10",
			eventLeagueModel,
			userProfile.UserProfileModel.UserName,
			myRanking.Point.ToString(),
			myRanking.Point.ToString(),
			rankData == null || rankData.Rank == 0 ? "--" : rankData.Rank.ToString(),
			myRanking.Point.ToString(),
			"1234",
			"1234",
			rankingPage,
			topRankingPage,
			0,
			EventMatchType.NORMAL
		);
		_rankingModalWindow.Show();
	}
	private void _UpdateRankingListBase()
	{
		// One fixed row whose name is "TEST" joined with the same number, giving "TEST1977".
		var rankData = new RankData (1977, "TEST" + 1977, 9999, 1357);
		_rankingListBase.SetData( rankData, EventMatchType.NORMAL );
	}
}
