namespace Mana.Scene {
	using System;

    using UniRx;

	using TeldaRel;
	using GameComponent.Common;
	using Mana.GameComponent.Common.Sound;
	using Framework.Exception;
	using Framework.UI;
	using Framework.GameComponent;

	/// <summary>
	/// Colosseumシーンのルート
	/// </summary>
	public class ColosseumRoot : SceneRoot
	{
		/// <summary>
		/// The controller is initialized with the current JST time before preloading, since the
		/// rank and event lookups read its CurrentDateTime.
		/// </summary>
		protected override void _Initialize()
		{
			base._Initialize();

			SceneSingleton<ColosseumSceneController>.Instance.Initialize(GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());

			// Rankings load under the connecting overlay. Sakasho exceptions are rethrown; game
			// exceptions show a retry or cancel dialog. The scene continues only after the load
			// succeeds.
			UIExtension.UsingConnectingOverlayWith(
				Observable.ReturnUnit(),
				_ => _PreLoad())
			.RethrowIfSakashoException()
			.ShowDialogIfGameException(ExceptionDialogType.Retry)
			.ShowDialogIfGameFatalException(ExceptionDialogType.Cancel)
			.Subscribe(
				_ => {
					_PostInitialize();
				});
		}

        private IObservable<Unit> _PreLoad()
        {
            // Rank rankings are fetched before event rankings; each SelectMany waits for the step
            // before it.
            var serviceManager = SceneSingleton<ColosseumSceneController>.Instance.ServiceManager;

            return Observable.ReturnUnit()
                .SelectMany(_ => _SetupFetchingRankRanking(serviceManager))
                .SelectMany(_ => _SetupFetchingEventRanking(serviceManager));
        }

        private IObservable<Unit> _SetupFetchingRankRanking(ColosseumServiceManager serviceManager)
        {
            var rankMatch = serviceManager.RankMatchService.CurrentUserRankMatch(SceneSingleton<ColosseumSceneController>.Instance.CurrentDateTime);

            // With no current rank match, this step completes at once without any request.
            if (rankMatch == null)
            {
                return Observable.ReturnUnit();
            }

            var currentRankMatch = serviceManager.RankMatchRepository.CreateById(rankMatch.RankMatchId);

            return Observable.ReturnUnit()
                .SelectMany(serviceManager.RankingService.SakashoGetRanksAroundSelf(currentRankMatch.UniqueKey))
                .SelectMany(serviceManager.RankingService.SakashoGetTopRanksProcess(currentRankMatch.UniqueKey, Model.Battle.BattleType.RankBattle));
        }

        /// <summary>
        /// With no current event match, this returns a unit at once and no ranking is fetched.
        /// </summary>
        private IObservable<Unit> _SetupFetchingEventRanking(ColosseumServiceManager serviceManager)
        {
            var ret = Observable.ReturnUnit();
            var eventMatchUser = serviceManager.EventMatchService.GetCurrentUserEventMatch(SceneSingleton<ColosseumSceneController>.Instance.CurrentDateTime);

            if (eventMatchUser != null)
            {
                var leagueModel = serviceManager.EventMatchService.GetEventLeagueModel(eventMatchUser.GetModel().EventLeagueId);
                MANA_ASSERT.IsNotNull(leagueModel, string.Empty);

                var userProfile = serviceManager.UserProfileService.CreateCurrentUserProfile();
                MANA_ASSERT.IsNotNull(userProfile, string.Empty);

                ret = ret.SelectMany(serviceManager.RankingService.SakashoGetRanksAroundSelf(leagueModel.UniqueKey))
                    .SelectMany(serviceManager.RankingService.SakashoGetNextRankProcess(leagueModel.UniqueKey, userProfile));

                // leagueModel has already been used above, so this check only guards the top-ranks
                // step.
                if (leagueModel != null)
                {
                    ret = ret.SelectMany(serviceManager.RankingService.SakashoGetTopRanksProcess(leagueModel.UniqueKey, Model.Battle.BattleType.EventBattle));
                }
            }

            return ret;
        }

		/// <summary>
		/// Music, the controller's post-initialization and the state machine start only after the
		/// preload has completed.
		/// </summary>
		private void _PostInitialize()
		{
			Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_lobby");

			SceneSingleton<ColosseumSceneController>.Instance.PostInitialize();

			var stateMachine = GetComponentInChildren<ManaStateMachine>();
			stateMachine.Initialize();
			stateMachine.Goto("init");
		}
	}
}
