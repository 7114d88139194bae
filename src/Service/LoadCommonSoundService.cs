/*
 * Loads the game's common sound data in three stages, one after another: it updates the audio
 * project from the shared bank list, then from the voice bank list for the chosen language, then
 * loads the common SE, BGM and voice banks. The stages are linked with SelectMany, so each stage
 * starts only after the one before it emits. A timeout is treated as non-fatal: it queues a survey
 * analysis log and emits Unit, so the later stages still run. Any error other than
 * TimeoutException goes on to the subscriber and ends the sequence.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Runtime.InteropServices;
using UniRx;
using UnityEngine;
using Mana.Model.AnalysisLog;
using Mana.GameComponent.Common.Sound;
using TeldaRel;
using DeAL = TeldaRel.DeAL;

namespace Mana.Service
{
    /// <summary>
    /// サウンドマスタ読み込みタスク
    /// </summary>
    public class LoadCommonSoundService
    {
        public static readonly string banksJsonPath = "Sound/Banks.json";               // "Banks.json"へのpath
        public static readonly string voiceBanksJsonPath = "Sound_{0}/VOICE_{0}_Banks.json";    // "__LANG__/VOICE_{0}_Banks.json"へのpath
        private static readonly float TIMEOUT_FOR_UPDATE_PROJECT = 5f;     // プロジェクトデータ更新用タイムアウト閾値.
        private static readonly float TIMEOUT_FOR_LOAD_BANK = 10f;         // バンクロード用タイムアウト閾値.

        /// <summary>
        /// The only reader is LocalizedUpdateProjectCoroutine, where this picks the voice bank list
        /// path.
        /// </summary>
        private SystemLanguage _language = SystemLanguage.Japanese;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadCommonSoundService(SystemLanguage language = SystemLanguage.Japanese)
        {
            _language = language;
        }

				public IObservable<Unit> Execute()
				{
		      // Defer means nothing runs until someone subscribes, and each new subscription
		      // starts all three stages again.
		      return Observable.Defer(()=>
		      {
		         return Observable.ReturnUnit()
		            .Do(_=>{})
		            .SelectMany(_=>UpdateProject())
		            .Do(_=>{})
		            .Do(_=>{})
		            .SelectMany(_=>LocalizedUpdateProject())
		            .Do(_=>{})
		            .Do(_=>{})
		            .SelectMany(_=>LoadBank())
		            .Do(_=>{});
		        });
				}

        /// <summary>
        /// 共通用Banks.jsonデータ更新処理(非同期)
        /// </summary>
        private IObservable<Unit> UpdateProject()
        {
            // The coroutine runs once per subscription, limited to 5 seconds. Catch handles only
            // TimeoutException: it sends the log at once and emits Unit so the next stage can go
            // ahead. A GameException from the coroutine is not caught here.
            return Observable.FromCoroutine<Unit>(
                UpdateProjectCoroutine
            ).Timeout(
                TimeSpan.FromSeconds(TIMEOUT_FOR_UPDATE_PROJECT)
            ).Catch((TimeoutException e)  =>
            {
                AnalysisLogManager.Enqueue(AnalysisLog_SURVEY.Create(AnalysisLog_SURVEY.CHECK_POINT_TYPE.LoadCommonSoundService_UpdateProject));
                AnalysisLogManager.SendQueued();
                return Observable.ReturnUnit();
            });
        }

        /// <summary>
        /// 言語依存用Banks.jsonデータ更新処理(非同期)
        /// </summary>
        private IObservable<Unit> LocalizedUpdateProject()
        {
            return Observable.FromCoroutine<Unit>(
                LocalizedUpdateProjectCoroutine
            ).Timeout(
                TimeSpan.FromSeconds(TIMEOUT_FOR_UPDATE_PROJECT)
            ).Catch((TimeoutException e)  =>
            {
                AnalysisLogManager.Enqueue(AnalysisLog_SURVEY.Create(AnalysisLog_SURVEY.CHECK_POINT_TYPE.LoadCommonSoundService_LocalizedUpdateProject));
                AnalysisLogManager.SendQueued();
                return Observable.ReturnUnit();
            });
        }

        /// <summary>
        /// 共通用Banks.jsonデータ更新処理(非同期)
        /// </summary>
        private IEnumerator UpdateProjectCoroutine(IObserver<Unit> observer) {

            IWaitObject waitObject = DeAL.AudioControlManager.AudioProject.UpdateProject(banksJsonPath);
            // Polls the wait object once per frame; yield return null waits until the next frame.
            while (!waitObject.IsDone)
            {
                if (waitObject.ErrorObj != null)
                {
                    observer.OnError(new GameException());
                }
                yield return null;
            }
            // Emits only after the update is done, which lets the next SelectMany stage in Execute
            // begin.
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        /// <summary>
        /// 言語依存用Banks.jsonデータ更新処理(非同期)
        /// </summary>
        private IEnumerator LocalizedUpdateProjectCoroutine(IObserver<Unit> observer)
        {
            string langStr = LocalizationManager.GetLanguageString(this._language);
            // If the language string were "X", the path becomes "Sound_X/VOICE_X_Banks.json".
            string targetPath = string.Format(voiceBanksJsonPath, langStr);

            IWaitObject waitObject = DeAL.AudioControlManager.AudioProject.UpdateProject(targetPath);
            while (!waitObject.IsDone)
            {
                if (waitObject.ErrorObj != null)
                {
                    observer.OnError(new GameException());
                }
                yield return null;
            }
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        /// <summary>
        /// Bankロード処理
        /// </summary>
        private IObservable<Unit> LoadBank() {
            // Loads SE_Common, then BGM_Common, then VOICE_Common, each only after the one before
            // it emits. Each bank that times out adds its own log entry, and all queued entries
            // are sent once, at the end.
            return Observable.ReturnUnit()
                .SelectMany(_ => _LoadBank(GameAudioManager.BankType.SE_Common, AnalysisLog_SURVEY.CHECK_POINT_TYPE.LoadCommonSoundService_LoadBank_SE_Common))
                .SelectMany(_ => _LoadBank(GameAudioManager.BankType.BGM_Common, AnalysisLog_SURVEY.CHECK_POINT_TYPE.LoadCommonSoundService_LoadBank_BGM_Common))
                .SelectMany(_ => _LoadBank(GameAudioManager.BankType.VOICE_Common, AnalysisLog_SURVEY.CHECK_POINT_TYPE.LoadCommonSoundService_LoadBank_VOICE_Common))
                .Do(_ =>
                {
                    AnalysisLogManager.SendQueued();
                });
        }

        /// <summary>
        /// バンクロード処理内部実装
        /// </summary>
        private IObservable<Unit> _LoadBank(GameAudioManager.BankType bankType, AnalysisLog_SURVEY.CHECK_POINT_TYPE checkPointType)
        {
            // The bank name is the enum member name, so BankType.SE_Common loads "SE_Common". A
            // timeout after 10 seconds only queues the log and emits Unit. Sending the queued logs
            // is left to LoadBank.
            return GameAudioManager.Instance.LoadBank(bankType.ToString())
                .Timeout(TimeSpan.FromSeconds(TIMEOUT_FOR_LOAD_BANK))
                .Catch((TimeoutException e) =>
                {
                    AnalysisLogManager.Enqueue(AnalysisLog_SURVEY.Create(checkPointType));
                    return Observable.ReturnUnit();
                });
        }
    }

}
