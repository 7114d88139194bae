using System.Collections.Generic;
using Mana.GameComponent.Battle.Controller;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle
{
    /// <summary>
    /// CPUの対戦モードの処理を行う.
    /// </summary>
    public class BattleModeCPU : BattleModeBase
    {
        // CPUのAIコントローラー.
        private CPUAIController _cpuAIController;

        /// <summary>
        /// バトル情報の初期化を行う.
        /// </summary>
        /// <param name="battleInfo">バトル情報DTO.</param>
        public BattleModeCPU(BattleInfo battleInfo, CPUAIController cpuAIController) : base(battleInfo)
        {
           // The controller is given from outside; TurnStart and Update both call it without a
           // null check.
           _cpuAIController = cpuAIController;
        }

        /// <summary>
        /// カードドローを処理する.
        /// </summary>
        /// <param name="callerUserId">呼び出し元ユーザーID.</param>
        /// <param name="targetUserId">対象ユーザーID.</param>
        /// <param name="drawNum">ドロー枚数.</param>
        /// <returns>結果データを格納するキュー.</returns>
        public override Queue<LogicResultDataBase> DrawCard(uint callerUserId, uint targetUserId, uint drawNum)
        {
            // In CPU mode this returns no result queue; callers receive null here.
            return null;
        }

        /// <summary>
        /// プレイヤーのカードプレイを処理する.
        /// </summary>
        /// <param name="sequentialCardId">手札のカードに対しての連番のカードID.</param>
        /// <param name="userId">カードプレイを使用したユーザーID.</param>
        /// <param name="cardId">カードID.</param>
        /// <param name="battleTargetInfo">ターゲット情報.</param>
        /// <param name="choiceBattleTargetInfo">選択ターゲット情報.</param>
        /// <returns>結果データを格納するキュー.</returns>
        public override Queue<LogicResultDataBase> UseCard(uint sequentialCardId,
            uint userId, uint cardId, BattleTargetInfo battleTargetInfo,
            BattleTargetInfo choiceBattleTargetInfo = null)
        {
            return null;
        }

        /// <summary>
        /// プレイヤーのターン終了を処理する（時間切れの場合）.
        /// </summary>
        /// <param name="userId">プレイヤーのユーザーID.</param>
        /// <returns>結果データを格納するキュー.</returns>
        public override Queue<LogicResultDataBase> TurnEnd(uint userId, bool isTimeUp)
        {
            return null;
        }

        /// <summary>
        /// プレイヤーの攻撃を処理する.
        /// </summary>
        /// <param name="attackerUserId">攻撃ユーザーID.</param>
        /// <param name="attackerFieldIndex">攻撃者のフィールドインデックス.</param>
        /// <param name="battleTargetInfo">ターゲット情報.</param>
        /// <returns>結果データを格納するキュー.</returns>
        public override Queue<LogicResultDataBase> Attack(uint attackerUserId, uint attackerFieldIndex,
            BattleTargetInfo battleTargetInfo)
        {
            return null;
        }

        /// <summary>
        /// ターゲットを選択して発動された守護神パワーの処理する.
        /// </summary>
        /// <param name="callerUserId">呼び出しユーザーID.</param>
        /// <param name="battleTargetInfo">ターゲット情報</param>
        /// <returns>結果データを格納するキュー.</returns>
        public override Queue<LogicResultDataBase> UseGuardianPower(uint callerUserId, BattleTargetInfo battleTargetInfo)
        {
            return null;
        }

        /// <summary>
        /// ターン開始を適用する.
        /// </summary>
        /// <param name="callerUserId">呼び出しユーザーID.</param>
        /// <param name="targetUserId">対象ユーザーID.</param>
        /// <returns>結果データを格納するキュー.</returns>
        public override Queue<LogicResultDataBase> TurnStart(uint callerUserId, uint targetUserId)
        {
            // The AI is told the turn has started, but the caller still gets no result queue.
            _cpuAIController.TurnStart();
            return null;
        }

        /// <summary>
        /// マリガンを実行する.
        /// </summary>
        /// <param name="callerUserId">呼び出しユーザーID.</param>
        /// <param name="selectedCardIdList">選択された手札のカードID一覧（連番).</param>
        /// <returns>結果データを格納するキュー.</returns>
        public override Queue<LogicResultDataBase> DoMulligan(uint callerUserId, uint[] selectedCardIdList)
        {
            return null;
        }

        /// <summary>
        /// 降参コマンドを処理する.
        /// </summary>
        /// <param name="callerUserid">降参したユーザーID.</param>
        /// <returns>結果データを格納するキュー.</returns>
        public override Queue<LogicResultDataBase> GiveUp(uint callerUserid)
        {
            return null;
        }

        /// <summary>
        /// 更新処理を行う.
        /// </summary>
        public override void Update()
        {
            // Runs every update and passes the current battle info to the AI.
            _cpuAIController.UpdateCPU(_battleInfo);
        }
    }
}
