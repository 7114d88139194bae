/*
 * Keeps one encrypted record of an online battle in player preferences, so that a result lost to a
 * disconnection can be sent on a later launch. In the battle scene, Put writes the record, and
 * AddErrorInfoToCache marks it as a no-contest when an error is logged there. From the main menu,
 * StartProcess reads the record, rebuilds a BattleInfo from it, checks whether the result may
 * still be sent, hands it to BattleResultSender and shows a modal. Each early exit that drops the
 * record, and a successful send, calls Delete. The record is serialized with JsonUtility,
 * encrypted with AES in CBC mode and stored as Base64.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Mana;
using Mana.Framework;
using Mana.GameComponent.Common.UI;
using Mana.Model.AnalysisLog;
using Mana.Model.Battle;
using PreferenceAccessor;
using System.Security.Cryptography;
using System.Text;
using Mana.Service;
using UnityEngine.SceneManagement;
using Mana.Model.Battle.MissionLog;
using Mana.Service.Battle.Manager;
using Mana.Service.Deck;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Platform;
using Mana.Framework.UI;
using Mana.GameComponent.MainMenu;
using Mana.Framework.Exception;
using Mana.Library.Animation;
using Mana.GameComponent.Common.UI.UGUICustom;
using DG.Tweening;

namespace Mana.GameComponent.MainMenu.Controller
{
    public class BattleResultChecker
    {
        /// <summary>
        /// Flat snapshot of one battle for JSON. dateTime is not written directly; _GetBattleCache
        /// rebuilds it from dateTimeString on every read.
        /// </summary>
        public class ResultCache
        {
            public string sessionId;
            /// <summary>
            /// Holds the BattleType as its numeric value; _CreateBatleInfo casts it back.
            /// </summary>
            public uint type;
            public bool won;
            public uint selfUserId;
            public uint selfGuardianId;
            public uint opponentUserId;
            public uint opponentGuardianId;
            public int selfRate;
            public int opponentRate;
            public string battleMissionLogModelJson;
            /// <summary>
            /// Decimal text of DateTime.ToBinary(), so both the ticks and the kind survive the trip
            /// through the JSON string.
            /// </summary>
            public string dateTimeString;
            public uint eventMatchId;

            /// <summary>
            /// Set only by AddErrorInfoToCache; Put resets it to false.
            /// </summary>
            public bool isNoContest;
            public DateTime dateTime;

            /// <summary>
            /// Put always sets this to true. Rank and event CanSendResult checks receive this flag
            /// and the starting counts, while the arena check uses only the counts.
            /// </summary>
            public bool shouldCheckWinLoseNum;
            public int startingWinNum;
            public int startingLoseNum;

            //パニック情報詳細
            public string logString;    //panic詳細
            /// <summary>
            /// Empty strings in both log fields mean no error has been recorded yet, and
            /// AddErrorInfoToCache records only the first error.
            /// </summary>
            public string logTypeString;    //パニックの種類
        }

        private BattleResultSender _battleResultSender;
        private static readonly string CACHE_NAME = "/BattleCache";
        private BattleServiceManager _serviceManager;
        /// <summary>
        /// AddErrorInfoToCache acts only while one of these scenes is active.
        /// </summary>
        private static string[] _addErrorInfoTargetScene = { "BattleScene" };
        /// <summary>
        /// Builds its own sender and its own initialized service manager; the sender keeps a
        /// separate manager of its own.
        /// </summary>
        public BattleResultChecker()
        {
            _battleResultSender = new BattleResultSender();
            _serviceManager = new BattleServiceManager();
            _serviceManager.Initialize();
        }

        /// <summary>
        /// 復帰時に前回のバトル結果をチェックして不足している場合は送信、モーダル表示する処理を行う
        /// </summary>
        public IObservable<Unit> StartProcess(GameObject commonModalWindow, Transform screenModalCanvasTransform, DateTime nowTime)
        {
            // A missing or unreadable record comes back as null, so there is nothing to resend.
            var result = Get();
            if (result == null)
            {
                return Observable.ReturnUnit();
            }

            // Any leftover record is logged, even one that is discarded right after.
            AnalysisLogManager.Enqueue(AnalysisLog_PVP_ERROR.Create(result));
            AnalysisLogManager.SendQueued();

            // A no-contest record is dropped without sending. The modal opens, but the returned
            // observable completes at once without waiting for it to be closed.
            if (result.isNoContest)
            {
                Delete();
                var noContestTitleKey = "MAIN_MENU_MODAL_DISCONNECTION_RESULT_NOCONTEST_TITLE";
                var noContestBodyKey = "MAIN_MENU_MODAL_DISCONNECTION_RESULT_NOCONTEST_BODY";
                var noContestSubject = new Subject<Unit>();
                _ShowDisconnectionResultModal(commonModalWindow, screenModalCanvasTransform, noContestSubject, noContestTitleKey, noContestBodyKey);
                return Observable.ReturnUnit();
            }

            // A null BattleInfo means the stored mission log JSON could not be parsed, so the
            // record is unusable and is removed.
            var battleInfo = _CreateBatleInfo(result);
            if (battleInfo == null)
            {
                Delete();
                return Observable.ReturnUnit();
            }

            // Each service decides whether the cached result may still be sent. Rank and event
            // checks use the stored battle time, the current time and the starting win/lose
            // counts; arena uses only the counts. A refusal discards the record, and other types
            // fall through and are sent.
            switch (battleInfo.Type)
            {
                case BattleType.RankBattle:
                    if (!_serviceManager.RankMatchService.CanSendResult(result.dateTime, nowTime,
                        result.startingWinNum, result.startingLoseNum, result.shouldCheckWinLoseNum))
                    {
                        Delete();
                        return Observable.ReturnUnit();
                    }
                    break;
                case BattleType.EventBattle:
                    if (!_serviceManager.EventMatchService.CanSendResult(result.dateTime, nowTime,
                        result.startingWinNum, result.startingLoseNum, result.shouldCheckWinLoseNum))
                    {
                        Delete();
                        return Observable.ReturnUnit();
                    }
                    break;
                case BattleType.ArenaBattle:
                    if (!_serviceManager.ArenaMatchService.CanSendResult(result.startingWinNum, result.startingLoseNum))
                    {
                        Delete();
                        return Observable.ReturnUnit();
                    }
                    break;
                default:
                    break;
            }

            // Emits once, when the result modal's button is pressed; the sequence below forwards
            // that emission to the caller.
            Subject<Unit> subject = new Subject<Unit>();

            // The sender receives the cached battle time, not nowTime. The record is deleted as
            // soon as sending succeeds and before the modal is shown, so closing the app while the
            // modal is open does not resend. If sending errors, Do never runs and the record stays
            // for the next launch.
            return Observable.ReturnUnit()
                .SelectMany(_battleResultSender.StartResultSeq(battleInfo, result.won, result.dateTime))
                .Do(_ =>
                {
                    Delete();
                    // A win uses the saved texts and a loss uses the unsaved ones.
                    var titleKey = result.won ? "MAIN_MENU_MODAL_DISCONNECTION_RESULT_SAVED_TITLE" : "MAIN_MENU_MODAL_DISCONNECTION_RESULT_UNSAVED_TITLE";
                    var bodyKey = result.won ? "MAIN_MENU_MODAL_DISCONNECTION_RESULT_SAVED_BODY" : "MAIN_MENU_MODAL_DISCONNECTION_RESULT_UNSAVED_BODY";
                    _ShowDisconnectionResultModal(commonModalWindow, screenModalCanvasTransform, subject, titleKey, bodyKey);
                })
                .SelectMany(subject.AsObservable());
        }

        private void _ShowDisconnectionResultModal(GameObject commonModalWindow, Transform screenModalCanvasTransform, Subject<Unit> subject, string titleKey, string bodyKey)
        {
            // The close callback hides the modal and then signals the subject, which lets the
            // StartProcess sequence continue.
            CommonModalWindow modal = CommonUITools.SpawnPrefab<CommonModalWindow>(commonModalWindow, screenModalCanvasTransform, true);
            modal.Initialize();
            modal.Show(
                GameSingleton<LocalizationManager>.Instance.GetText(titleKey),
                GameSingleton<LocalizationManager>.Instance.GetText(bodyKey),
                CommonModalWindow.ModalType.Alert,
                CommonModalWindow.BodyTextAreaSize.Small,
                () => { modal.Hide(); subject.OnNext(Unit.Default); }
            );
        }

        private BattleInfo _CreateBatleInfo(ResultCache result)
        {
            // The self user takes side 0 and the opponent takes side 1, each with the cached rate
            // and guardian.
            var selfUser = BattleUser.Create(result.selfUserId, new Side(0, result.selfUserId), null, new System.Collections.Generic.Dictionary<BattleUser.OptionalParams, object> {
                { BattleUser.OptionalParams.Rate, new Rate(result.selfRate) }
            });
            var selfGuardian = new GuardianService().CreateById(result.selfGuardianId);
            selfUser.SetGuardian(selfGuardian);

            var opponentUser = BattleUser.Create(result.opponentUserId, new Side(1, result.opponentUserId), null, new System.Collections.Generic.Dictionary<BattleUser.OptionalParams, object> {
                { BattleUser.OptionalParams.Rate, new Rate(result.opponentRate) }
            });
            var opponentGuardian = new GuardianService().CreateById(result.opponentGuardianId);
            opponentUser.SetGuardian(opponentGuardian);

            var missionLogModel = new BattleMissionLogModel();
            // Any failure while parsing the mission log returns null instead of throwing.
            try
            {
                missionLogModel.FromJSON(result.battleMissionLogModelJson);
            }
            catch (Exception)
            {
                return null;
            }

            // Only the self side, the type and the starting win/lose counts come from the cache
            // here; the other arguments are fixed zero, empty, null or Manual values. The event
            // match id is set separately on the next line.
            var battleInitParam = BattleInitParam.CreateBattleInitParam(selfUser, opponentUser, selfUser.Side, (BattleType)result.type, 0, string.Empty, string.Empty,
                                                0, string.Empty, AILogicType.Manual, 0, null, null,
                                                null, false, result.startingWinNum, result.startingLoseNum,0,0);
            battleInitParam.SetEventMatchId(result.eventMatchId);

            var battleInfo = new BattleInfo();
            battleInfo.InitializeBattleDataByBattleInitParam(battleInitParam, missionLogModel);
            return battleInfo;
        }

        //Battleシーンで使用
        public void Put(BattleInfo battleInfo, bool won)
        {
            // Passes DateTime.MinValue, so this overload depends on an existing record to supply
            // the time; with no record, the assertion below fails.
            Put(battleInfo, won, DateTime.MinValue);
        }

        //Mainシーン(モーダル)で使用
        public void Put(BattleInfo battleInfo, bool won, DateTime nowTime)
        {
            // Battles other than rank, event and arena are never cached.
            if(!_NeedResultCache(battleInfo))
            {
                return;
            }
            // When a record exists, its stored time replaces nowTime, so the first recorded time
            // is kept. Every other field, including the no-contest flag and the log text, is
            // overwritten.
            var resultCache = Get();
            if (resultCache != null)
            {
                //Putを複数回呼ぶことはユースケース上存在しない
                nowTime = resultCache.dateTime;
            }
            else
            {
                MANA_ASSERT.IsFalse(nowTime == DateTime.MinValue, Mana.Model.Config.ErrorCode.INVALID_PARAMETERS);    //Mainシーンからの呼び出しはDataTimeには有効が値が入る保障はないのでここでチェック

                resultCache = new ResultCache();
            }
                
            resultCache.sessionId = battleInfo.BattleUniqueId;
            resultCache.type = (uint)battleInfo.Type;
            resultCache.selfUserId = battleInfo.SelfUser.UserId;
            resultCache.selfGuardianId = battleInfo.SelfUser.InitialGuardian.GuardianModel.ID;
            resultCache.opponentUserId = battleInfo.OpponentUser.UserId;
            resultCache.opponentGuardianId = battleInfo.OpponentUser.InitialGuardian.GuardianModel.ID;
            resultCache.selfRate = battleInfo.SelfUser.Rate.Value;
            resultCache.opponentRate = battleInfo.OpponentUser.Rate.Value;
            resultCache.battleMissionLogModelJson = battleInfo.BattleMissionLogModel.ToJSON();
            resultCache.eventMatchId = battleInfo.EventMatchId;
            resultCache.won = won;
            resultCache.dateTimeString = nowTime.ToBinary().ToString();

            resultCache.shouldCheckWinLoseNum = true;
            resultCache.startingWinNum = battleInfo.SelfStartingWinNum;
            resultCache.startingLoseNum = battleInfo.SelfStartingLoseNum;

            // Rewriting clears any no-contest mark and error text that AddErrorInfoToCache had
            // stored.
            resultCache.isNoContest = false;

            resultCache.logString = string.Empty;
            resultCache.logTypeString = string.Empty;

            _WriteBattleCache(resultCache);
        }

        /// <summary>
        /// Static, so it needs no instance. Example: with a record whose log fields are empty, a
        /// call with LogType.Exception sets isNoContest and stores "Exception". A second call finds
        /// isNoContest already set and changes nothing.
        /// </summary>
        public static void AddErrorInfoToCache(string logString, LogType logType)
        {
            if (!_IsAddErrorInfoTargetScene())
            {
                return;
            }
            var resultCache = _GetBattleCache();
            if(resultCache != null && !resultCache.isNoContest && resultCache.logString == string.Empty && resultCache.logTypeString == string.Empty)
            {
                resultCache.isNoContest = true;
                resultCache.logString = logString;
                resultCache.logTypeString = Enum.GetName(typeof(LogType), logType);
                _WriteBattleCache(resultCache);
            }
        }

        private static bool _IsAddErrorInfoTargetScene()
        {
            var scene = SceneManager.GetActiveScene();
            return _addErrorInfoTargetScene.Contains(scene.name);
        }

        private bool _NeedResultCache(BattleInfo battleInfo)
        {
            return battleInfo.Type == BattleType.RankBattle || battleInfo.Type == BattleType.EventBattle || battleInfo.Type == BattleType.ArenaBattle;
        }

        /// <summary>
        /// Each call reads and decrypts the preference again; nothing is held in memory.
        /// </summary>
        public ResultCache Get()
        {
            return _GetBattleCache();
        }

        /// <summary>
        /// Writes and saves at once, so the record persists even if the app is killed right after.
        /// </summary>
        private static void _WriteBattleCache(ResultCache resultCache)
        {
            PreferenceAccessor.PreferenceAccessor.Instance.SetString(Mana.Model.Config.BATTLE_CACHE_KEY, _Encrypt(JsonUtility.ToJson(resultCache)));
            PreferenceAccessor.PreferenceAccessor.Instance.Save();
        }

        /// <summary>
        /// Any failure in decrypting, parsing or converting the time returns null. A parse result
        /// of null also ends here, because reading its dateTimeString throws and is caught.
        /// </summary>
        private static ResultCache _GetBattleCache()
        {
            ResultCache resultCache = null;
            try
            {
                resultCache = JsonUtility.FromJson<ResultCache>(_Decrypt(PreferenceAccessor.PreferenceAccessor.Instance.GetString(Mana.Model.Config.BATTLE_CACHE_KEY, string.Empty)));

                resultCache.dateTime = DateTime.FromBinary(System.Convert.ToInt64(resultCache.dateTimeString));
            }
            catch (Exception)
            {
                return null;
            }
            return resultCache;
        }

        /// <summary>
        /// Overwrites the record with the encrypted form of a null snapshot instead of removing the
        /// preference key.
        /// </summary>
        public void Delete()
        {
            _WriteBattleCache(null);
        }

        /// <summary>
        /// Builds a new AES (Rijndael) cipher on each call, with block and key sizes from config
        /// and the key and IV taken as the UTF-8 bytes of config strings. Encryption and decryption
        /// both come through here, so their settings always match.
        /// </summary>
        private static RijndaelManaged _GenarateRijndaeManaged()
        {
            var rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.BlockSize = Mana.Model.Config.BATTLE_CACHE_AES_BLOCK_SIZE;
            rijndaelManaged.KeySize = Mana.Model.Config.BATTLE_CACHE_AES_KEY_SIZE;
            rijndaelManaged.IV = Encoding.UTF8.GetBytes(Mana.Model.Config.BATTLE_CACHE_AES_IV);
            rijndaelManaged.Key = Encoding.UTF8.GetBytes(Mana.Model.Config.BATTLE_CACHE_AES_KEY);
            rijndaelManaged.Mode = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.PKCS7;
            return rijndaelManaged;
        }

        private static string _Encrypt(string code)
        {
            var rijndaelManaged = _GenarateRijndaeManaged();
            // Plaintext is encoded as UTF-16 (Encoding.Unicode), and _Decrypt decodes with the
            // same encoding.
            var bytes = Encoding.Unicode.GetBytes(code);
            using (var encryptor = rijndaelManaged.CreateEncryptor())
            {
                var encrypted = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                return System.Convert.ToBase64String(encrypted);
            }
        }

        /// <summary>
        /// Returns an empty string on bad Base64, a wrong key or bad padding, so the caller sees a
        /// parse failure instead of an exception from here.
        /// </summary>
        private static string _Decrypt(string code)
        {
            var rijndaelManaged = _GenarateRijndaeManaged();
            try
            {
                var encrypted = System.Convert.FromBase64String(code);
                using (var decryptor = rijndaelManaged.CreateDecryptor())
                {
                    var bytes = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
                    return Encoding.Unicode.GetString(bytes);
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
