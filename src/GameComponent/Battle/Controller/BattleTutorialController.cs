/*
 * Drives the battle-screen tutorial: it keeps a queue of tutorial groups, plays the group at the
 * head when an incoming event trigger matches it, and records the limit mode of the animation
 * being played. While a limit mode other than Free is active, the ShowAlertIfInvalidBy methods
 * check the player's own actions against it and show an alert for anything else. Initialize must
 * run before any other call, because ShowTutorial and the alert checks read _battleInfo. Limit
 * details come from each animation's LimitModeDetailText, parsed as three comma-separated fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Tutorial;
using Mana.Library;
using Mana.Model.Battle;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using Mana.Model.Tutorial;

namespace Mana.GameComponent.Battle.Controller
{
    //--------------------------------------------------------------------------------
    /// <summary>
    /// バトル画面チュートリアルコントローラ
    /// </summary>
    //--------------------------------------------------------------------------------
    public class BattleTutorialController : CommonTutorialController
    {
        /// <summary>
        /// Parsed from the second field of the limit detail text by name through
        /// DataUtil.ConvertToEnum. The two field kinds require exactly one field slot on that side.
        /// The two guardian kinds require that guardian as the single target user.
        /// </summary>
        private enum _LimitPlaceType {
            SelfFieldOnly,
            OpponentFieldOnly,
            SelfGuardianOnly,
            OpponentGuardianOnly
        }
        /// <summary>
        /// Separator for _currentLimitModeDetailText, which holds "cardId,placeType,fieldIndex",
        /// for example "1001, SelfFieldOnly, 2"; each part is trimmed before parsing.
        /// </summary>
        private const char _LIMIT_MODE_DELEIMITER = ',';
        
        private BattleInfo                      _battleInfo;
        /// <summary>
        /// Set together with _currentLimitModeType in _PlayTutorialAnimation and read only by
        /// _ShowAlertIfInvalid.
        /// </summary>
        private string                          _currentLimitModeDetailText;
        
        /// <summary>
        /// Pending groups in play order, filled through _AddTutorialGroup; ShowTutorial only ever
        /// tests the head, so a later group cannot play before an earlier one.
        /// </summary>
        private Queue< TutorialGroup >          _tutorialGroupQueue         = new Queue< TutorialGroup >();
        /// <summary>
        /// Starts as Free, so no action is blocked or alerted until a played animation sets a limit
        /// mode.
        /// </summary>
        private TutorialLimitModeType           _currentLimitModeType       = TutorialLimitModeType.Free;


        //--------------------------------------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        //--------------------------------------------------------------------------------
        public void Initialize( BattleInfo battleInfo, BattleUI battleUI)
        {
            // Stored before deploying the UI, since every later method reads it.
            _battleInfo         = battleInfo;
            _DeployTutorialUI( _battleInfo.InitParam.TutorialAnimationList );
        }
        
        //--------------------------------------------------------------------------------
        /// <summary>
        /// 指定　イベントタイプのチュートリアルを再生する
        /// </summary>
        /// <param name="eventTrigger"></param>
        //--------------------------------------------------------------------------------
        public override void ShowTutorial( TutorialEventTrigger eventTrigger, uint triggerParamId = 0, Action callback = null  )
        {
            //　デバッグチュートリアルはイベント送るだけ
            if ( _battleInfo.InitParam.IsTutorial )
            {
                // In tutorial battles these two triggers are also reported to TutorialManager,
                // whether or not any group is queued.
                if ( eventTrigger ==  TutorialEventTrigger.BattleSelfTurnPlayable
                    || eventTrigger == TutorialEventTrigger.BattleSelfTurnEnd ) {
                    GameSingleton< TutorialManager >.Instance.EnqueueCurrentTutorialStepDetail();
                }
            }
            // Nothing left to play, so the caller's callback runs at once.
            if ( _tutorialGroupQueue.Count == 0 )
            {
                CallbackUtil.Run( callback );
                return;
            }

            // 特殊トリガーの実行処理をここで完了させることがある
            if ( _ExecuteSpecialTriggerProcessIfNeeded( eventTrigger ) )
            {
                // Selection, move and deselection triggers end here after toggling the tutorial
                // UI; the callback passed with them is not run on this path.
                return;
            }

            TutorialGroup   group    = _tutorialGroupQueue.Peek();
            // Converts the battle turn counter to a count shared by both players' turns, e.g. Turn
            // 1 or 2 gives 1, Turn 3 gives Ceiling(1.5) = 2.
            int             turn     = (int) Math.Ceiling( _battleInfo.Turn / 2.0);
            bool            isTarget = false;
            // A TurnNum or ParamId of 0 in the group's trigger matches any value; the event
            // trigger itself must match exactly.
            if ( group.Trigger.EventTrigger == eventTrigger ) {
                //　データが制限無しの場合
                if ( group.Trigger.TurnNum == 0 || group.Trigger.TurnNum == turn )
                {
                    if ( group.Trigger.ParamId == 0 || group.Trigger.ParamId == triggerParamId ) {
                        isTarget = true;
                    }
                }
            }
            if ( isTarget ) {
                // The callback held from the previously matched group is released before the new
                // one replaces it, so each held callback runs once.
                CallbackUtil.Run( _endTriggerCallback );
                _endTriggerCallback = callback;
                // Dequeued here, so each group plays at most once.
                _currentActiveGroup = _tutorialGroupQueue.Dequeue();
                _PlayTutorialAnimation( 0 );
            }
            else{
                // A non-matching trigger leaves the head group queued and returns control to the
                // caller straight away.
                CallbackUtil.Run( callback );
            }
        }
        /// <summary>
        /// True for every limit mode except None, TurnEndUnlock and Free, i.e. turn end is locked
        /// while the tutorial demands a card use, attack or guardian power.
        /// </summary>
        public bool IsTurnEndLock( )
        {
            switch (_currentLimitModeType) {
                case TutorialLimitModeType.None:
                case TutorialLimitModeType.TurnEndUnlock:
                case TutorialLimitModeType.Free:
                    return false;
                default:
                    return true;
            }
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// チュートリアルグループ追加
        /// </summary>
        /// <param name="group">グループ</param>
        //--------------------------------------------------------------------------------
        protected override void _AddTutorialGroup( TutorialGroup group )
        {
            // Only enqueues; playback waits for a matching trigger in ShowTutorial.
            _tutorialGroupQueue.Enqueue( group );
        }

        /// <summary>
        /// Hides the tutorial UI while a hand or field card is selected and shows it again on move
        /// start, move end or deselection. Returns true when the trigger was one of these, telling
        /// ShowTutorial to stop. Any other trigger re-activates the UI and returns false.
        /// </summary>
        private bool _ExecuteSpecialTriggerProcessIfNeeded( TutorialEventTrigger eventTrigger )
        {
            if ( eventTrigger == TutorialEventTrigger.BattleHandCardSelected )
            {
                _tutorialBase.Activate( false );
                return true;
            }
            if ( eventTrigger == TutorialEventTrigger.BattleHandCardMoveStarted || eventTrigger == TutorialEventTrigger.BattleHandCardMoveEnded )
            {
                _tutorialBase.Activate( true );
                return true;
            }
            if ( eventTrigger == TutorialEventTrigger.BattleFieldCardSelected )
            {
                _tutorialBase.Activate( false );
                return true;
            }
            if ( eventTrigger == TutorialEventTrigger.BattleFieldCardDeselected )
            {
                _tutorialBase.Activate( true );
                return true;
            }
            _tutorialBase.Activate( true );
            return false;
        }
        
        #region Event Alert
        /// <summary>
        /// These wrappers return _ShowAlertIfInvalid's result: false lets the action proceed,
        /// otherwise the value returned by ShowAlert after an alert is shown.
        /// </summary>
        public bool ShowAlertIfInvalidByTurnEnd( uint callerUserId )
        {
            return _ShowAlertIfInvalid( TutorialLimitModeType.TurnEndUnlock, callerUserId );
        }
        
        public bool ShowAlertIfInvalidByUseCard( uint callerUserId, uint cardId, BattleTargetInfo battleTargetInfo )
        {
            return _ShowAlertIfInvalid( TutorialLimitModeType.UseCardUnlock, callerUserId, cardId, battleTargetInfo );
        }
        
        public bool ShowAlertIfInvalidByGuardianPower( uint callerUserId, BattleTargetInfo battleTargetInfo )
        {
            return _ShowAlertIfInvalid( TutorialLimitModeType.GuardianPowerUnlock, callerUserId, 0, battleTargetInfo );
        }
        
        public bool ShowAlertIfInvalidByAttack( uint callerUserId, uint fieldIndex )
        {
            return _ShowAlertIfInvalid( TutorialLimitModeType.AttackUnlock, callerUserId, 0, null, fieldIndex );
        }
        /// <summary>
        /// Checks run in order: Free mode or another user's action pass; an action type other than
        /// the current mode gets a "not this action" alert; TurnEndUnlock passes with no further
        /// check; otherwise the detail text is parsed and card, target or attacker position are
        /// compared.
        /// </summary>
        public bool _ShowAlertIfInvalid( TutorialLimitModeType targetModeType, uint callerUserId, 
            uint cardId = 0, BattleTargetInfo battleTargetInfo = null, uint attackerFieldIndex = 0 )
        {
            //　チュートリアル進行中の場合は制限解除をかける
            if ( _currentLimitModeType == TutorialLimitModeType.Free ) {
                // Free means the tutorial imposes no limit, so nothing is blocked.
                return false;
            }
            //　自分のアクションで無い場合は何もしない
            if ( !_battleInfo.IsSelfUser( callerUserId ) ) {
                // Only the local player's actions are restricted; the opponent's pass unchecked.
                return false;
            }
            //　指定した以外のアクションの場合アラートを出す
            if ( _currentLimitModeType != targetModeType ) {
                // The alert names the action the tutorial currently expects, not the one
                // attempted.
                string messageKey = _GetDifferentActionMessageKey( _currentLimitModeType );
                return _tutorialBase.ShowAlert( messageKey );
            }
            
            string   alertMessageKey  = null;
            // Turn end carries no card or place, so matching the mode is enough.
            if ( _currentLimitModeType == TutorialLimitModeType.TurnEndUnlock ) {
                //　ターン終了は場所指定無しのため、ここまで到達したら制限突破しているはず
                return false;
            }
            
            // UseCard, Attack and GuardianPower modes all need the three-field detail text, even
            // when a mode uses only some fields.
            MANA_ASSERT.IsFalse( string.IsNullOrEmpty( _currentLimitModeDetailText ), ErrorCode.INVALID_PARAMETERS, "limit mode text is not defined: " + _currentLimitModeType );
            string[] limitModePlaceData = _currentLimitModeDetailText.Split( _LIMIT_MODE_DELEIMITER );
            MANA_ASSERT.IsTrue( limitModePlaceData.Length == 3, ErrorCode.INVALID_PARAMETERS, "limit mode text is invalid format: " + _currentLimitModeDetailText );
            // uint.Parse and the enum conversion run on every check; the card id is compared only
            // in UseCardUnlock, the place type only in UseCard and GuardianPower.
            uint               limitCardId = uint.Parse( limitModePlaceData[ 0 ].Trim() );
            _LimitPlaceType     limitPlaceType = DataUtil.ConvertToEnum<_LimitPlaceType>( limitModePlaceData[ 1 ].Trim() );
            uint               limitTargetFieldIndex = uint.Parse( limitModePlaceData[ 2 ].Trim() );
            
            switch ( _currentLimitModeType )
            {
                case TutorialLimitModeType.UseCardUnlock:
                {
                    // Card id is checked before placement, so a wrong card gets the different-card
                    // alert even if its target is right.
                    if ( limitCardId != cardId ) {
                        alertMessageKey = "BATTLE_SCENE_TUTORIAL_USE_DIFFERENT_CARD";
                        break;
                    }
                    if ( ! _IsBattleInfoAllowed( limitPlaceType, limitTargetFieldIndex, battleTargetInfo ) ) {
                        alertMessageKey = "BATTLE_SCENE_TUTORIAL_USE_CARD_IN_DIFFERENT_PLACE";
                        break;
                    }
                    return false;
                }
                case TutorialLimitModeType.AttackUnlock:
                {
                    // For attacks only the attacker's field slot is compared with the third field;
                    // the place type and card id are ignored.
                    if ( limitTargetFieldIndex != attackerFieldIndex ) {
                        alertMessageKey = "BATTLE_SCENE_TUTORIAL_ATTACK_IN_DIFFERENT_PLACE";
                        break;
                    }
                    return false;
                }
                case TutorialLimitModeType.GuardianPowerUnlock:
                {
                    // Guardian power has no card, so only the target placement is checked.
                    if ( ! _IsBattleInfoAllowed( limitPlaceType, limitTargetFieldIndex, battleTargetInfo ) ) {
                        alertMessageKey = "BATTLE_SCENE_TUTORIAL_GUARDIAN_POWER_IN_DIFFERENT_PLACE";
                        break;
                    }
                    return false;
                }
            }
            // Reached only after a break, so alertMessageKey holds one of the placement or card
            // keys above.
            return _tutorialBase.ShowAlert( alertMessageKey );
        }
        
        /// <summary>
        /// Maps the currently expected action to its alert key; modes not listed, such as None,
        /// yield null.
        /// </summary>
        private string _GetDifferentActionMessageKey( TutorialLimitModeType limitModeType )
        {
            string messageKey = null;
            switch ( limitModeType )
            {
                case TutorialLimitModeType.UseCardUnlock:
                {
                    messageKey = "BATTLE_SCENE_TUTORIAL_NOT_USE_CARD";
                    break;
                }
                case TutorialLimitModeType.AttackUnlock:
                {
                    messageKey = "BATTLE_SCENE_TUTORIAL_NOT_ATTACK";
                    break;
                }
                case TutorialLimitModeType.GuardianPowerUnlock:
                {
                    messageKey = "BATTLE_SCENE_TUTORIAL_NOT_GUARDIAN_POWER";
                    break;
                }
                case TutorialLimitModeType.TurnEndUnlock:
                {
                    messageKey = "BATTLE_SCENE_TUTORIAL_NOT_TURN_END";
                    break;
                }
            }
            return messageKey;
        }
        
        /// <summary>
        /// Returns true only when targetInfo names exactly the required single target. A field type
        /// needs no target users and one field area on the required side containing exactly the one
        /// index fieldIndex. A guardian type needs no field areas and one target user equal to the
        /// required side's user; fieldIndex is not used then.
        /// </summary>
        private bool _IsBattleInfoAllowed( _LimitPlaceType placeType, uint fieldIndex, BattleTargetInfo targetInfo )
        {
            switch ( placeType )
            {
                case _LimitPlaceType.SelfFieldOnly:
                case _LimitPlaceType.OpponentFieldOnly:
                {
                    //　フィールドのみを対象にしているかを確認
                    if ( targetInfo.TargetUserIds.Length == 0 && targetInfo.TargetFieldAreas.Length == 1 )
                    {
                        // Self types resolve to the local user's id and Opponent types to the
                        // opponent's, then the area's side is compared with it.
                        uint targetUserId = 
                            placeType == _LimitPlaceType.SelfFieldOnly ?
                                _battleInfo.SelfUser.UserId : _battleInfo.OpponentUser.UserId;
                        
                        TargetFieldArea fieldArea = targetInfo.TargetFieldAreas.First();
                        // A target spanning two slots, e.g. indexes {1, 2}, fails here even if it
                        // includes fieldIndex.
                        if ( fieldArea.TargetSideUserId == targetUserId && fieldArea.FieldIndexes.Length == 1 && 
                            fieldArea.FieldIndexes[ 0 ] == fieldIndex )
                        {
                            return true;
                        }
                    }
                    break;
                }
                case _LimitPlaceType.SelfGuardianOnly:
                case _LimitPlaceType.OpponentGuardianOnly:
                {
                    //　ガーディアンのみを対象にしているかを確認
                    if ( targetInfo.TargetUserIds.Length == 1 && targetInfo.TargetFieldAreas.Length == 0 )
                    {
                        // Same side resolution as for fields, applied to the single target user
                        // id.
                        uint targetUserId = 
                            placeType == _LimitPlaceType.SelfGuardianOnly ?
                                _battleInfo.SelfUser.UserId : _battleInfo.OpponentUser.UserId;
                        
                        if ( targetInfo.TargetUserIds[ 0 ] == targetUserId )
                        {
                            return true;
                        }
                    }
                    break;
                }
            }
            // Any other shape of target, or a place type not listed, is rejected.
            return false;
        }
        #endregion

        //--------------------------------------------------------------------------------
        /// <summary>
        /// チュートリアルの分割アニメーション再生
        /// </summary>
        /// <param name="model">チュートリアルアニメーションマスターデータ</param>
        //--------------------------------------------------------------------------------
        protected override void _PlayTutorialAnimation( TutorialBattleAnimationModel model )
        {
            // The base playback runs first, then the limit mode and detail of this animation
            // replace the previous ones.
            base._PlayTutorialAnimation( model );
            _currentLimitModeType       = model.LimitModeType;
            _currentLimitModeDetailText = model.LimitModeDetailText;

            if ( _currentLimitModeType == TutorialLimitModeType.TurnEndUnlock )
            {
                // Only this mode triggers ActionableCheck, the one limit mode in which
                // IsTurnEndLock turns false.
                SceneSingleton< BattleSceneController >.Instance.ActionableCheck();
            }
        }
    }
}
