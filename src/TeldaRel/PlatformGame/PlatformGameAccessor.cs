/*
 * Wraps Unity's Social API with Google Play Games to sign in and out, show and load achievements,
 * and unlock them. Calls return UniRx observables that emit once or fail with a
 * PlatformGameException carrying a ReasonType. SignIn activates PlayGamesPlatform before it
 * authenticates, and the other calls fail unless Social.Active is a PlayGamesPlatform. Callbacks
 * are bridged through BehaviorSubjects whose initial sentinel value is filtered out, so
 * subscribers see only the callback's result.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace TeldaRel.PlatformGame
{
	/// <summary>
	/// プラットフォームゲーム用アカセサ
	/// AndroidならGPGSを使用する。
	/// </summary>
	public class PlatformGameAccessor
    {
		/// <summary>
		/// Reads Social.localUser.authenticated on every access, so the value is current rather
		/// than cached.
		/// </summary>
		public bool IsSignedIn
		{
			get
			{
				return Social.localUser.authenticated;
			}
		}

		/**
		 * サインインする
		 */
		public IObservable<Unit> SignIn()
		{
			if (IsSignedIn)
			{
				// Precondition failures come back as failing observables rather than thrown
				// exceptions.
				return Observable.Throw<Unit>(new PlatformGameException("SignIn Error: Already Singed In", PlatformGameException.ReasonType.AlreadySignedIn));
			}

			//初期化
			GooglePlayGames.PlayGamesPlatform.Activate();

			// The subject starts at null, and the Where below drops that value. Because a
			// BehaviorSubject replays its latest value, a subscriber that arrives after the
			// callback still receives the result.
			var subject = new BehaviorSubject<object>(null);
			Social.localUser.Authenticate((bool success) =>
			{
				if (success)
				{
					subject.OnNext(new object());
				}
				else
				{
					subject.OnError(new PlatformGameException("SignIn Error: Social Api Authentication Error", PlatformGameException.ReasonType.Authentication));
				}
			});

			// First completes the sequence after the single success value.
			return subject.AsObservable()
				.Where(obj => obj != null)
				.AsUnitObservable()
				.First<Unit>();
		}

		/**
		 * サインアウトする
		 */
		public IObservable<Unit> SignOut()
		{
			// The platform check runs before the signed-in check, so a non-Play Games platform
			// reports AndroidPlayGamesPlatform even when signed out.
			var playGamesPlatform = Social.Active as GooglePlayGames.PlayGamesPlatform;
			if (playGamesPlatform == null)
			{
				return Observable.Throw<Unit>(new PlatformGameException("SignOut Error: Android PlayGamesPlatform could not retrieved.", PlatformGameException.ReasonType.AndroidPlayGamesPlatform));
			}

			if (!IsSignedIn) {
                return Observable.Throw<Unit>(new PlatformGameException("SignOut Error: Already Singed Out", PlatformGameException.ReasonType.AlreadySignedOut));
            }

            playGamesPlatform.SignOut();

            // Emits at once after the synchronous SignOut call.
            return Observable.ReturnUnit();
        }

		public void ShowAchievementsUI()
		{
			// Has no sign-in check and goes straight to Social.
			Social.ShowAchievementsUI();
		}

		/**
		 * 実績を解除する
		 */
        public IObservable<Unit> Achieve(string achievementId)
		{
			// Unlocking requires a signed-in user.
			if (!IsSignedIn)
			{
				return Observable.Throw<Unit>(new PlatformGameException("Achieve Error: Not Signed In.", PlatformGameException.ReasonType.Authentication));
            }

			return AchieveAndroid(achievementId);
		}

        public IObservable<IAchievement[]> LoadAchievements()
        {
			if (!IsSignedIn)
			{
				return Observable.Throw<IAchievement[]>(new PlatformGameException("LoadAchievements Error: Not Signed In.", PlatformGameException.ReasonType.Authentication));
			}

			return LoadAchievementsAndroid();
        }

        /**
		 * Android版実績解除
		 */
        private IObservable<Unit> AchieveAndroid(string achievementId) {
			var playGamesPlatform = Social.Active as GooglePlayGames.PlayGamesPlatform;
			if (playGamesPlatform == null)
			{
				return Observable.Throw<Unit>(new PlatformGameException("Achieve Error: Android PlayGamesPlatform could not retrieved.", PlatformGameException.ReasonType.AndroidPlayGamesPlatform));
			}

            // 引数にわたってきたIDがコンソールの実績の/google/achievements/IDと一致してるかどうか
            var achievement = playGamesPlatform.GetAchievement(achievementId);
			if (achievement == null)
            {
				return Observable.Throw<Unit>(new PlatformGameException(string.Format("Achieve Error: Could not find achievementID [{0}]", achievementId), PlatformGameException.ReasonType.AchievementIDNotFound));
            }

            // 既に実績が解除済みだったらエラーを返す
            if (achievement.IsUnlocked)
            {
				return Observable.Throw<Unit>(new PlatformGameException(string.Format("Achieve Error: Already Achieved [{0}]", achievement.Id), PlatformGameException.ReasonType.AchievementAlreadyUnlocked));
            }

			var subject = new BehaviorSubject<object>(null);
			// A progress of 100 marks the achievement as fully complete.
			playGamesPlatform.ReportProgress(achievementId, 100, (bool success) =>
			{
				if (success)
				{
					subject.OnNext(new object());
				}
				else
				{
					subject.OnError(new PlatformGameException(string.Format("Achieve Error: Failed to achieve id [{0}]", achievementId), PlatformGameException.ReasonType.AchievementUnlockFailed));
				}
			});

			return subject.AsObservable()
				.Where(unit => unit != null)
				.AsUnitObservable()
				.First<Unit>();
        }

        private IObservable<IAchievement[]> LoadAchievementsAndroid()
        {
            var playGamesPlatform = Social.Active as GooglePlayGames.PlayGamesPlatform;
            if (playGamesPlatform == null)
            {
                return Observable.Throw<IAchievement[]>(new PlatformGameException("LoadAchievements Error: Android PlayGamesPlatform could not retrieved.", PlatformGameException.ReasonType.AndroidPlayGamesPlatform));
            }

            // This empty array is a sentinel compared by reference. An empty array from the
            // callback is a different instance, so it still passes the filter.
            IAchievement[] defaultAchievementsReference = new IAchievement[] { };
            var subject = new BehaviorSubject<IAchievement[]>(defaultAchievementsReference);
            // This callback reports no failure, so the observable never errors here. If the
            // callback never runs, nothing is emitted.
            playGamesPlatform.LoadAchievements((IAchievement[] achievements) => {
                subject.OnNext(achievements);
            });

            return subject.AsObservable()
                .Where(achievements => achievements != defaultAchievementsReference)
                .First();
        }
	}
}
