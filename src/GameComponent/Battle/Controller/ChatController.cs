/*
 * Manages guardian chat in battle: a chat balloon for each side, a select-chat window that sends
 * one of six chats for the local guardian, and auto chats. Initialize wires the balloons, the
 * window's six buttons and pointer-up handlers on both field guardians. The window opens from the
 * player's own guardian whenever HasGuardianChat is set, and from the opponent's guardian only
 * while the opponent's guardian trigger skill detail is active. It also tracks whether the Crisis
 * auto chat has been shown for each side.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI.Chat;
using Mana.GameComponent.Common.Sound;
using Mana.Model.Battle;
using UnityEngine;

namespace Mana.GameComponent.Battle.Controller
{
    public class ChatController : GameBehaviour
    {
        /// <summary>
        /// Balloon per side; GetChatBalloon routes to them by user id.
        /// </summary>
        [SerializeField] private ChatBalloon _selfChatBalloon;
        [SerializeField] private ChatBalloon _opponentChatBalloon;

        [SerializeField] private SelectChatWindow _selectChatWindow;
        /// <summary>
        /// Shown when the window is opened from the local guardian and hidden when it is opened
        /// from the opponent's.
        /// </summary>
        [SerializeField] private GameObject _chatWindowRoot;

        private BattleInfo _battleInfo;
        private BattleUI _battleUI;

        /// <summary>
        /// Guardian id sent with every self chat, read when a button is clicked, so a
        /// ChangeGuardian call affects all later chats.
        /// </summary>
        private uint _guardianId;

        public void Initialize(BattleInfo battleInfo, BattleUI battleUI, BattleSceneController battleSceneController)
        {
            // Must be set before the handlers below fire, since they all read _battleInfo.
            _battleInfo                 = battleInfo;
            _battleUI                   = battleUI;
        
            //　相手がガーディアン特性チャットを使用したかどうかのフラグをリセット
            _hasOpponentAwaken          = false;

            // Each balloon starts with its side's current guardian.
            _selfChatBalloon.Initialize( _battleInfo.SelfUser.Guardian );
            _opponentChatBalloon.Initialize( _battleInfo.OpponentUser.Guardian );

            uint guardianId = _battleInfo.SelfUser.Guardian.GuardianModel.ID;
            _guardianId     = guardianId;
            _selectChatWindow.Initialize();

            // Each call to RegisterChatAction adds another set of handlers, so it is meant to run
            // once per window.
            RegisterChatAction( battleSceneController );

            // ガーディアンのOnPointerUpイベントを登録
            _battleUI.GetGuardianController().GetFieldGuardianByUser(true).onPointerUp += _ShowSelectChatWindow;
            // true selects the local player's field guardian and false the opponent's; each gets
            // its own opener.
            _battleUI.GetGuardianController().GetFieldGuardianByUser(false).onPointerUp += _ShowSelectChatWindowForOpponent;
        }

        public void RegisterChatAction( BattleSceneController battleSceneController )
        {
            // Buttons 1 to 6 map to GUARDIAN_CHAT_1 to GUARDIAN_CHAT_6, each sent as the local
            // user with _guardianId.
            _selectChatWindow.onClickShowChat1 += () =>
            {
                battleSceneController.ShowChat( _battleInfo.SelfUser.UserId, _guardianId,
                                                                      ChatBalloon.ChatType.GUARDIAN_CHAT_1 );
            };
            _selectChatWindow.onClickShowChat2 += () =>
            {
                battleSceneController.ShowChat( _battleInfo.SelfUser.UserId, _guardianId,
                                                                      ChatBalloon.ChatType.GUARDIAN_CHAT_2 );
            };
            _selectChatWindow.onClickShowChat3 += () =>
            {
                battleSceneController.ShowChat( _battleInfo.SelfUser.UserId, _guardianId,
                                                                      ChatBalloon.ChatType.GUARDIAN_CHAT_3 );
            };
            _selectChatWindow.onClickShowChat4 += () =>
            {
                battleSceneController.ShowChat( _battleInfo.SelfUser.UserId, _guardianId,
                                                                      ChatBalloon.ChatType.GUARDIAN_CHAT_4 );
            };
            _selectChatWindow.onClickShowChat5 += () =>
            {
                battleSceneController.ShowChat( _battleInfo.SelfUser.UserId, _guardianId,
                                                                      ChatBalloon.ChatType.GUARDIAN_CHAT_5 );
            };
            _selectChatWindow.onClickShowChat6 += () =>
            {
                battleSceneController.ShowChat( _battleInfo.SelfUser.UserId, _guardianId,
                                                                      ChatBalloon.ChatType.GUARDIAN_CHAT_6 );
            };
        }

        public void ChangeGuardian( Guardian guardian, bool isSelf)
        {
            if (isSelf)
            {
                // _guardianId is overwritten only here, since it is the id sent with self chats.
                _guardianId  = guardian.GuardianModel.ID;
                _selfChatBalloon.ChangeGuardian( guardian );
            }
            else
            {
                _opponentChatBalloon.ChangeGuardian( guardian );
            }
        }
        /// <summary>
        /// Passes the text to the window; for the opponent it also arms _hasOpponentAwaken, which
        /// lets a tap on the opponent's guardian open the window.
        /// </summary>
        public void ActivateGuardianTriggerSkillDetail(string descriptionText, string guardianName, bool isSelf )
        {
            _selectChatWindow.SetAwakeningGuardianText( descriptionText, guardianName, isSelf );
            if ( ! isSelf )
            {
                //　相手が到達したタイミングでフラグをたてる
                _hasOpponentAwaken = true;
            }
        }

        /// <summary>
        /// Clears the opponent flag again, so the opponent's guardian stops opening the window.
        /// </summary>
        public void DeActivateGuardianTriggerSkillDetail( bool isSelf )
        {
            _selectChatWindow.DeactivateGuardianTriggerSkillDetail( isSelf );
            if ( ! isSelf )
            {
                _hasOpponentAwaken = false;
            }
        }

        public ChatBalloon GetSelfChatBalloon()
        {
            return _selfChatBalloon;
        }

        public ChatBalloon GetOpponentChatBalloon()
        {
            return _opponentChatBalloon;
        }

        public ChatBalloon GetChatBalloon( BattleUser user)
        {
            return GetChatBalloon( user.UserId );
        }

        private bool _hasSelfCrisisOpened;
        private bool _hasOpponentCrisisOpened;
        /// <summary>
        /// Any user id that is not the local user counts as the opponent.
        /// </summary>
        public bool HasAutoCrisisOpened( uint userId )
        {
            if ( _battleInfo.IsSelfUser( userId ) ) {
                return _hasSelfCrisisOpened;
            }
            return _hasOpponentCrisisOpened;
        }

        private bool _hasOpponentAwaken;
        /// <summary>
        /// Every auto chat is shown; only Crisis also sets that side's opened flag, which stays set
        /// for the rest of the battle.
        /// </summary>
        public void ShowAutoChat( ChatBalloon.AutoChatType autoChatType, uint userId )
        {
            GetChatBalloon( userId ).ShowAutoChat( autoChatType );
            
            if ( autoChatType == ChatBalloon.AutoChatType.Crisis ) {
                if ( _battleInfo.IsSelfUser( userId ) ) {
                    _hasSelfCrisisOpened = true;
                }
                else {
                    _hasOpponentCrisisOpened = true;
                }
            }
        }
        
        /// <summary>
        /// Any id other than the local user's gets the opponent balloon.
        /// </summary>
        public ChatBalloon GetChatBalloon( uint userId )
        {
            if ( _battleInfo.SelfUser.UserId == userId )
            {
                return _selfChatBalloon;
            }
            else
            {
                return _opponentChatBalloon;
            }
        }

        
        /// <summary>
        /// Opened by tapping the local guardian; the chat root is activated and the self skill
        /// detail selected before Show.
        /// </summary>
        private void _ShowSelectChatWindow()
        {
            if ( _battleInfo.InitParam.HasGuardianChat )
            {
                // チャットウィンドウを表示させる前に、表示要素切り替え
                _chatWindowRoot.SetActive(true);
                _selectChatWindow.ActivateGuardianTriggerSkillDetail( true );
                GameAudioManager.Instance.PlaySE( GameAudioManager.BankType.SE_Common, "btl_037_chat_button" );
                _selectChatWindow.Show();
            }
        }
        
        private void _ShowSelectChatWindowForOpponent()
        {
            //　トリガーのスキル効果発動によるタイミングを待つ
            if ( ! _hasOpponentAwaken )
            {
                // Tapping the opponent's guardian does nothing until their trigger skill detail
                // has been activated.
                return;
            }
            if ( _battleInfo.InitParam.HasGuardianChat )
            {
                // Hides the chat root so only the opponent's skill detail is shown in the window.
                _chatWindowRoot.SetActive(false);
                _selectChatWindow.ActivateGuardianTriggerSkillDetail( false );
                GameAudioManager.Instance.PlaySE( GameAudioManager.BankType.SE_Common, "btl_037_chat_button" );
                _selectChatWindow.Show();
            }
        }
    }
}
