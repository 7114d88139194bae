/*
 * Drives the on-field view of both players' guardians. It holds a self and an opponent copy of
 * each view piece (frame, dimmable base, life display, field guardian, effect anchor) and picks
 * one by a self flag or by testing a user id against the battle's self user. Initialize must run
 * first, because it stores the battle info and UI that the other methods read, and it wires the
 * field guardians to their drop-area candidates. Hand cards and guardian powers dropped onto a
 * guardian are checked and passed on to the scene controller. The awakening aura is spawned once
 * per side, cached and toggled, while its ending and losing effects spawn new instances on each
 * call.
 */
using System;
using UnityEngine;
using Mana.Library.Animation;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.Resource;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common.Sound;
using Mana.Model.Battle;
using Mana.Model;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.Model.MasterData;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Battle.Controller
{
    public class GuardianController : GameBehaviour
    {
        [SerializeField]
        GuardianFrameContainer _selfGuardianFrameContainer;
        [SerializeField]
        GuardianFrameContainer _opponentGuardianFrameContainer;

        [SerializeField]
        CanvasGroup _selfGuardianBaseCanvasGroup;
        [SerializeField]
        CanvasGroup _opponentGuardianBaseCanvasGroup;

        [SerializeField]
        GuardianLifeContainer _selfGuardianLifeContainer;
        [SerializeField]
        GuardianLifeContainer _opponentGuardianLifeContainer;

        [SerializeField]
        FieldGuardian _selfGuardian;
        [SerializeField]
        FieldGuardian _opponentGuardian;

        [SerializeField]
        Transform _selfGuardianEffectTransform;
        [SerializeField]
        Transform _opponentGuardianEffectTransform;
        
        /// <summary>
        /// Set only in Initialize, so every method that tests IsSelfUser needs Initialize to have
        /// run first.
        /// </summary>
        BattleInfo _battleInfo;
        BattleUI _battleUI;
        BattleSceneController _battleSceneController;

        /// <summary>
        /// Cached aura instances, one per side. Each stays null until the first
        /// ActivateAwakeLoopEffect for that side; after that the code in this class only shows and
        /// hides it and never destroys it.
        /// </summary>
        GameObject _selfGuardianAwakenEffect;
        GameObject _opponentGuardianAwakenEffect;

        /// <summary>
        /// Alpha given to a side's guardian base while it is not a choice target.
        /// ExitChoiceModeNonAppealView sets it back to 1.
        /// </summary>
        [SerializeField]
        float _choiceModeNonTargetAlpha = 0.3f;

        public void Initialize( BattleInfo battleInfo , BattleUI battleUI){
            _battleInfo = battleInfo;
            _battleUI = battleUI;
            _battleSceneController = SceneSingleton<BattleSceneController>.Instance;
            
            // Each field guardian gets its own side's drop-area candidate. Only the opponent
            // guardian also gets the field's opponent attack-guide animator handler; the self
            // guardian receives null.
            FieldAreaCandidate selfAreaCandidate = _battleUI.GetFieldCardController().GetGuardianAreaCandidate(true);
            FieldAreaCandidate opponentAreaCandidate = _battleUI.GetFieldCardController().GetGuardianAreaCandidate(false);

            _selfGuardian.Initialize(battleInfo.SelfUser,true,battleUI,selfAreaCandidate, null);
            _opponentGuardian.Initialize(battleInfo.OpponentUser,false,battleUI,opponentAreaCandidate, _battleUI.GetFieldCardController().GetOpponentAttackGuideAnimatorHanlder());

            _selfGuardianFrameContainer.Initialize();
            // Only the self frame container's camera-shake event is wired, so only effects on the
            // self frame shake the camera.
            _selfGuardianFrameContainer.onCameraShaken += () => { _battleUI.GetCameraController().ShakeCamera() ; } ;

            _opponentGuardianFrameContainer.Initialize();

            // ELOマッチで特別なフレームを適用する
            RankMatchModel currentRankMatch = _battleUI.ServiceManager.RankMatchService.CurrentOpendRankMatch( GameSingleton<TimeManager>.Instance.GetCurrentJSTTime() );
            // The open rank match is looked up before this test. Arena battles always keep the
            // default frames. Otherwise both sides get the special frame, keyed by the match id,
            // only when a match is open and it uses ELO rating.
            if (battleInfo.Type != BattleType.ArenaBattle)
            {
                if (currentRankMatch != null && currentRankMatch.IsELORateRankMatch())
                {
                    _selfGuardianFrameContainer.SetSpecialFrame( battleInfo.SelfUser, currentRankMatch.ID );
                    _opponentGuardianFrameContainer.SetSpecialFrame( _battleInfo.OpponentUser, currentRankMatch.ID );
                }
            }
        }

        /// <summary>
        /// Validation runs first. If it passes, target choice starts, and the card is used only
        /// from the choice callback, with both the drop target and the chosen target. Cancel
        /// returns the card to the hand instead. The return value reports only whether validation
        /// passed, not whether the card was finally used.
        /// </summary>
        public bool Dropped(HandCard handCard, FieldGuardian fieldGuardian)
        {
            // 使用者＆カードを特定
            BattleUser user = _battleInfo.SelfUser; // 主語は常にSelf(ターゲット選択のため)
            SelfHandCard selfHandCard = (SelfHandCard)handCard;
            UInt32 sequentialId = handCard.GetSequentialId();
            UInt32 cardId = handCard.GetCardId();
            // The drop target pairs the acting self user with the owner of the guardian the card
            // landed on.
            BattleTargetInfo dropBattleTargetInfo = new BattleTargetInfo( user.UserId, fieldGuardian.UserId );
            
            // 発動チェック
            bool result = SceneSingleton<BattleSceneController>.Instance.ValidateUseCard( sequentialId, user.UserId, cardId, dropBattleTargetInfo );

            if( result ) {
                // 発動対象を選択
                _battleSceneController.ChooseTarget(user.UserId, selfHandCard, dropBattleTargetInfo, fieldGuardian, (BattleTargetInfo choiceBattleTargetInfo) => {
                    _battleSceneController.UseCard( sequentialId, user.UserId, cardId, dropBattleTargetInfo, choiceBattleTargetInfo );
                    // Reset after UseCard, so the choose-target state is cleared on both the
                    // confirm path and the cancel path.
                    _battleSceneController.ResetChooseTarget();
                }, () => {
                    // onCancel
                    if ( selfHandCard != null ) {
                        selfHandCard.ForceReturnHandCard();
                        // Touch was turned off at the end of Dropped while the choice was pending,
                        // so cancel must turn it back on.
                        selfHandCard.TouchEnabled = true;
                    }
                    _battleSceneController.ResetChooseTarget();
                } );
            }

            // A validated card stays untouchable while it waits for target choice. A card that
            // fails validation stays touchable.
            handCard.TouchEnabled = !result;
            return result;
        }

        /// <summary>
        /// Uses the power for its owner, with the dropped-on guardian's owner as the target. There
        /// is no target-choice step, and the scene controller's result is returned unchanged.
        /// </summary>
        public bool Dropped(GuardianPower guardianPower, FieldGuardian fieldGuardian)
        {
            // 使用者を特定
            BattleUser guardian = guardianPower.User;

            bool result = SceneSingleton<BattleSceneController>.Instance.UseGuardianPower( guardian.UserId,
                                                                                           new BattleTargetInfo( guardian.UserId, fieldGuardian.UserId ) );
            
            return result;
        }

        public FieldGuardian GetFieldGuardianByUserId( uint userId ) {
            // Any id that IsSelfUser rejects maps to the opponent guardian, so unknown ids also
            // return the opponent.
            return GetFieldGuardianByUser( _battleInfo.IsSelfUser( userId ) );
        }

        public FieldGuardian GetFieldGuardianByUser( bool isSelf ) {
            if( isSelf ) {
                return _selfGuardian;
            } else {
                return _opponentGuardian;
            }
        }

        /// <summary>
        /// Dims one side's guardian base to the non-target alpha and notifies that side's life
        /// container. Any id that is not the self user dims the opponent side.
        /// </summary>
        public void EnterChoiceModeNonAppealView( uint userId ) {
            if ( _battleInfo.IsSelfUser(userId) ) {
                _selfGuardianBaseCanvasGroup.alpha = _choiceModeNonTargetAlpha;
                _selfGuardianLifeContainer.OnEnterChoiceModeNonAppealView();
            } else {
                _opponentGuardianBaseCanvasGroup.alpha = _choiceModeNonTargetAlpha;
                _opponentGuardianLifeContainer.OnEnterChoiceModeNonAppealView();
            }
        }

        public void ExitChoiceModeNonAppealView( uint userId ) {
            if ( _battleInfo.IsSelfUser(userId) ) {
                _selfGuardianBaseCanvasGroup.alpha = 1;
                _selfGuardianLifeContainer.OnExitChoiceModeNonAppealView();
            } else {
                _opponentGuardianBaseCanvasGroup.alpha = 1;
                _opponentGuardianLifeContainer.OnExitChoiceModeNonAppealView();
            }
        }

        /// <summary>
        /// On the first call for a side, the aura prefab is loaded, spawned under that side's
        /// effect anchor and cached. Later calls reactivate the cached instance instead of spawning
        /// a new one. Both paths then play Start.
        /// </summary>
        public void ActivateAwakeLoopEffect(bool isSelf) {
            if( isSelf ) {
                if( _selfGuardianAwakenEffect == null ) {
                    GameObject prefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab( ResourceManager.PrefabType.UIEffect, "Guardian/GuardianAwakeningAuraSelf" );
                    _selfGuardianAwakenEffect = CommonUITools.SpawnPrefab( prefab, _selfGuardianEffectTransform );
                    AnimatorHandler animatorHandler = _selfGuardianAwakenEffect.GetComponent< AnimatorHandler >();
                    animatorHandler.Play( "Start" );
                } else {
                    _selfGuardianAwakenEffect.SetActive( true );
                    AnimatorHandler animatorHandler = _selfGuardianAwakenEffect.GetComponent< AnimatorHandler >();
                    animatorHandler.Play( "Start" );
                }
            } else {
                if( _opponentGuardianAwakenEffect == null ) {
                    GameObject prefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab( ResourceManager.PrefabType.UIEffect, "Guardian/GuardianAwakeningAuraOpponent" );
                    _opponentGuardianAwakenEffect = CommonUITools.SpawnPrefab( prefab, _opponentGuardianEffectTransform );
                    AnimatorHandler animatorHandler = _opponentGuardianAwakenEffect.GetComponent< AnimatorHandler >();
                    animatorHandler.Play( "Start" );
                } else {
                    _opponentGuardianAwakenEffect.SetActive( true );
                    AnimatorHandler animatorHandler = _opponentGuardianAwakenEffect.GetComponent< AnimatorHandler >();
                    animatorHandler.Play( "Start" );
                }
            }
        }

        /// <summary>
        /// Only hides the cached aura, so ActivateAwakeLoopEffect can show it again later without
        /// loading the prefab.
        /// </summary>
        public void DeactivateAwakeLoopEffect(bool isSelf) {
            if( isSelf ) {
                _selfGuardianAwakenEffect.SetActive( false );
            } else {
                _opponentGuardianAwakenEffect.SetActive( false );
            }
        }

        /// <summary>
        /// Spawns a new end-of-awakening effect on every call. The animation's event callback
        /// receives a string: the TurnEnd event completes result, and every other event invokes
        /// action, so action runs once for each such event the animation raises. The completion
        /// callback destroys the spawned object.
        /// </summary>
        public void ActivateAwakeEndEffectAction(bool isSelf ,  Action action , AnimationResult result ) {
            if(isSelf)
            {
                GameObject prefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab( ResourceManager.PrefabType.UIEffect, "Guardian/GuardianAwakeningAuraEndSelf" );
                GameObject deAwakeningGameObject = CommonUITools.SpawnPrefab( prefab,
                                                                              _selfGuardianEffectTransform );
                AnimatorHandler animatorHandler = deAwakeningGameObject.GetComponent< AnimatorHandler >();
                animatorHandler.Play( "Start", ( str ) => {
                    if( str == "TurnEnd" ) {
                        result.Done();
                    } else {
                        action.Invoke();
                    }
                }, () => {
                    GameObject.Destroy( deAwakeningGameObject );
                }, false );
            } else {
                GameObject prefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab( ResourceManager.PrefabType.UIEffect, "Guardian/GuardianAwakeningAuraEndOpponent" );
                GameObject deAwakeningGameObject = CommonUITools.SpawnPrefab( prefab,
                                                                              _opponentGuardianEffectTransform );
                AnimatorHandler animatorHandler = deAwakeningGameObject.GetComponent< AnimatorHandler >();
                animatorHandler.Play( "Start", ( str ) => {
                    if( str == "TurnEnd" ) {
                        result.Done();
                    } else {
                        action.Invoke();
                    }
                }, () => {
                    GameObject.Destroy( deAwakeningGameObject );
                }, false);                
            }
        }

        /// <summary>
        /// Acts only when the cached aura exists and is active. It spawns the losing effect and
        /// then hides the aura, so a second call finds the aura inactive and does nothing. Calling
        /// it before any aura was spawned is also a no-op.
        /// </summary>
        public void PlayAwakeAuraEnd(bool isSelf) {
            if( isSelf ) {
                if( _selfGuardianAwakenEffect != null && _selfGuardianAwakenEffect.activeSelf ) {
                    GameObject prefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab( ResourceManager.PrefabType.UIEffect, "Guardian/GuardianAwakeningAuraLoseEndSelf" );
                    // The self branch spawns under _selfGuardianEffectTransform.
                    GameObject losingGameObject = CommonUITools.SpawnPrefab( prefab, _selfGuardianEffectTransform );
                    AnimatorHandler animatorHandler = losingGameObject.GetComponent< AnimatorHandler >();
                    animatorHandler.Play( "Start" );
                    
                    _selfGuardianAwakenEffect.SetActive( false );
                }
            } else {
                if( _opponentGuardianAwakenEffect != null && _opponentGuardianAwakenEffect.activeSelf ) {
                    GameObject prefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab( ResourceManager.PrefabType.UIEffect, "Guardian/GuardianAwakeningAuraLoseEndSelf" );
                    GameObject losingGameObject = CommonUITools.SpawnPrefab( prefab, _opponentGuardianEffectTransform );
                    AnimatorHandler animatorHandler = losingGameObject.GetComponent< AnimatorHandler >();
                    animatorHandler.Play( "Start" );
                    
                    _opponentGuardianAwakenEffect.SetActive( false );
                }
            }
        }
        /// <summary>
        /// Returns the container for a side, the same way GetFieldGuardianByUser chooses between
        /// the two guardians.
        /// </summary>
        public GuardianFrameContainer GetGuardianFrameContainer( bool isSelf ) {
            if( isSelf ) {
                return _selfGuardianFrameContainer;
            } else {
                return _opponentGuardianFrameContainer;
            }
        }
    }
}
