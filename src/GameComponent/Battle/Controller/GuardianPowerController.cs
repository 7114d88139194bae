/*
 * Connects the two guardian power widgets to the battle. Initialize loads each side's guardian
 * model and the skill keyword table, initializes both widgets, and subscribes to events on the
 * self widget only, so the drag, pointer and drop handlers respond to the local player. Starting a
 * drag plays a sound chosen by the self user's awake state and shows drop candidates. Pointer down
 * checks usability and highlights mana, and a drop is routed by target type to GuardianController
 * or FieldCardController; on success it plays the use animation on the power owner's field
 * guardian.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.Model.Battle;
using Mana.Resource;
using Mana.Model.MasterData;

namespace Mana.GameComponent.Battle.Controller
{
    public class GuardianPowerController : GameBehaviour
    {
        [SerializeField]
        GuardianPower _selfGuardianPower;
        [SerializeField]
        GuardianPower _opponentGuardianPower;
        
        BattleInfo _battleInfo;
        BattleUI _battleUI;

        ITargetCandidate _selectedTargetCandidate;

        ShowDropTargetCandidateHelper _showTargetCandidateHelper;

        BattleSceneController _battleSceneController;

        /// <summary>
        /// Sound names for dragging the self power. Which one plays depends on _isSelfAwakening
        /// when the drag starts, and _StopAllDragSE stops both.
        /// </summary>
        private static string _dragSE = "btl_048_gd_pow_drag";
        private static string _awakeningDragSE = "btl_057_awaken_gd_pow_drag";

        BattleUser _selfGuardian;
        /// <summary>
        /// Reads IsAwake from the stored user on every access, so it gives the awake state at the
        /// moment it is read.
        /// </summary>
        bool  _isSelfAwakening {

            get {
                return _selfGuardian.IsAwake;
            }

        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize( BattleInfo battleInfo ,BattleUI battleUI , ShowDropTargetCandidateHelper showTargetCandidateHelper,SpellBallHelper spellBallHelper) {
            _battleInfo = battleInfo;
            _battleUI = battleUI;
            _showTargetCandidateHelper = showTargetCandidateHelper;
            _battleSceneController = SceneSingleton<BattleSceneController>.Instance;

            // Each model is created from the repository by that user's guardian id before the
            // widget that needs it is initialized.
            GuardianModel selfGuardianModel = _battleUI.ServiceManager.GuardianRepository.CreateById( _battleInfo.SelfUser.GuardianId );
            GuardianModel opponentGuardianModel = _battleUI.ServiceManager.GuardianRepository.CreateById( _battleInfo.OpponentUser.GuardianId );

            // Fetched through GetUserByUserId instead of taken from SelfUser directly.
            // _isSelfAwakening reads IsAwake from this object.
            _selfGuardian = battleInfo.GetUserByUserId( _battleInfo.SelfUser.UserId ); 

            // One keyword table, keyed by Key, is shared by both widgets. LINQ ToDictionary throws
            // if two keywords have the same key.
            var skillKeywordDictionary = _battleUI.ServiceManager.SkillKeywordRepository.CreateAll().ToDictionary(e => e.Key, e => e);

            _selfGuardianPower.Initialize( _battleInfo.SelfUser, spellBallHelper,selfGuardianModel, true, skillKeywordDictionary );
            // Handlers are attached to the self widget only. The opponent widget is initialized
            // with no subscriptions, so its drags and drops never reach these handlers.
            _selfGuardianPower.onMoveStarted += OnMoveStarted;
            _selfGuardianPower.onMoveEnded += OnMoveEnded;
            _selfGuardianPower.onPointerDown += OnGuardianPowerPointerDown;
            _selfGuardianPower.onPointerUp += OnGuardianPowerPointerUp;
            _selfGuardianPower.onDropped += OnDropped;
            _selfGuardianPower.onCandidateTargeted += OnCandidateTargeted;

            _opponentGuardianPower.Initialize( _battleInfo.OpponentUser, spellBallHelper, opponentGuardianModel, false, skillKeywordDictionary );
        }

        public void ChangeGuardianPower( Mana.Model.Battle.Guardian guardian , bool isSelf ) {
            if( isSelf ){
                _selfGuardianPower.ChangeGuardianPower( guardian );
            }else{
                _opponentGuardianPower.ChangeGuardianPower( guardian );
            }
        }

        /// <summary>
        /// ターン開始処理
        /// </summary>
        /// <param name="isSelfTurn"></param>
        public void TurnStart(bool isSelfTurn){
            // Only the side whose turn begins is activated; the other side's widget is left as it
            // is.
            if( isSelfTurn ) {
                _selfGuardianPower.Activate();
            }else{
                _opponentGuardianPower.Activate();
            }
        }

        /// <summary>
        /// ターン終了処理
        /// </summary>
        /// <param name="isSelfTurn"></param>
        public void TurnEnd(bool isSelfTurn){
            if( isSelfTurn ) {
                _selfGuardianPower.OnTurnEnd();
            }else{
                _opponentGuardianPower.OnTurnEnd();
            }
            // Both touch handlers get the turn-end notice, whichever side's turn ended.
            _selfGuardianPower.TouchHandler.OnTurnEnd();
            _opponentGuardianPower.TouchHandler.OnTurnEnd();
        }

        /// <summary>
        /// 試合終了通知を受け取った時の処理
        /// </summary>
        public void GameIsOver(){
            _selfGuardianPower.TouchHandler.OnGameIsOver();
            _opponentGuardianPower.TouchHandler.OnGameIsOver();
        }

        public GuardianPower GetHeroPowerButtonByUserId( uint userId ){
            if( _battleInfo.IsSelfUser( userId ) ) {
                return _selfGuardianPower;
            }else{
                return _opponentGuardianPower;
            }
        }

        public void OnCardDetailClosed() {
            _selfGuardianPower.TouchHandler.OnCardDetailClosed();
            _opponentGuardianPower.TouchHandler.OnCardDetailClosed();
        }

        /// <summary>
        /// ドラッグ開始イベント
        /// </summary>
        public void OnMoveStarted(GuardianPower guardianPower) {
            _PlayDragSE();
            // Candidates are computed from the dragged power and the current battle info. They
            // stay shown until OnMoveEnded clears them.
            _showTargetCandidateHelper.ShowCandidates(guardianPower, _battleInfo);
        }

        /// <summary>
        /// ドラッグ終了イベント
        /// </summary>
        public void OnMoveEnded(GuardianPower guardianPower) {
            // Both sound variants are stopped, which covers whichever one _PlayDragSE started,
            // even if the awake state has changed since then.
            _StopAllDragSE();
            _showTargetCandidateHelper.ClearAllCandidates();
        }

        private void _PlayDragSE() {
            // SEの再生開始
            if( _isSelfAwakening ) {
                TeldaRel.Singleton< GameAudioManager >.Instance.PlaySE( GameAudioManager.BankType.SE_Common, _awakeningDragSE, true );
            } else {
                TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE( GameAudioManager.BankType.SE_Common, _dragSE, true );
            }
        }

        private void _StopAllDragSE() {
            TeldaRel.Singleton<GameAudioManager>.Instance.StopSE( GameAudioManager.BankType.SE_Common, _dragSE );
            TeldaRel.Singleton<GameAudioManager>.Instance.StopSE( GameAudioManager.BankType.SE_Common, _awakeningDragSE );
        }

        public void OnGuardianPowerPointerDown( GuardianPower guardianPower ){
            // The cost comes from the battle info's record of the power's owner. It is used both
            // for the mana check and for the highlight count.
            var cost = _battleInfo.GetUserByUserId( guardianPower.User.UserId ).GetGuardianPowerCost();

            // 発動できない場合の処理
            if (!guardianPower.IsUsable)
            {
                // Already-used is checked before mana, so a used power with too little mana shows
                // only the already-used alert. If neither holds, the press is ignored with no
                // alert. The early return also skips the scene controller notice below.
                if (guardianPower.User.IsHeroPowerUsed)
                {
                    // 既に使っていた場合
                    SceneSingleton<BattleSceneController>.Instance.ShowAlert("BATTLE_SCENE_ALREADY_USED_GUARDIAN_POWER");
                }
                else if (!guardianPower.User.HasEnoughManaForUse((uint)cost))
                {
                    // マナが足りない場合
                    SceneSingleton<BattleSceneController>.Instance.ShowAlert("BATTLE_SCENE_NOT_ENOUGH_MANA_FOR_USE");
                    _battleUI.GetManaController().HighlightAllNegativeMana(guardianPower.User.UserId);
                }
                return;
            }

            // Highlights the cost minus any mana above MAX_MANA, and subtracts nothing when mana
            // is at or below the cap. Example: cost 3 with CurrentMana one above MAX_MANA gives 3
            // - 1 = 2; cost 3 with CurrentMana below the cap gives 3 - 0 = 3.
            _battleUI.GetManaController().HighlightPositiveMana(guardianPower.User.UserId, cost - Mathf.Max(guardianPower.User.CurrentMana - Model.Config.MAX_MANA, 0));

            _battleSceneController.OnGuardianPowerPointerDown( true );
        }

        public void OnGuardianPowerPointerUp( GuardianPower guardianPower ){
            // Clears the highlight and notifies the scene controller on every release, even when
            // pointer down returned early.
            _battleUI.GetManaController().LowlightManaAll(guardianPower.User.UserId);

            _battleSceneController.OnGuardianPowerPointerUp( true );
        }

        public bool OnDropped( GuardianPower guardianPower, IDroppedTarget droppedTarget ) {
            bool result;
            // Every target type other than Guardian is cast to FieldCell, so such targets must be
            // FieldCell instances or the cast throws.
            switch( droppedTarget.GetTargetType() ) {
                case DroppedTargetType.Guardian:
                    FieldGuardian fieldGuardian = (FieldGuardian)droppedTarget;
                    GuardianController guardianController = _battleUI.GetGuardianController();
                    result = guardianController.Dropped( guardianPower, fieldGuardian );
                    break;

                default:
                    FieldCell fieldCell = (FieldCell)droppedTarget;
                    FieldCardController fieldCardController = _battleUI.GetFieldCardController();
                    result = fieldCardController.Dropped( guardianPower, fieldCell );
                    break;
            }

            // The use animation plays on the field guardian of the power's owner, not on the drop
            // target, and only when the drop was accepted.
            if( result ) {
                // 力のアニメーション
                GuardianController guardianController = _battleUI.GetGuardianController();
                FieldGuardian selfFieldGuardian = guardianController.GetFieldGuardianByUserId( guardianPower.User.UserId );
                selfFieldGuardian.PlayUseGuardianPowerAnimation();
            }

            return result;
        }

        public void OnCandidateTargeted( GuardianPower guardianPower , List<ITargetCandidate> candidateTargetList ) {
            // The target sound plays only when the helper returns true for this candidate list.
            if( _showTargetCandidateHelper.OnCandidateTargeted( guardianPower , candidateTargetList ) ) {
                // ドラッグ先選択後のSE再生
                TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE( GameAudioManager.BankType.SE_Common, "btl_055_gd_pow_target" );
            }
        }

        public void StartUseAnimation( uint userId, Action completeCallback ) {
            if( _battleInfo.IsSelfUser( userId ) ) {
                _selfGuardianPower.StartUseAnimation( completeCallback );
            } else {
                _opponentGuardianPower.StartUseAnimation( completeCallback );
            }
        }

        /// <summary>
        /// Activates or deactivates the owner's widget to match CanUseGuardianPower. Any user that
        /// is not the self user maps to the opponent widget.
        /// </summary>
        public void AvailabilityCheck( uint userId ) {
            BattleUser user = _battleInfo.GetUserByUserId( userId );
            if( user.CanUseGuardianPower() ) {
                if( _battleInfo.IsSelfUser( user ) ) {
                    _selfGuardianPower.Activate();
                } else {
                    _opponentGuardianPower.Activate();
                }
            } else {
                if( _battleInfo.IsSelfUser( user ) ) {
                    _selfGuardianPower.Deactivate();
                } else {
                    _opponentGuardianPower.Deactivate();
                }
            }
        }

        /// <summary>
        /// Forwards the non-appeal view change to the matching widget; any id that is not the self
        /// user goes to the opponent widget.
        /// </summary>
        public void EnterChoiceModeNonAppealView( uint userId ) {
            if ( _battleInfo.IsSelfUser(userId) ) {
                _selfGuardianPower.OnEnterChoiceModeNonAppealView();
            } else {
                _opponentGuardianPower.OnEnterChoiceModeNonAppealView();
            }
        }

        public void ExitChoiceModeNonAppealView( uint userId ) {
            if ( _battleInfo.IsSelfUser(userId)) {
                _selfGuardianPower.OnExitChoiceModeNonAppealView();
            } else {
                _opponentGuardianPower.OnExitChoiceModeNonAppealView();
            }
        }

        /// <summary>
        /// Uses the same mapping as GetHeroPowerButtonByUserId: any id that is not the self user
        /// returns the opponent widget.
        /// </summary>
        public GuardianPower GetGuardianPowerByUserId( uint userId ) {
            if( _battleInfo.IsSelfUser( userId ) ) {
                return _selfGuardianPower;
            } else {
                return _opponentGuardianPower;
            }
        }
    }
}
