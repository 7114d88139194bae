/*
 * Shows a guardian's chat balloon with its text and a voice line. This covers chats the player
 * picks, chats from the opponent, and automatic chats on battle events. Picked chats are looked up
 * by guardian id in the master data, while automatic chats use the guardian set by Initialize or
 * ChangeGuardian. Initialize must run before any Show, because it loads the repository and the
 * preference for showing opponent chats. Each Show returns an AnimationResult that completes when
 * the balloon animation ends; the caller's callback runs earlier, at the speakEnd animation event.
 */
using System;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using UnityEngine;
using UnityEngine.UI;
using Mana.Library;

namespace Mana.GameComponent.Battle.UI.Chat
{
    public class ChatBalloon : GameBehaviour
    {
        /// <summary>
        /// オートチャットのタイプ
        /// </summary>
        public enum AutoChatType
        {
            /// <summary>
            /// Values 21 to 26 are kept apart from the select chat ids 11 to 16.
            /// </summary>
            Opening         = 21, // 戦闘開始
            Lose            = 22, // 負け
            LargeDamage     = 23, // 大ダメージ
            Thingking       = 24, // 探し物
            UseGuardianPower= 25, // ガーディアンパワーを使ったとき
            Crisis          = 26, // リーダー撃破時
        }

        /// <summary>
        /// The chat ids the six select-chat buttons send, in button order (the SelectChatType values).
        /// </summary>
        public static class ChatType
        {
            public const int GUARDIAN_CHAT_1 = (int)SelectChatType.Greeting;
            public const int GUARDIAN_CHAT_2 = (int)SelectChatType.WellPlayed;
            public const int GUARDIAN_CHAT_3 = (int)SelectChatType.Provoke;
            public const int GUARDIAN_CHAT_4 = (int)SelectChatType.Thanks;
            public const int GUARDIAN_CHAT_5 = (int)SelectChatType.Oops;
            public const int GUARDIAN_CHAT_6 = (int)SelectChatType.Surprise;
        }

        /// <summary>
        /// 選択チャットのタイプ
        /// </summary>
        public enum SelectChatType
        {
            Greeting        = 11, //  よろしく!!
            WellPlayed      = 12, // いい調子！
            Provoke         = 13, // やっつけろ!
            Thanks          = 14, // ありがとう
            Oops            = 15, // ざんね～ん
            Surprise        = 16, // 今のだめ～
        }

        enum _ChatBalloonAnimationName
		{
			Show,
		}

		[SerializeField]
		Text _chatText;

		AnimatorHandler _animatorHandler;

		/// <summary>
		/// Set by the first Opening auto chat, so the opening line plays at most once for each
		/// balloon instance.
		/// </summary>
		bool _isOpeningChatShowed = false;

		Mana.Model.Battle.Guardian _guardian;
        GuardianRepository _guardianRepository;

        PreferenceAccessor.IPreferenceAccessor _pref;

        /// <summary>
        /// Stays true until Initialize reads the stored preference, and decides whether opponent
        /// messages are shown.
        /// </summary>
        bool _isOpponentMessageOn = true;

        void Awake()
		{
			// Show needs this AnimatorHandler, and it is only fetched in Awake, so Show must not
			// run before Awake.
			_animatorHandler = GetComponent<AnimatorHandler>();
		}

	    public void Initialize(Mana.Model.Battle.Guardian guardian)
	    {
	        _pref = PreferenceAccessor.PreferenceAccessor.Instance;

            _guardian = guardian;
	        _guardianRepository = GuardianRepository.GetRepository();

	        // A missing preference counts as enabled.
	        _isOpponentMessageOn = _pref.GetBool(PlayerPreferenceKey.BattleChatEnabled.ToString(), true);
	    }

        /// <summary>
        /// Swaps only the guardian used by auto chats; the opening-shown flag is kept.
        /// </summary>
        public void ChangeGuardian(Mana.Model.Battle.Guardian guardian)
        {
            _guardian = guardian;
        }

        /// <summary>
        /// Read-only view of the flag that SetOpponentMessageEnabled changes.
        /// </summary>
        public bool IsOpponenetMessageOn
        {
            get { return _isOpponentMessageOn; }
        }

        public void SetOpponentMessageEnabled(bool isOpponentMessageOn)
        {
            _isOpponentMessageOn = isOpponentMessageOn;

            // Written and saved at once, so the next Initialize reads this choice.
            _pref.SetBool(PlayerPreferenceKey.BattleChatEnabled.ToString(), _isOpponentMessageOn);
            _pref.Save();
        }

        /// <summary>
        /// 選択チャット表示
        /// </summary>
        /// <param name="guardianId">ガーディアンID</param>
        /// <param name="chatId">チャットID</param>
        /// <param name="callback">チャットの吹き出し表示終了時に呼ばれるコールバック（吹き出しが閉じる前に呼ばれる）</param>
        public AnimationResult Show(
            uint guardianId, 
            int chatId, 
            Action callback = null, 
            bool isOpponentMessage = false)
        {
            // The guardian is taken from guardianId rather than from _guardian, so it can differ
            // from the one set by Initialize.
            GuardianModel guardianModel = _guardianRepository.CreateById(guardianId);

            // chatId is parsed from its decimal text. Enum.Parse accepts any integer, so 13 gives
            // Provoke, while an undefined id such as 99 passes here and reaches the assert in the
            // lookup methods.
            SelectChatType selectChatType = (SelectChatType) Enum.Parse(typeof (SelectChatType), chatId.ToString());

            string message = GetSelectChatMessage(guardianModel, selectChatType);

            string voiceName = GetSelectChatVoiceSoundName(guardianModel, selectChatType);

            string bankName = GetBankNameByGuardian(guardianModel);

            return Show(message, bankName, voiceName, callback, isOpponentMessage);
        }


        /// <summary>
        /// チャットバルーンの表示
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="bankName">バンク名</param>
        /// <param name="soundEventName">サウンドイベント名</param>
        public AnimationResult Show(
            string message, 
            string bankName, 
            string soundEventName,
            Action callback = null,
            bool isOpponentMessage = false)
        {
            var result = new AnimationResult();

            // A hidden opponent message still runs the callback and completes the result at once,
            // so callers waiting on either one are not left waiting.
            if (isOpponentMessage && !_isOpponentMessageOn)
            {
                CallbackUtil.Run(callback);
                result.Done();
                return result;
            }

            CachedGameObject.SetActive(true);

            _chatText.text = message;

            // 音声再生
            GameAudioManager.Instance.PlayVoice(GameAudioManager.BankType.VOICE_Common, soundEventName);

            // The callback runs on the speakEnd animation event, before the balloon closes. The
            // result completes, and the object deactivates, only when the whole animation
            // finishes.
            _animatorHandler.Play(
                _ChatBalloonAnimationName.Show.ToString(),
                (eventName) =>
                {
                    if (eventName == "speakEnd")
                    {
                        CallbackUtil.Run(callback);
                    }
                },
                () =>
                {
                    result.Done();
                    CachedGameObject.SetActive(false);
                }, false);

            return result;
        }

        public string GetBankNameByGuardian(GuardianModel guardianModel)
        {
            var allianceId = guardianModel.AllianceId;

            // The alliance id is placed between VOICE_ and 00, so alliance 3 gives VOICE_300.
            string bankName = "VOICE_" + allianceId + "00";

            return bankName;
        }


        /// <summary>
        /// Select chat types map to numbered chat fields out of enum order: Greeting 1, Oops 2,
        /// Provoke 3, Surprise 4, Thanks 5, WellPlayed 6. An unknown type asserts and returns an
        /// empty string.
        /// </summary>
        public string GetSelectChatMessage(GuardianModel guardianModel, SelectChatType selectChatType)
        {
            string message = string.Empty;
            switch (selectChatType)
            {
                case SelectChatType.Greeting:
                    message = guardianModel.Chat1Message;
                    break;
                case SelectChatType.Oops:
                    message = guardianModel.Chat2Message;
                    break;
                case SelectChatType.Provoke:
                    message = guardianModel.Chat3Message;
                    break;
                case SelectChatType.Surprise:
                    message = guardianModel.Chat4Message;
                    break;
                case SelectChatType.Thanks:
                    message = guardianModel.Chat5Message;
                    break;
                case SelectChatType.WellPlayed:
                    message = guardianModel.Chat6Message;
                    break;
                default:
                    MANA_ASSERT.Fail(Model.Config.ErrorCode.NOT_IMPLEMENTED,
                        "Invalid selectChatType : "+selectChatType.ToString());
                    break;
            }

            return message;
        }

        /// <summary>
        /// Uses the same type-to-number mapping as GetSelectChatMessage, so text and voice stay
        /// paired; an unknown type asserts and returns an empty string.
        /// </summary>
        public string GetSelectChatVoiceSoundName(GuardianModel guardianModel, SelectChatType selectChatType)
        {
            string voiceName = string.Empty;
            switch (selectChatType)
            {
                case SelectChatType.Greeting:
                    voiceName = guardianModel.Chat1MessageVoiceName;
                    break;
                case SelectChatType.Oops:
                    voiceName = guardianModel.Chat2MessageVoiceName;
                    break;
                case SelectChatType.Provoke:
                    voiceName = guardianModel.Chat3MessageVoiceName;
                    break;
                case SelectChatType.Surprise:
                    voiceName = guardianModel.Chat4MessageVoiceName;
                    break;
                case SelectChatType.Thanks:
                    voiceName = guardianModel.Chat5MessageVoiceName;
                    break;
                case SelectChatType.WellPlayed:
                    voiceName = guardianModel.Chat6MessageVoiceName;
                    break;
                default:
                    MANA_ASSERT.Fail(Model.Config.ErrorCode.NOT_IMPLEMENTED,
                        "Invalid selectChatType : " + selectChatType.ToString());
                    break;
            }

            return voiceName;
        }

        /// <summary>
        /// オートチャットを表示する
        /// </summary>
        /// <param name="autoChatType">オートチャットタイプ</param>
        /// <param name="callback">吹き出しが消える前に呼ばれるコールバック引数</param>
		public AnimationResult ShowAutoChat(AutoChatType autoChatType, Action callback = null)
		{
			GuardianModel guardianModel = _guardian.GuardianModel;

			var bankName = GetBankNameByGuardian(_guardian.GuardianModel);

			// Auto chats map to numbered fields as Opening 1, Lose 2, LargeDamage 3,
			// UseGuardianPower 4, Thingking 5, Crisis 6, not by enum value. They call Show without
			// the opponent flag, so the opponent-message setting never hides them.
			switch (autoChatType)
			{
				case AutoChatType.Opening:
					// A repeat Opening request shows nothing and does not run the callback.
					if (_isOpeningChatShowed)
					{
						//有効なチャットIDが見つからない場合は何もせずに返却
						return new AnimationResult();
					}

                    _isOpeningChatShowed = true;
					return Show(guardianModel.AutoChat1Message, bankName, guardianModel.AutoChat1MessageVoiceName, callback);

				case AutoChatType.Lose:
					return Show(guardianModel.AutoChat2Message, bankName, guardianModel.AutoChat2MessageVoiceName, callback);

				case AutoChatType.LargeDamage:
					return Show(guardianModel.AutoChat3Message, bankName, guardianModel.AutoChat3MessageVoiceName, callback);

				case AutoChatType.UseGuardianPower:
					return Show(guardianModel.AutoChat4Message, bankName, guardianModel.AutoChat4MessageVoiceName, callback);

				case AutoChatType.Thingking:
					return Show(guardianModel.AutoChat5Message, bankName, guardianModel.AutoChat5MessageVoiceName, callback);

				case AutoChatType.Crisis:
					return Show(guardianModel.AutoChat6Message, bankName, guardianModel.AutoChat6MessageVoiceName, callback);
			}

			// Reached only for a value outside the six cases, such as a cast integer; it asserts
			// and returns a new result.
			MANA_ASSERT.Fail(Model.Config.ErrorCode.NOT_IMPLEMENTED, string.Empty);

			return new AnimationResult();
		}
	}
}
