/*
 * Defines the abstract base that each battle mode extends. It keeps the shared BattleInfo it
 * receives at construction. Subclasses must implement the game actions: drawing, using a card,
 * attacking, guardian power, turn start and end, mulligan and giving up. Each action returns a
 * queue of LogicResultDataBase entries describing what happened. The remaining members are virtual
 * hooks for input events, the timer, chat, per-frame updates and phase skipping. Their base
 * versions do nothing, except WaitUntilOpponentReady, which finishes at once, and
 * CanGotoNextPhase, which returns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mana.Model.Battle.Command;
using Mana.Model.Card;

namespace Mana.Model.Battle
{
    /// <summary>
    /// 戦闘モード処理のベースクラス。
    /// </summary>
    public abstract class BattleModeBase
    {
        /// <summary>戦闘定数データ。</summary>
        protected BattleInfo _battleInfo;

        // 何を送信先にするのかは継承先で実装されるので、abstract となる
        /// <summary>
        /// カードをドローする。
        /// </summary>
        /// <returns>ドロー時の結果</returns>
        public abstract Queue<LogicResultDataBase> DrawCard(uint callerUserId, uint targetUserId, uint drawNum);

        /// <summary>
        /// カードを使用する。
        /// </summary>
        /// <param name="sequentialCardId">使用したカードの連番</param>
        /// <param name="battleTargetInfo">対象情報。null可。</param>
        /// <param name="choiceTargetInfo">ユーザの選択情報。null可。</param>
        public abstract Queue<LogicResultDataBase> UseCard(uint sequentialCardId, uint cardUsedUserId, uint cardId,
            BattleTargetInfo battleTargetInfo, BattleTargetInfo choiceTargetInfo = null);

        /// <summary>
        /// ターン終了時の処理を行う。
        /// </summary>
        /// <param name="userId">使用したプレーヤー</param>
        /// <param name="isTimeUp">現フェイズのタイムアップしたかどうか</param>
        /// <returns>使用時の結果</returns>
        public abstract Queue<LogicResultDataBase> TurnEnd(uint userId, bool isTimeUp);

        /// <summary>
        /// 指定したフィールドの番号のクリーチャーで攻撃する。
        /// </summary>
        public abstract Queue<LogicResultDataBase> Attack(uint attackerUserId, uint fieldIndex,
            BattleTargetInfo battleTargetInfo);

        /// <summary>
        /// 守護獣のパワーを使用する
        /// </summary>
        /// <returns>守護獣のパワー使用の結果</returns>
        public abstract Queue<LogicResultDataBase> UseGuardianPower(uint callerUserId, BattleTargetInfo battleTargetInfo);

        /// <summary>ターン開始時の処理を行う。</summary>
        /// <param name="callerUserId">ターンを開始したユーザー</param>
        /// <param name="targetUserId">新しくターンを開始するユーザー</param>
        public abstract Queue<LogicResultDataBase> TurnStart(uint callerUserId, uint targetUserId);

        /// <summary>
        /// マリガンを実行する。
        /// </summary>
        /// <param name="callerUserId">マリガンを実行するユーザー</param>
        /// <param name="selectedCardIdList">マリガン対象のカードの連番の配列</param>
        public abstract Queue<LogicResultDataBase> DoMulligan(uint callerUserId, uint[] selectedCardIdList);

        /// <summary>
        /// Abstract like the other actions, so every concrete mode must decide how a give-up by
        /// callerUserId is processed and which results it queues.
        /// </summary>
        public abstract Queue<LogicResultDataBase> GiveUp(uint callerUserId);


        /// <summary>
        /// Stores the given BattleInfo as is, with no null check. Subclasses that read _battleInfo
        /// depend on the caller passing a real instance.
        /// </summary>
        public BattleModeBase(BattleInfo battleInfo)
        {
            _battleInfo = battleInfo;
        }

        /// <summary>開始時の処理。</summary>
        public virtual void Initialize() { }

        /// <summary>終了時の処理。UIなど、モデルではない対象は、終了時にここで終了させる。</summary>
        public virtual void Close() { }

        /// <summary>タイマーゲージを同期する。</summary>
        public virtual void SyncTimerGauge(uint callerUserId, float time) { }

        /// <summary>チャットのセリフを表示する。</summary>
        public virtual void ShowChat(uint callerUserId, uint guardianId, int soundId) { }

        /// <summary>手札のカードが選択された際の処理。</summary>
        public virtual void OnHandCardSelected(uint cardUsedUserId, uint sequentialCardId) { }

        /// <summary>手札のカードがドロップされた際の処理。</summary>
        public virtual void OnHandCardDropped(uint cardUsedUserId, uint sequentialCardId) { }

        /// <summary>手札のカードが移動を開始する際の処理。</summary>
        public virtual void OnHandCardMoveStarted(uint cardUsedUserId, uint sequentialCardId) { }

        /// <summary>手札のカードが移動を終了する際の処理。</summary>
        public virtual void OnHandCardMoveEnded(uint cardUsedUserId, uint sequentialCardId) { }

        /// <summary>手札のカードが戻った際の処理。</summary>
        /// <param name="isMove">カードを移動するのか、ただ戻るだけなのか。</param>
        public virtual void OnHandCardReturned(uint cardUsedUserId, uint sequentialCardId, bool isMove) { }

        /// <summary>守護獣のパワーが指し示された際の処理。</summary>
        public virtual void OnGuardianPowerPointerDown() { }

        /// <summary>守護獣のパワーがドロップされた際の処理。</summary>
        public virtual void OnGuardianPowerPointerUp() { }

        /// <summary>フィールドのカードが指し示された際の処理。</summary>
        public virtual void OnFieldCardPointerDown(uint userId, uint targetUserId, uint fieldIndex) { }

        /// <summary>フィールドのカードがドロップされた際の処理。</summary>
        public virtual void OnFieldCardPointerUp(uint userId, uint targetUserId, uint fieldIndex) { }

        /// <summary>フィールドのカードの選択が解除された際の処理。</summary>
        public virtual void OnFieldCardDeselected() { }

        /// <summary>フレーム更新時の処理。</summary>
        public virtual void Update() { }

        /// <summary>対戦相手の準備が完了するまで待つ処理。</summary>
        /// <param name="callback">完了した時のコールバック関数。</param>
        public virtual IEnumerator WaitUntilOpponentReady(Action callback)
        {
            // The base coroutine ends on its first step and never invokes callback. A mode whose
            // caller needs the callback to fire must override this method.
            yield break;
        }

        /// <summary> フェイズスキップ有効化可否を有効にする </summary>
        public virtual void EnableGotoNextPhase() { }
        /// <summary> フェイズスキップ有効化可否を送信する </summary>
        public virtual void InvokeEnableGotoNextPhase() { }
        /// <summary> フェイズスキップ可能か </summary>
        public virtual bool CanGotoNextPhase()
        {
            // Phase skipping is always allowed in the base. EnableGotoNextPhase and
            // ResetCanGotoNextPhase are no-ops here, so only an overriding mode can actually gate
            // skipping.
            return true;
        }
        /// <summary> フェイズスキップ可否を無効にする </summary>
        public virtual void ResetCanGotoNextPhase() { }

    }
}
