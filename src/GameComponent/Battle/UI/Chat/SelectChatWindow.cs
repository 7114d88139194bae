/*
 * Drives the battle chat selection window. Show turns the window on and plays its "Show"
 * animation. A touch on the close handler, wired in Initialize, hides it, and so does any of the
 * six ShowChat calls. Each ShowChat call raises its own event, then disables every button in
 * _buttonList and closes the window; Update turns the buttons back on once DISABLE_TIME seconds
 * have passed on the TimeManager clock. Alongside the chat buttons it keeps a self and an opponent
 * title and detail text for a guardian awakening: SetAwakeningGuardianText fills them,
 * ActivateGuardianTriggerSkillDetail shows them and DeactivateGuardianTriggerSkillDetail clears
 * them. Initialize must run before the close touch has any effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Event = Mana.GameComponent.Common.Event;
using UI = Mana.GameComponent.Common.UI;
using Sound = Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using Mana.GameComponent.Common.UI.UGUICustom.Hyphenation;
using Mana.Framework.GameComponent;
using System;
using Mana.Library;

namespace Mana.GameComponent.Battle.UI.Chat
{
    //------------------------------ SelectChatWindow ------------------------------
    /// <summary>
    /// バトルのチャットウィンドウ
    /// </summary>
    public class SelectChatWindow : GameBehaviour
    {
        #region field: ボタンが無効化されバトルに戻る秒数
        /// <summary>
        /// Cooldown in whole seconds. _HideChatWindow turns it into a TimeSpan, so a tap at
        /// 12:00:00 keeps the buttons off until the clock reads 12:00:03 or later.
        /// </summary>
        private static readonly int DISABLE_TIME = 3;
        #endregion
        #region field
        /// <summary>
        /// アニメーションハンドラ
        /// </summary>
        [SerializeField]
        AnimatorHandler _animatorHandler = null;

        /// <summary>
        /// ウィンドウボタンルート
        /// </summary>
        [SerializeField]
        GameObject _chatWindowRoot = null;

        /// <summary>
        /// チャットウィンドウを閉じるためのタッチハンドラ
        /// </summary>
        [SerializeField]
        ChatCloseTouchHandler _chatCloseTouchHandler = null;

        /// <summary>
        /// ボタンを格納してるつもり
        /// </summary>
        [SerializeField]
        List<Mana.GameComponent.Common.UI.PatternButton> _buttonList = new List<Mana.GameComponent.Common.UI.PatternButton>();

        /// <summary>
        /// 解説文のルート
        /// </summary>
        [SerializeField]
        private GameObject _triggerSkillDetailContainer = null;

        /// <summary>
        /// トリガー用の文章
        /// </summary>
        [SerializeField]
        private Text _selfSkillDetailText = null;
        [SerializeField]
        private Text _opponentSkillDetailText = null;

        /// <summary>
        /// トリガー用のタイトル
        /// </summary>
        [SerializeField]
        private Text _selfSkillTitleText = null;
        [SerializeField]
        private Text _opponentSkillTitleText = null;


        /// <summary>
        /// Cache for the Hyphenation component on _selfSkillDetailText, filled on the first read of
        /// the property below.
        /// </summary>
        private Hyphenation _selfSkillDetailTextHyphenation;
        private Hyphenation _SelfSkillDetailTextHyphenation
        {
            get
            {
                // GetComponent runs only while the cache is null, so later reads reuse the same
                // component. Detail text for each side is set through this component, while titles
                // are written to Text.text.
                if(_selfSkillDetailTextHyphenation == null)
                {
                    _selfSkillDetailTextHyphenation = _selfSkillDetailText.GetComponent<Hyphenation>();
                }
                return _selfSkillDetailTextHyphenation;
            }
        }
        /// <summary>
        /// Same lazy lookup as the self side, for the opponent's detail text.
        /// </summary>
        private Hyphenation _opponentSkillDetailTextHyphenation;
        private Hyphenation _OpponentSkillDetailTextHyphenation
        {
            get
            {
                if(_opponentSkillDetailTextHyphenation == null)
                {
                    _opponentSkillDetailTextHyphenation = _opponentSkillDetailText.GetComponent<Hyphenation>();
                }
                return _opponentSkillDetailTextHyphenation;
            }
        }

        /// <summary>
        /// ボタン効果発動時刻
        /// </summary>
        DateTime _executeTime;

        /// <summary>
        /// 覚醒時のタイトルのテキストキー
        /// </summary>
        private string _awakeGuardianDescriptionTitleTextKey = "BATTLE_SCENE_GUARDIAN_TRIGGER_SKILL_COMMON_TITLE";
        #endregion

        #region event
        /// <summary>
        /// Each event starts with an empty delegate, so ShowChat1 to ShowChat6 can invoke it even
        /// when nothing has subscribed.
        /// </summary>
        public event Action onClickShowChat1 = delegate () { };
        public event Action onClickShowChat2 = delegate () { };
        public event Action onClickShowChat3 = delegate () { };
        public event Action onClickShowChat4 = delegate () { };
        public event Action onClickShowChat5 = delegate () { };
        public event Action onClickShowChat6 = delegate () { };
        #endregion

        #region method
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // チャットウィンドウを閉じる
            _chatCloseTouchHandler.onPointerUp += Hide;
        }

        /// <summary>
        /// チャット選択ウィンドウを表示
        /// </summary>
        public void Show()
        {
            // The GameObject is activated first so the animation starts on an active object.
            CachedGameObject.SetActive(true);
            _animatorHandler.Play("Show", false);
        }

        /// <summary>
        /// チャット選択ウィンドウを閉じる
        /// </summary>
        public void Hide()
        {
            // Also hides all four guardian texts, so the next Show starts with them off. The text
            // contents and _triggerSkillDetailContainer are left as they are.
            CachedGameObject.SetActive(false);
            _selfSkillDetailText.gameObject.SetActive(false);
            _opponentSkillDetailText.gameObject.SetActive(false);
            _selfSkillTitleText.gameObject.SetActive(false);
            _opponentSkillTitleText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Raises the first chat event and then starts the button cooldown. ShowChat2 to ShowChat6
        /// follow the same order with their own events, so subscribers run before the window is
        /// closed.
        /// </summary>
        public void ShowChat1()
        {
            onClickShowChat1();
            _HideChatWindow();
        }

        public void ShowChat2()
        {
            onClickShowChat2();
            _HideChatWindow();
        }

        public void ShowChat3()
        {
            onClickShowChat3();
            _HideChatWindow();
        }

        public void ShowChat4()
        {
            onClickShowChat4();
            _HideChatWindow();
        }

        public void ShowChat5()
        {
            onClickShowChat5();
            _HideChatWindow();
        }

        public void ShowChat6()
        {
            onClickShowChat6();
            _HideChatWindow();
        }

        /// <summary>
        /// 覚醒時のテキストを格納する
        /// </summary>
        /// <param name="descriptionText"></param>
        /// <param name="guardianName"></param>
        /// <param name="isSelf"></param>
        public void SetAwakeningGuardianText(string descriptionText, string guardianName, bool isSelf)
        {
            //守護獣名を表示
            string guardianNameAndTitle = GameSingleton<LocalizationManager>.Instance.GetText(_awakeGuardianDescriptionTitleTextKey) + guardianName;
            
            // The title is the localized text for _awakeGuardianDescriptionTitleTextKey with
            // guardianName appended directly, with no separator. isSelf picks which pair of texts
            // receives the title and the description.
            if (isSelf)
            {
                _selfSkillTitleText.text = guardianNameAndTitle;
                _SelfSkillDetailTextHyphenation.SetText(descriptionText);
            }

            else
            {
                _opponentSkillTitleText.text = guardianNameAndTitle;
                _OpponentSkillDetailTextHyphenation.SetText(descriptionText);
            }
            
            //フルチャット表示の場合、背景も追加する
            if(isSelf && _chatWindowRoot.activeSelf)
            {
                // Only the self side is shown right away, and only while _chatWindowRoot is
                // active. Opponent text is stored and waits for
                // ActivateGuardianTriggerSkillDetail(false).
                ActivateGuardianTriggerSkillDetail(isSelf);
            }
        }

        /// <summary>
        /// フルチャットからの表示の場合は、背景も表示させる
        /// </summary>
        /// <param name="isSelf"></param>
        public void ActivateGuardianTriggerSkillDetail(bool isSelf)
        {
            // Shows one side's title and detail and hides the other side's, so at most one pair is
            // visible at a time. The check reads the Text component's current text, so a side with
            // empty detail falls to the last branch, which only hides the container.
            if (isSelf && _selfSkillDetailText.text != string.Empty)
            {
                _selfSkillTitleText.gameObject.SetActive(true);
                _selfSkillDetailText.gameObject.SetActive(true);

                _opponentSkillTitleText.gameObject.SetActive(false);
                _opponentSkillDetailText.gameObject.SetActive(false);
                _triggerSkillDetailContainer.SetActive(true);
            }
            else if (!isSelf && _opponentSkillDetailText.text != string.Empty)
            {
                _selfSkillTitleText.gameObject.SetActive(false);
                _selfSkillDetailText.gameObject.SetActive(false);

                _opponentSkillTitleText.gameObject.SetActive(true);
                _opponentSkillDetailText.gameObject.SetActive(true);
                _triggerSkillDetailContainer.SetActive(true);
            }
            else
            {
                //表示するテキストが空のとき
                _triggerSkillDetailContainer.SetActive(false);
            }
        }

        /// <summary>
        /// チャットウィンドウの外になったとき呼ばれる
        /// </summary>
        /// <param name="isSelf"></param>
        public void DeactivateGuardianTriggerSkillDetail(bool isSelf)
        {
            // Clears the chosen side's title and detail text. Whether visible UI is also closed
            // depends on whether that side's detail was the one showing.
            if (isSelf)
            {
                _SelfSkillDetailTextHyphenation.SetText(string.Empty);
                _selfSkillTitleText.text = string.Empty;
                if (_selfSkillDetailText.gameObject.activeSelf)
                {
                    // The self side only hides the container and leaves the chat window open.
                    _triggerSkillDetailContainer.SetActive(false);
                }
            }
            else if (!isSelf)
            {
                _OpponentSkillDetailTextHyphenation.SetText(string.Empty);
                _opponentSkillTitleText.text = string.Empty;
                //チャットウィンドウの外になったら閉じちゃう
                if (_opponentSkillDetailText.gameObject.activeSelf)
                {
                    // The opponent side closes the whole window through Hide, which also turns all
                    // four texts off.
                    Hide();
                }
            }
        }
        #endregion

        #region inner
        /// <summary>
        /// ボタンを一定時間無効化してウィンドウを閉じる
        /// </summary>
        private void _HideChatWindow()
        {
            // The deadline is stored before the buttons are disabled, so Update has a valid time
            // to compare against as soon as it sees a disabled button.
            _executeTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime() + new TimeSpan(0, 0, DISABLE_TIME);

            _buttonList.ForEach((button) =>
            {
                button.SetButtonEnabled(false, true);
            });

            // Closing is routed through CoroutineUtil.CallWaitForOneFrame with Hide instead of
            // calling Hide in place.
            CoroutineUtil.CallWaitForOneFrame(Hide);
        }

        /// <summary>
        /// ボタン
        /// </summary>
        private void Update()
        {
            //3秒たったら
            if (_buttonList[0].IsInteractable) return;
            // Only the first button's IsInteractable is read, as the state of the whole list.
            // While that button is enabled nothing happens; while it is disabled, all buttons stay
            // off until the clock reaches _executeTime.
            if (_executeTime > GameSingleton<TimeManager>.Instance.GetCurrentJSTTime()) return;

            // Every button is re-enabled together. After that, the first check ends each frame
            // early for as long as the first button reports interactable.
            _buttonList.ForEach((button) =>
            {
                button.SetButtonEnabled(true, true);
            });
        }
        #endregion
    }
}
