/*
 * Links in-game missions to platform achievements through a PlatformGameAccessor. SignIn runs the
 * callback at once when already signed in. Otherwise it signs in, records the first success in
 * preferences and then runs the callback, or runs errorCallback on a platform failure.
 * SyncAchievements maps achieved missions to achievement keys through a lazily built dictionary,
 * loads the platform's completed achievements and unlocks each key not yet among them. Platform
 * errors during loading and unlocking are replaced with empty or default values, so they do not
 * stop a sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeldaRel.PlatformGame;
using TeldaRel.Reactive.Core;
using Mana.Framework.GameComponent;
using Mana.Library;
using Mana.Repository.MasterData;
using Mana.Scene.Mission.Manager;
using UniRx;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Mana.GameComponent.Platform
{
    public class PlatformAchievementManager : GameSingleton<PlatformAchievementManager>
    {
        /// <summary>
        /// Maps mission ids to achievement keys. It stays null until first needed, then is built
        /// once and reused.
        /// </summary>
        private Dictionary<uint, string> _missionAchievementKeyDictionary;

        private readonly PlatformGameAccessor _platformGameAccessor = new PlatformGameAccessor();

        public bool IsSignedIn
        {
            get { return _platformGameAccessor.IsSignedIn; }
        }

        public void OpenAchievement(Action errorCallback)
        {
            SignIn(() =>
            { 
                // The achievements UI is shown only after a successful sign-in. On failure, only
                // errorCallback runs.
                _platformGameAccessor.ShowAchievementsUI();
            }, errorCallback);
        }

        public void SignIn(Action callback = null, Action errorCallback = null)
        {
            if (IsSignedIn)
            {
                CallbackUtil.Run(callback);
            }
            else
            {
                // Every PlatformGameException is swallowed and turned into an empty sequence, so
                // the stream completes after the error callback instead of failing.
                IDisposable disposable = _platformGameAccessor.SignIn()
                    .CatchIf<Unit, PlatformGameException>((Predicate<PlatformGameException>) (e => true),
                        (Func<PlatformGameException, IObservable<Unit>>) (e =>
                        {
                            CallbackUtil.Run(errorCallback);
                            return Observable.Empty<Unit>();
                        })).Subscribe<Unit>((Action<Unit>) (_ =>
                        {
                            PreferenceAccessor.IPreferenceAccessor instance = PreferenceAccessor.PreferenceAccessor.Instance;
                            string str = PlayerPreferenceKey.PlatformSignedIn.ToString();
                            // The PlatformSignedIn flag is written and saved only the first time,
                            // so later sign-ins skip the save.
                            if (!instance.GetBool(str, false))
                            {
                                instance.SetBool(str, true);
                                instance.Save();
                            }
                            CallbackUtil.Run(callback);
                        }));
            }
        }

        public void SyncAchievements()
        {
            // Without a sign-in, nothing is loaded or unlocked.
            if (!IsSignedIn)
            {
                return;
            }
            // Keys are taken from the current mission state before the platform list is loaded.
            var platformAchievementKeyList = SearchAchievementKeyListByAchievedMission();
            // If loading fails, the completed list is empty and every mapped key is sent to
            // _Achieve. The warning is logged once for each value the unlock calls emit.
            IDisposable disposable =
                LoadAchievedItems()
                    .SelectMany(o => platformAchievementKeyList.Where(key => !_ContainsKey(key, o)).ToList())
                    .SelectMany(key => _Achieve(key))
                    .Subscribe(_ => { Debug.LogWarning("プラットフォームの実績達成処理が完了しました"); });
        }

        public List<string> SearchAchievementKeyListByAchievedMission()
        {
            var userMissionCollection = MissionManager.Instance.UserMissionCollection;
            // Before missions are loaded there is nothing to map, so the result is an empty list.
            if (userMissionCollection == null)
            {
                return new List<string>();
            }
            
            var achievedMissionList = userMissionCollection.AchievedList.ToList();
            
            var missionKeyDictionary = _CreateOrGetMissionAchievementKeyDictionary();
            // Achieved missions with no achievement key in the dictionary are dropped.
            var missionAchievementKeyList = achievedMissionList
                .Where(model => missionKeyDictionary.ContainsKey(model.MissionID))
                .Select(model => missionKeyDictionary[model.MissionID])
                .ToList();
            return missionAchievementKeyList;
        }

        private Dictionary<uint, string> _CreateOrGetMissionAchievementKeyDictionary()
        {
            if (_missionAchievementKeyDictionary == null)
            {
                _missionAchievementKeyDictionary = new VariousRepository().CreateMissionAchievementKeyDictionary();
            }

            return _missionAchievementKeyDictionary;
        }

        private bool _ContainsKey(string key, IAchievement[] achievementList)
        {
            // Requires an exact, case-sensitive match between the platform id and the key.
            return achievementList
                .Any(achievement => achievement.id.Equals(key));
        }

        public IObservable<IAchievement[]> LoadAchievedItems()
        {
            // A failed load becomes an empty array, and only completed achievements are passed on,
            // so callers treat uncompleted ones as missing.
            return _platformGameAccessor.LoadAchievements()
                .CatchIf<IAchievement[], PlatformGameException>((Predicate<PlatformGameException>) (e => true),
                    (Func<PlatformGameException, IObservable<IAchievement[]>>) (e => Observable.Return<IAchievement[]>(new IAchievement[0])))
                .Select(achievements => achievements.Where(achievement => achievement.completed).ToArray());
        }

        private IObservable<Unit> _Achieve(string achievementKey)
        {
            Debug.LogWarning("##### プラットフォームのアチーブメントを達成済にします: " + achievementKey);

            // A failed unlock becomes a single Unit, so one failing key does not end the whole
            // sync.
            return _platformGameAccessor.Achieve(achievementKey)
                .CatchIf((Predicate<PlatformGameException>)(e => true),
                    (Func<PlatformGameException, IObservable<Unit>>)(e => Observable.Return<Unit>(Unit.Default)));
        }
    }
}
