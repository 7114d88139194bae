/*
 * Runs the private-match room modal as a small state machine with four panels: create-or-join
 * buttons, a wait after creating, six-digit number entry, and a wait after joining.
 * ChangeModalState records the state, shows only that state's panel and turns the back key off
 * while waiting. Each button handler acts only in the state that owns its button, switches state
 * first and then raises an event for the caller. The last joined room number is kept in
 * preferences and prefilled the next time number entry opens.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using PreferenceAccessor;

using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.UI;
using Mana.Library;

namespace Mana.GameComponent.Casual.UI.PrivateMatch
{
    /// <summary>
    /// プライベートマッチルーム作成モーダルウインドウ
    /// </summary>
    public class RoomCreateModalWindow : ModalWindow
    {
        #region EnumList
        /// <summary>
        /// Init, Matched and JoinRoomError have no case in ChangeModalState, so switching to them
        /// only records the state and re-enables the back key, leaving the visible panel unchanged.
        /// </summary>
        public enum RoomCreateModalState
        {
            Init,
            Top,
            CreateRoomWaiting,
            RoomNumberInputing,
            JoinRoomWaiting,
            Matched,
            JoinRoomError,
        }
        #endregion
        #region EventListener
        /// <summary>
        /// Each event starts with an empty delegate, so Invoke has a target even with no
        /// subscribers.
        /// </summary>
        public event Action onRoomCreateClicked = delegate { };
        public event Action onRoomJoinClicked = delegate { };
        public event Action<string> onRoomNumberInput = delegate { };
        public event Action<string> onJoinRoomError = delegate { };
        #endregion
        #region Consts
        /// <summary>
        /// Exact length ClickRoomNumberEnd requires, also inserted into the invalid-digit message.
        /// </summary>
        private const int ROOM_NUMBER_DIGIT = 6;
        #endregion
        #region UnityEditor参照用
        [SerializeField]
        private GameObject _roomCreateBaseObject;
        [SerializeField]
        private GameObject _roomCreateWaitObject;
        [SerializeField]
        private GameObject _roomNumberInputObject;
        [SerializeField]
        private GameObject _roomJoinWaitObject;
        [SerializeField]
        private InputField _roomNumberInputField;
        #endregion

        #region Private Fields

        private char[] _IntegerCharacters = "0123456789".ToCharArray();

        private RoomCreateModalState _currentState;

        /// <summary>
        /// The join flow writes the typed number through this store and reads it back to prefill
        /// the input.
        /// </summary>
        private PreferenceAccessor.IPreferenceAccessor _prefs = PreferenceAccessor.PreferenceAccessor.Instance;

        private const string PREFS_ROOM_NUMBER_KEY = "_PrivateMatchLastTypeRoomNumber";

        #endregion
        #region Public method

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            _roomNumberInputField.onValidateInput += _Validate;
        }
  
        public override void Show()
        {
            // The state is set to Top before the base window opens, so the top panel is already
            // the only active one when the window appears.
            this.ChangeModalState(RoomCreateModalState.Top);
            base.Show();
        }

        public void ChangeModalState(RoomCreateModalState modalState)
        {
            this._currentState = modalState;
            // The back key is turned on for every state first; only the two waiting states turn it
            // off again, so leaving a waiting state restores it.
            GameSingleton<BackKeyManager>.Instance.SetBackKeyEnabledByFunction(true);
            switch (modalState)
            {
                case RoomCreateModalState.Top:
                    this._HideAllBaseObject();
                    this._roomCreateBaseObject.SetActive(true); 
                    break;
                case RoomCreateModalState.CreateRoomWaiting:
                    GameSingleton<BackKeyManager>.Instance.SetBackKeyEnabledByFunction(false);
                    this._HideAllBaseObject();
                    this._roomCreateWaitObject.SetActive(true);
                    GameSingleton<TouchGuardManager>.Instance.Clear();
                    break;
                case RoomCreateModalState.RoomNumberInputing:
                    this._HideAllBaseObject();
                    this._roomNumberInputObject.SetActive(true);
                    GameSingleton<TouchGuardManager>.Instance.Clear();
                    break;
                case RoomCreateModalState.JoinRoomWaiting:
                    //入室時はここで番号記憶
                    this._prefs.SetString(PREFS_ROOM_NUMBER_KEY, this._roomNumberInputField.text);
                    GameSingleton<BackKeyManager>.Instance.SetBackKeyEnabledByFunction(false);
                    this._HideAllBaseObject();
                    this._roomJoinWaitObject.SetActive(true);
                    GameSingleton<TouchGuardManager>.Instance.Clear();
                    break;
            }
        }

        
        private void _HideAllBaseObject()
        {
            this._roomCreateBaseObject.SetActive(false);
            this._roomCreateWaitObject.SetActive(false);
            this._roomNumberInputObject.SetActive(false);
            this._roomJoinWaitObject.SetActive(false);
        }
        #endregion

        #region InputFieldFilter
        // InputField 内容が変更される前に呼び出されるバリデータ関数
        //   text: 現在の入力フィールド内容
        //   charIndex: 追加される文字の位置
        //   addedChar: 入力フィールドに挿入される文字
        //   @return: 入力フィールドに挿入される文字
        // Filter 1 use OnValidateInput
        private char _Validate(string input, int charIndex, char addedChar)
        {
            // Returning '\0' makes the Unity InputField drop the character; typing "a" after "12"
            // leaves "12".
            if (_IntegerCharacters.Contains(addedChar))
            {
                // 数値入力可能
                return addedChar;
            }
            else
            {
                // 数値以外の入力禁止
                return '\0'; //empty
            }
        }
        #endregion

        #region Button operation
        public void ClickRoomCreateButton()
        {
            // Presses outside Top are ignored, such as a second tap after the state has already
            // moved to CreateRoomWaiting.
            if (this._currentState == RoomCreateModalState.Top)
            {
                // The state changes before the event is raised, so listeners already see
                // CreateRoomWaiting with the back key off.
                this.ChangeModalState(RoomCreateModalState.CreateRoomWaiting);
                CallbackUtil.Run(onRoomCreateClicked);
            }
        }
        public void ClickRoomJoinButton()
        {
            if (this._currentState == RoomCreateModalState.Top)
            {
                string beforeRoomNumber = this._prefs.GetString(PREFS_ROOM_NUMBER_KEY, string.Empty);
                // PlayerPrefsに入室時の番号を保存すれば、プライベートマッチページに電卓型UIの候補文字として表示出来る
                this._SetRoomNumberInputField(beforeRoomNumber);
                this.ChangeModalState(RoomCreateModalState.RoomNumberInputing);
                CallbackUtil.Run(onRoomJoinClicked);        
            }
        }

        private void _SetRoomNumberInputField(string roomNumber)
        {
            // A characterLimit of 0 means no limit, so the stored text is assigned without being
            // cut to the field's limit; the old limit is restored right after.
            int tempLimit = this._roomNumberInputField.characterLimit;
            this._roomNumberInputField.characterLimit = 0;
            this._roomNumberInputField.text = roomNumber;
            this._roomNumberInputField.characterLimit = tempLimit;
        }

        public void ClickRoomNumberEnd()
        {
            if (this._currentState == RoomCreateModalState.RoomNumberInputing)
            {
                string roomNumber = this._roomNumberInputField.text;
                // Only length is checked here. For example, "12345" raises the error event with 6
                // in the message, and the modal stays in RoomNumberInputing.
                if (roomNumber.Length != ROOM_NUMBER_DIGIT)
                {
                    string errorMessage = GameSingleton<LocalizationManager>.Instance.GetText("CASUAL_SCENE_ROOM_NUMBER_INVALID_DIGIT", ROOM_NUMBER_DIGIT);
                    onJoinRoomError.Invoke(errorMessage);
                    return;
                }
                this.ChangeModalState(RoomCreateModalState.JoinRoomWaiting);
                onRoomNumberInput.Invoke(roomNumber);
            }
        }

        #endregion
    }
}
