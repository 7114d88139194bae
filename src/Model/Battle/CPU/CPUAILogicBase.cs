namespace Mana.Model.Battle.CPU {
    using Card;
    using Card.Ability;
    using UnityEngine;

    /// <summary>
    /// CPUのAIロジックの基底となるクラスです。<br/>
    /// このクラスを継承してAIロジックを構成してください
    /// </summary>
    public abstract class CPUAILogicBase : ICPUAILogic {
        /// <summary>
        /// CPUがアクションすべき内容です。アクション（攻撃、カード使用、ターンエンド等）の情報を返却してください
        /// </summary>
        /// <param name="battleInfo"></param>
        /// <returns></returns>
        public abstract CPUActionInfo Think(BattleInfo battleInfo);

        /// <summary>
        /// このアクションで何手がCpuの思考の中で取られているか
        /// </summary>
		public int ActionCount { get; private set; }

        protected CPUAILogicBase() {
        }

        /// <summary>
        /// ターン初めの動作
        /// </summary>
        public void TurnStart() {
            // The count is per turn, so TurnStart must be called before the first Think of each
            // turn or the count carries over.
            ActionCount = 0;
        }

        /// <summary>
        /// 一つのカード使用、攻撃などのアクションが行われた時に呼んでください
        /// </summary>
        public void OnActionEnded() {
            ActionCount++;
        }
    }

    /// <summary>
    /// Instances are meant to be created through the static Create methods. Only the fields
    /// relevant to the chosen CpuAction are set, and the rest keep their defaults: 0 or null.
    /// </summary>
    public class CPUActionInfo {
        /// <summary>
        /// CPUのアクション（カード使用、攻撃等）情報を記述するためのクラスです。
        /// カード使用、攻撃等を行う場合は、対応するCpuActionInfoを生成して返却してください
        /// </summary>
        public CPUActionInfo() {
        }

		/// <summary>
		/// CPUのアクション種別
		/// </summary>
		public CPUAction CpuAction { get; private set; }
		
		/// <summary>
		/// 通常攻撃の場合のみ、通常攻撃したいクリーチャーのFieldIndex
		/// </summary>
		public uint AttackerFieldIndex { get; private set; }

        /// <summary>
        /// カード使用の場合のみ、使用する手札
        /// </summary>
        public Card.CardInfo UseCardInfo { get; private set; }

        /// <summary>
        /// どこに対して能力を使用するか
        /// </summary>
        public BattleTargetInfo DropBattleTargetInfo { get; private set; }

        /// <summary>
		/// どのクリーチャーを選択して能力を使用するか<br/>
        /// バウンス持ち技のバウンス対象等に使います
        /// </summary>
	    public BattleTargetInfo ChoiceBattleTargetInfo { get; private set; }

        /// <summary>
        /// 通常攻撃アクション生成
        /// </summary>
        /// <param name="attackerFieldIndex"></param>
        /// <param name="battleTargetInfo"></param>
        /// <returns></returns>
        public static CPUActionInfo CreateAttackAction(uint attackerFieldIndex, BattleTargetInfo battleTargetInfo) {
            // For an attack, DropBattleTargetInfo holds the attack target and UseCardInfo stays
            // null.
            return new CPUActionInfo { CpuAction = CPUAction.Attack, AttackerFieldIndex = attackerFieldIndex, DropBattleTargetInfo = battleTargetInfo };
        }

        /// <summary>
        /// カード使用アクション生成
        /// </summary>
        /// <param name="useCardInfo"></param>
        /// <param name="dropBattleTargetInfo"></param>
        /// <param name="choiceBattleTargetInfo"></param>
        /// <returns></returns>
	    public static CPUActionInfo CreateUseCardAction(Card.CardInfo useCardInfo, BattleTargetInfo dropBattleTargetInfo, BattleTargetInfo choiceBattleTargetInfo = null) {
			return new CPUActionInfo {
				CpuAction = CPUAction.UseCard,
				UseCardInfo = useCardInfo,
				DropBattleTargetInfo = dropBattleTargetInfo,
				ChoiceBattleTargetInfo = choiceBattleTargetInfo
			};
		}

        /// <summary>
        /// 自陣防御力使用アクション生成
        /// </summary>
        /// <param name="battleTargetInfo"></param>
        /// <returns></returns>
		public static CPUActionInfo CreateUseGuardianPowerAction(BattleTargetInfo battleTargetInfo) {
			return new CPUActionInfo {
				CpuAction = CPUAction.UseGuardianPower,
				DropBattleTargetInfo = battleTargetInfo
			};
		}

        /// <summary>
        /// ターンエンドアクション生成
        /// </summary>
        /// <returns></returns>
        public static CPUActionInfo CreateTurnEndAction() {
            // A turn-end action carries no target or card, so every other field stays at its
            // default.
            return new CPUActionInfo { CpuAction = CPUAction.TurnEnd };
        }
    }
}
