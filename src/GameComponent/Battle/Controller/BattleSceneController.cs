/*
 * Runs each battle action (draw, turn start and end, card use, attack, guardian power, mulligan,
 * surrender) through the battle logic, which returns a queue of result data. The controller
 * records the action in the record keeper, appends marker results, and passes the queue to the
 * animation player, which feeds view commands into the invoker that UpdateOfMainPhase and
 * ViewCommandCount also use. Actions raised by the local player are then forwarded to the battle
 * mode. Hand and field pointer events go to the battle mode during the player's own turn and to
 * the opponent action controller otherwise. Both _Initialize and SetupBattleModeAndLogic must have
 * run before any action, since every action reads _battleInfo, _battleLogic or _battleMode.
 */
using System.Collections.Generic;
using UnityEngine;
using Mana.GameComponent.Battle.Command;
using Mana.GameComponent.Battle.Record;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Chat;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.Framework.GameComponent;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using static Mana.Model.Config;
using Mana.Model.MasterData;

namespace Mana.GameComponent.Battle.Controller
{
    // この機能を戦闘内機能の操作以外で使わないように注意する
    // （例えばメニューで表示しようとして、メニューからこの機能を使うなど。）
    public class BattleSceneController : SceneSingleton<BattleSceneController> {
        /// <summary>
        /// Shown by ShowAlert with localized text, including validation failures and the forced
        /// turn-end message.
        /// </summary>
        [SerializeField]
        private AlertWindow _alertWindow;
        /// <summary>
        /// Locks the turn-end button, switches the display to the enemy side, and is told by
        /// ActionableCheck when the local player can no longer act.
        /// </summary>
        [SerializeField]
        private TurnController _turnController;
        // どちらのモードを実行するのかを指定する。
        private BattleModeBase _battleMode;
        // 戦闘の初期化情報
        private BattleInfo _battleInfo;
        // ロジック処理と演出再生処理を管理している
        private BattleLogic _battleLogic;
        // アニメーションプレイヤー
        private BattleAnimationPlayer _animationPlayer;
        // ViewCommand処理の順序を管理している
        private ViewCommandInvoker _viewCommandInvoker;
        private FieldCard _onTouchFieldCard;
        private uint _onSelectOpponentHandCardIndex;
        /// <summary>
        /// Scene singleton fetched in _Initialize. It supplies the tutorial, chat, turn,
        /// target-choice and opponent-action controllers and the record keeper.
        /// </summary>
        private BattleUI _battleUI;
        private ChoiceTargetController _choiceTargetController;

        /// BattleModeの中から、なんらかの処理をユーザが行ったときの通知を受け取るためのイベント。
        public event System.Action onUserAction = () => {};

        public BattleModeBase BattleMode {
            get{
                return _battleMode;
            }
        }

        /// <summary>
        /// Read through on every access, so the record keeper is always the one BattleUI currently
        /// holds.
        /// </summary>
        private RecordKeeper _rk {
            get { return _battleUI.RecordKeeper; }
        }

        // メイン状態に遷移したかどうか
        public bool HasReachedMainState {
            get;
            set;
        }

        /// <summary>
        /// Clears HasReachedMainState and gathers battle info and UI from scene singletons. The
        /// invoker created here is handed to the animation player, so the commands that player
        /// produces are the ones UpdateOfMainPhase runs and ViewCommandCount counts.
        /// </summary>
        protected override void _Initialize()
        {
            base._Initialize();

            HasReachedMainState = false;
            _battleInfo = Mana.GameComponent.Common.SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
            _battleUI = Mana.GameComponent.Common.SceneSingleton<BattleUI>.Instance;
            _choiceTargetController = _battleUI.GetChoiceTargetController();
            _viewCommandInvoker = new ViewCommandInvoker();
            _animationPlayer = new BattleAnimationPlayer(_viewCommandInvoker, new ViewCommandFactory(), _battleUI);
        }

        /// <summary>
        /// inGame開始時に戦場の初期化を行うメソッド
        /// </summary>
        public void SetupBattleModeAndLogic(BattleModeBase battleMode, BattleLogic battleLogic) {
            // Plain assignment with no null check; every action and update method dereferences
            // these two fields.
            _battleMode = battleMode;
            _battleLogic = battleLogic;
        }

        /// <summary>
        /// Runs no tutorial or validation check. The logic result is always recorded, and
        /// isAnimation=false skips only playback, so the logic state still changes.
        /// shouldIncrementSeqId is passed straight to the logic.
        /// </summary>
        public void DrawCard(uint callerUserId, uint targetUserId, uint drawNum, bool isAnimation = true, bool shouldIncrementSeqId = true) {
            if(_battleInfo.IsGameOver) {
                return;
            }

            Queue<LogicResultDataBase> queue = _battleLogic.DrawCard(callerUserId, targetUserId, drawNum, shouldIncrementSeqId);
            _rk.Put(RecordKeeper.ActionType.DrawCard, callerUserId, targetUserId, drawNum);

            if(isAnimation) {
                _animationPlayer.Play(queue, BattleAnimationPlayer.UserOperation.None);
            }

            // Only draws whose caller is the local player are forwarded to the battle mode.
            if(_battleInfo.IsSelfUser(callerUserId)) {
                _battleMode.DrawCard(callerUserId, targetUserId, drawNum);
            }
        }

        // ターン開始
        public void TurnStart(uint callerUserId, uint targetUserId) {
            if(_battleInfo.IsGameOver) {
                return;
            }

            // The validation check comes before recording, so a rejected turn start is neither
            // recorded nor played.
            Queue<LogicResultDataBase> resultQueue = _battleLogic.TurnStart(callerUserId, targetUserId);

            if(_ShowAlertIfHasValidationResult(callerUserId, resultQueue)) {
                return;
            }

            _rk.Put(RecordKeeper.ActionType.TurnStart, callerUserId, targetUserId);

            // LogicResult.TURN_STARTだけだと誰のターンが始まったのか分からないので、LOCK/UNLOCKを追加する。
            if(_battleInfo.IsSelfUser(callerUserId)) {
                resultQueue.Enqueue(new LogicResultData(CommandType.SelfTurnStartUnlock.ToString(), CommandSource.BuildSystemCommandSource(callerUserId), _battleInfo, null));
            }

            // Plays with UserOperation.TurnStart, unlike DrawCard and TurnEnd, which use None.
            _animationPlayer.Play(resultQueue, BattleAnimationPlayer.UserOperation.TurnStart);
        }

        /// <summary>
        /// ターンエンドボタンがクリックされた際の挙動
        /// </summary>
        public void TurnEnd(uint callerUserId, bool isTimeUp) {
            // Fires before the game-over check, so listeners are notified even after the game has
            // ended.
            onUserAction();

            if(_battleInfo.IsGameOver) {
                // After game over, the button is locked only once; the IsButtonLocked guard stops
                // repeated locking. The switch is told whether any view commands are still
                // pending.
                if(!_turnController.IsButtonLocked) {
                    _turnController.LockTurnEndButton(true);
                    _turnController.SwitchToEnemyInEffect(ViewCommandCount() > 0);
                }
                return;
            }

            var tutorialController = _battleUI.GetTutorialController();
            // Checks run in this order: tutorial rules, then CanTurnEnd, then the logic's own
            // validation. A false CanTurnEnd returns silently, with no alert and no record.
            if(tutorialController.ShowAlertIfInvalidByTurnEnd(callerUserId)) {
                return;
            }

            if(_battleLogic.CanTurnEnd(callerUserId) == false) {
                return;
            }

            Queue<LogicResultDataBase> resultQueue = _battleLogic.TurnEnd(callerUserId, isTimeUp);
            if(_ShowAlertIfHasValidationResult(callerUserId, resultQueue)) {
                return;
            }

            _rk.Put(RecordKeeper.ActionType.TurnEnd, callerUserId, isTimeUp);

            if(_battleInfo.IsSelfUser(callerUserId)) {
                // Enqueued after all turn-end results, so the lock marker plays last.
                resultQueue.Enqueue(new LogicResultData(CommandType.SelfTurnEndLock.ToString(), CommandSource.BuildSystemCommandSource(callerUserId), _battleInfo, null));
            }

            if(isTimeUp && _battleInfo.IsSelfUser(callerUserId)) {
                ShowAlert("BATTLE_SCENE_FORCE_TURN_END_MESSAGE");
            }
            if(_battleInfo.IsSelfUser(callerUserId)) {
                // ViewCommandでの演出がある場合、すぐにターンエンドにせず少し待たせることで余韻を出すための判定。
                bool isCallSubSkillLogicResult = false;
                // Uses exact type equality, so only an entry whose runtime type is
                // SubSkillLogicResultData counts, not a subclass. Play has not run yet at this
                // point, so ViewCommandCount reflects only commands left from earlier actions.
                // Example: an empty invoker plus one SubSkillLogicResultData in the queue gives
                // true, and the switch is delayed.
                var array = resultQueue.ToArray();
                for(int i=0; i<array.Length; i++) {
                    if(array[i].GetType() == typeof(SubSkillLogicResultData)) {
                        isCallSubSkillLogicResult = true;
                        break;
                    }
                }
                _turnController.SwitchToEnemyInEffect(ViewCommandCount() > 0 || isCallSubSkillLogicResult);
            }

            _animationPlayer.Play(resultQueue, BattleAnimationPlayer.UserOperation.None);

            if(_battleInfo.IsSelfUser(callerUserId)) {
                // The battle mode is told after playback starts, and only for the local player's
                // own turn end.
                _battleMode.TurnEnd(callerUserId, isTimeUp);
            }
        }

        /// <summary>
        /// BattleMode.UseCardのvalidateのみ。
        /// </summary>
        /// <param name="battleTargetInfo">Battle target info.</param>
        public bool ValidateUseCard(uint sequentialCardId, uint callerUserId, uint cardId, BattleTargetInfo battleTargetInfo) {
            // A null queue means the use is valid. Any non-null queue counts as failure, even an
            // empty one. An empty queue returns false with no alert, because the alert helper
            // needs Count > 0.
            if(_battleInfo.IsGameOver) {
                return false;
            }

            var tutorialController = _battleUI.GetTutorialController();
            if(tutorialController.ShowAlertIfInvalidByUseCard(callerUserId, cardId, battleTargetInfo)) {
                return false;
            }

            // Builds a fresh CardInfo from the id on each call; UseCard builds its own again.
            CardInfo card = CardInfo.Create(cardId);
            Queue<LogicResultDataBase> resultQueue = _battleLogic.ValidateUseCard(sequentialCardId, callerUserId, card, battleTargetInfo);

            if(resultQueue != null) {
                _ShowAlertIfHasValidationResult(callerUserId, resultQueue);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 対象を選択する状態に移行します。
        /// </summary>
        public void ChooseTarget(
            uint callerUserId,
            SelfHandCard selfHandCard,
            BattleTargetInfo dropBattleTargetInfo,
            IDroppedTarget droppedTarget,
            System.Action<BattleTargetInfo> choiceSuccessCallback,
            // 選択をキャンセルした際にどうなるか
            System.Action choiceCancelCallback) {
            // Forwards the callbacks to the choice controller. Which callback runs, and when, is
            // decided there.
            _choiceTargetController.StartChoiceTarget(selfHandCard, dropBattleTargetInfo, droppedTarget, choiceSuccessCallback, choiceCancelCallback);
        }

        /// <summary>
        /// 対象選択状態を解除します。
        /// </summary>
        public void ResetChooseTarget() {
            _choiceTargetController.ResetChoiceTargetParam();
        }

        // BattleUIから使用する場合は先にValidateを使用しないとエラーになる。
        public void UseCard(uint sequentialCardId, uint callerUserId, uint cardId, BattleTargetInfo dropBattleTargetInfo, BattleTargetInfo choiceBattleTargetInfo = null) {
            // Runs no game-over, tutorial or validation check of its own; it relies on the caller
            // having called ValidateUseCard first.
            onUserAction();

            CardInfo card = CardInfo.Create(cardId);
            Queue<LogicResultDataBase> resultQueue = _battleLogic.UseCard(sequentialCardId, callerUserId, card, dropBattleTargetInfo, choiceBattleTargetInfo);
            _rk.Put(RecordKeeper.ActionType.UseCard, sequentialCardId, callerUserId, cardId, dropBattleTargetInfo, choiceBattleTargetInfo);
            CommandSource commandSource = CommandSource.BuildPlayerCommandSource(callerUserId, card);
            // UseCard内での各処理タイミングでは、スキルの対象を切り替える必要があるため、ここで通知する
            resultQueue.Enqueue(new LogicResultData(CommandType.UseCardStart.ToString(), commandSource, _battleInfo, null));
            resultQueue.Enqueue(new LogicResultData(CommandType.UseCardEnd.ToString(), commandSource, _battleInfo, null));
            _animationPlayer.Play(resultQueue, BattleAnimationPlayer.UserOperation.UseCard);

            // Runs after Play is called, against the state the logic has already updated, so a
            // card that leaves the player with no action can trigger the automatic turn end.
            ActionableCheck();

            if(_battleInfo.IsSelfUser(callerUserId)) {
                _battleMode.UseCard(sequentialCardId, callerUserId, cardId, dropBattleTargetInfo, choiceBattleTargetInfo);
            }
        }

        public bool Attack(uint callerUserId, uint attackerFieldIndex, BattleTargetInfo battleTargetInfo) {
            onUserAction();

            if(_battleInfo.IsGameOver) {
                return false;
            }

            var tutorialController = _battleUI.GetTutorialController();
            if(tutorialController.ShowAlertIfInvalidByAttack(callerUserId, attackerFieldIndex)) {
                return false;
            }

            Queue<LogicResultDataBase> resultQueue = _battleLogic.Attack(callerUserId, attackerFieldIndex, battleTargetInfo);

            if(_ShowAlertIfHasValidationResult(callerUserId, resultQueue)) {
                return false;
            }

            // An empty queue with no validation entry means the attack produced nothing. It
            // returns false and records nothing.
            if(resultQueue.Count == 0) {
                return false;
            }

            _rk.Put(RecordKeeper.ActionType.Attack, callerUserId, attackerFieldIndex, battleTargetInfo);
            CommandSource commandSource = CommandSource.BuildSystemCommandSource(callerUserId);
            BattleUser user = _battleInfo.GetUserByUserId(callerUserId);
            // The attacker is looked up by field index after the logic call. The same card goes
            // into both the AttackStart and AttackEnd markers, which are appended after all logic
            // results.
            UserCard userCard = user.GetCreatureUserCardByFieldIndex(attackerFieldIndex);
            resultQueue.Enqueue(new AttackTriggerCommandResult(CommandType.AttackStart.ToString(), commandSource, _battleInfo, battleTargetInfo, userCard));
            resultQueue.Enqueue(new AttackTriggerCommandResult(CommandType.AttackEnd.ToString(), commandSource, _battleInfo, battleTargetInfo, userCard));
            _animationPlayer.Play(resultQueue, BattleAnimationPlayer.UserOperation.Attack);

            ActionableCheck();

            if(_battleInfo.IsSelfUser(callerUserId)) {
                _battleMode.Attack(callerUserId, attackerFieldIndex, battleTargetInfo);
            }
            // True only when the attack passed every check and was played; the battle mode is
            // notified only for the local player.
            return true;
        }

        public bool UseGuardianPower(uint callerUserId, BattleTargetInfo battleTargetInfo) {
            onUserAction();

            if(_battleInfo.IsGameOver) {
                return false;
            }

            var tutorialController = _battleUI.GetTutorialController();
            if(tutorialController.ShowAlertIfInvalidByGuardianPower(callerUserId, battleTargetInfo)) {
                return false;
            }

            // The skill comes from the caller's own user data, so each side uses its own guardian
            // power.
            var battleSkill = _battleInfo.GetUserByUserId(callerUserId).GuardianPowerSkill;
            Queue<LogicResultDataBase> resultQueue = _battleLogic.UseGuardianPower(callerUserId, battleSkill, battleTargetInfo);

            if(_ShowAlertIfHasValidationResult(callerUserId, resultQueue)) {
                return false;
            }

            _rk.Put(RecordKeeper.ActionType.UseGuardianPower, callerUserId, battleTargetInfo);
            // The auto chat is shown for either player, before the animation starts.
            _battleUI.GetChatController().ShowAutoChat(ChatBalloon.AutoChatType.UseGuardianPower, callerUserId);
            CommandSource commandSource = CommandSource.BuildGuardianPowerCommandSource(callerUserId);
            resultQueue.Enqueue(new LogicResultData(CommandType.UseGuardianPowerStart.ToString(), commandSource, _battleInfo, null));
            resultQueue.Enqueue(new LogicResultData(CommandType.UseGuardianPowerEnd.ToString(), commandSource, _battleInfo, null));
            _animationPlayer.Play(resultQueue, BattleAnimationPlayer.UserOperation.UseGuardianPower);

            ActionableCheck();

            if(_battleInfo.IsSelfUser(callerUserId)) {
                _battleMode.UseGuardianPower(callerUserId, battleTargetInfo);
            }
            return true;
        }

        public uint[] DoMulligan(uint callerUserId, uint[] selectedCardIdList) {
            // After game over, an empty array is returned and the logic is not called.
            if(_battleInfo.IsGameOver) {
                return new uint[0];
            }

            // Runs no tutorial or validation check and plays no animation. Recording and
            // battle-mode forwarding happen before the result is read.
            Queue<LogicResultDataBase> resultQueue = _battleLogic.DoMulligan(callerUserId, selectedCardIdList);
            _rk.Put(RecordKeeper.ActionType.DoMulligan, callerUserId, selectedCardIdList);

            if(_battleInfo.IsSelfUser(callerUserId)) {
                _battleMode.DoMulligan(callerUserId, selectedCardIdList);
            }

            // Only the first queued result is read, as a MulliganResultData, and its drawn card
            // ids are returned to the caller.
            MulliganResultData mulliganResultData = resultQueue.Dequeue() as MulliganResultData;
            return mulliganResultData.DrawCardIds;
        }

        public void GiveUp(uint callerUserId) {
            if(_battleInfo.IsGameOver) {
                return;
            }

            // ForceGoResult gets false when the local player surrendered and true when the other
            // player did. The logic is not called and nothing is recorded.
            if(_battleInfo.IsSelfUser(callerUserId)) {
                _battleUI.ForceGoResult(false);
            } else {
                _battleUI.ForceGoResult(true);
            }

            if(_battleInfo.IsSelfUser(callerUserId)) {
                _battleMode.GiveUp(callerUserId);
            }
        }

        public void SyncTimerGauge(uint callerUserId, float time) {
            _battleUI.GetTurnController().SyncTimerGauge(time);
        }

        public void ShowChat(uint callerUserId, uint guardianId, int chatId) {
            onUserAction();

            // The local player's chat is forwarded to the battle mode and plays a sound effect.
            // The balloon is shown for both sides, with the last argument true only for the
            // opponent's chat.
            bool isSelfUser = _battleInfo.IsSelfUser(callerUserId);
            if(isSelfUser) {
                _battleMode.ShowChat(callerUserId, guardianId, chatId);

                GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_036_chat_sellect");
            }
            _battleUI.GetChatController().GetChatBalloon(callerUserId).Show(guardianId, chatId, null, !isSelfUser);
        }

        /// <summary>
        /// Routing shared by the hand and field pointer handlers below. During the local player's
        /// turn, every event goes to the battle mode whatever the user id. Otherwise, only events
        /// from another user go to the opponent action controller. Example: the local player's own
        /// event outside their turn matches neither branch and is dropped.
        /// </summary>
        public void OnHandCardSelected(uint cardUsedUserId, uint sequentialCardId) {
            if(_battleInfo.IsSelfTurn()) {
                _battleMode.OnHandCardSelected(cardUsedUserId, sequentialCardId);
            } else if(!_battleInfo.IsSelfUser(cardUsedUserId)) {
                _battleUI.GetOpponentActionController().OnHandCardSelected(cardUsedUserId, sequentialCardId);
            }
        }

        public void OnHandCardDropped(uint cardUsedUserId, uint sequentialCardId) {
            if(_battleInfo.IsSelfTurn()) {
                _battleMode.OnHandCardDropped(cardUsedUserId, sequentialCardId);
            } else if(!_battleInfo.IsSelfUser(cardUsedUserId)) {
                _battleUI.GetOpponentActionController().OnHandCardDropped(cardUsedUserId, sequentialCardId);
            }
        }

        public void OnHandCardMoveStarted(uint cardUsedUserId, uint sequentialCardId) {
            if(_battleInfo.IsSelfTurn()) {
                _battleMode.OnHandCardMoveStarted(cardUsedUserId, sequentialCardId);
            } else if(!_battleInfo.IsSelfUser(cardUsedUserId)) {
                _battleUI.GetOpponentActionController().OnHandCardMoveStarted(cardUsedUserId, sequentialCardId);
            }
        }

        public void OnHandCardMoveEnded(uint cardUsedUserId, uint sequentialCardId) {
            if(_battleInfo.IsSelfTurn()) {
                _battleMode.OnHandCardMoveEnded(cardUsedUserId, sequentialCardId);
            } else if(!_battleInfo.IsSelfUser(cardUsedUserId)) {
                _battleUI.GetOpponentActionController().OnHandCardMoveEnded(cardUsedUserId, sequentialCardId);
            }
        }

        public void OnHandCardReturned(uint cardUsedUserId, uint sequentialCardId, bool isMove) {
            if(_battleInfo.IsSelfTurn()) {
                _battleMode.OnHandCardReturned(cardUsedUserId, sequentialCardId, isMove);
            } else if(!_battleInfo.IsSelfUser(cardUsedUserId)) {
                _battleUI.GetOpponentActionController().OnHandCardReturned(cardUsedUserId, sequentialCardId, isMove);
            }
        }

        public void OnFieldCardPointerDown(uint userId, uint targetUserId, uint fieldIndex) {
            if(_battleInfo.IsSelfTurn()) {
                _battleMode.OnFieldCardPointerDown(userId, targetUserId, fieldIndex);
            } else if(!_battleInfo.IsSelfUser(userId)) {
                _battleUI.GetOpponentActionController().OnFieldCardPointerDown(userId, targetUserId, fieldIndex);
            }
        }

        public void OnFieldCardPointerUp(uint userId, uint targetUserId, uint fieldIndex) {
            if(_battleInfo.IsSelfTurn()) {
                _battleMode.OnFieldCardPointerUp(userId, targetUserId, fieldIndex);
            } else if(!_battleInfo.IsSelfUser(userId)) {
                _battleUI.GetOpponentActionController().OnFieldCardPointerUp(userId, targetUserId, fieldIndex);
            }
        }

        /// <summary>
        /// フィールドカードの選択を解除した
        /// </summary>
        /// <param name="isSend">true:盤面操作系の送信操作。false:相手操作の受信操作。どっちか迷ったら、とりあえずfalse</param>
        public void OnFieldCardDeselected(bool isSend) {
            // Routed by isSend instead of by turn. The caller says whether this is an outgoing
            // operation or a received one.
            if(isSend) {
                _battleMode.OnFieldCardDeselected();
            } else {
                _battleUI.GetOpponentActionController().OnFieldCardDeselected();
            }
        }

        // ここからの処理はBattleSceneControllerを介さなくても反映処理を行えるようにしているため、送信も対戦相手も同じように呼ばれんる
        public void OnGuardianPowerPointerDown(bool isSend) {
            if(isSend) {
                _battleMode.OnGuardianPowerPointerDown();
            } else {
                _battleUI.GetOpponentActionController().OnGuardianPowerPointerDown();
            }
        }

        // ここからの処理はBattleSceneControllerを介さなくても反映処理を行えるようにしているため、送信も対戦相手も同じように呼ばれんる
        public void OnGuardianPowerPointerUp(bool isSend) {
            if(isSend) {
                _battleMode.OnGuardianPowerPointerUp();
            } else {
                _battleUI.GetOpponentActionController().OnGuardianPowerPointerUp();
            }
        }

        /// <summary>
        /// 成長などでIsActionableに変化を及ぼす場合に、ターンエンドの自動実施判定を行う
        /// </summary>
        public void ActionableCheck() {
            // Builds a new checker over the current battle info on each call. An automatic turn
            // end is triggered only when nothing is actionable and it is the local player's turn.
            var checker = new ActionableChecker(_battleInfo);
            bool isActionable = checker.Check().IsActionable;

            if(!isActionable && _battleInfo.IsSelfTurn()) {
                _turnController.OnNotActionable();
            }
        }

        /// <summary>
        /// Only the head of the queue is inspected; the Count check keeps Peek off an empty queue.
        /// It returns true when the caller must abort.
        /// </summary>
        private bool _ShowAlertIfHasValidationResult(uint callerUserId, Queue<LogicResultDataBase> resultQueue) {
            if(resultQueue.Count > 0 && resultQueue.Peek() as ValidationResultData != null) {
                // 仮にサーバ側との不整合が発生するようであれば、対処を行う
                if(!_battleInfo.IsSelfUser(callerUserId)) {
                    MANA_ASSERT.Fail(ErrorCode.NOT_IMPLEMENTED, "外部からのRPCで、このパスに入ることはない");
                    return true;
                }

                // Removes the validation entry and uses its name as the localization key for the
                // alert.
                ValidationResultData validationResultData = (ValidationResultData) resultQueue.Dequeue();
                ShowAlert(validationResultData.name);
                return true;
            }
            return false;
        }

        // メインフェーズのUpdate
        public void UpdateOfMainPhase() {
            // The invoker is advanced every frame, whoever's turn it is.
            _viewCommandInvoker.Update();

            // 自分のターンでは、UpdateもTurnControllerから直接操作される
            if(_battleInfo.IsSelfTurn()) {
                return;
            }

            // 次のターンに移ったら動かさない
            if(BattleGameInfo.Instance.AttackingSide.IsBattleStateMainEnd) {
                return;
            }

            _battleMode.Update();
        }

        /// <summary>
        /// Number of view commands still waiting in the shared invoker. TurnEnd uses this to decide
        /// whether to delay the switch to the enemy side.
        /// </summary>
        public int ViewCommandCount() {
            return _viewCommandInvoker.CommandCount();
        }

        public void UpdateViewCommandInvoker() {
            _viewCommandInvoker.Update();
        }

        // guiから次フェーズへの動作が起きたことを通知
        public void EnableGotoNextPhase() {
            // Each of these three methods forwards to the battle mode, so they need
            // SetupBattleModeAndLogic to have run.
            _battleMode.EnableGotoNextPhase();
        }

        // フェーズ移行が可能かチェックを行う
        public bool CanGotoNextPhase() {
            return _battleMode.CanGotoNextPhase();
        }

        // CanGotoNextPhaseメソッドが取るフラグをリセットし、再度フェーズ移行をチェックが行える様にする
        public void ResetCanGotoNextPhase() {
            _battleMode.ResetCanGotoNextPhase();
        }

        public void ShowAlert(string textKey) {
            // The key is resolved through LocalizationManager, and only the resolved text reaches
            // the alert window.
            _alertWindow.Show(GameSingleton<LocalizationManager>.Instance.GetText(textKey));
        }

        public void DeployCard(List<InitPlacementModel> initPlacementList) {
            // The deployment is neither validated nor recorded. Its results are played through the
            // scene instance's PlayForDebug with no user operation.
            var resultQueue = _battleLogic.DeployCardList(initPlacementList);
            BattleSceneController.Instance.PlayForDebug(resultQueue);
        }

        // デバック用で外部から演出を流したくてしょうがない場合。
        public void PlayForDebug(Queue<LogicResultDataBase> resultQueue) {
            // Plays any queue directly with UserOperation.None. It skips recording, validation,
            // markers and the actionable check.
            _animationPlayer.Play(resultQueue, BattleAnimationPlayer.UserOperation.None);
        }
    }
}
