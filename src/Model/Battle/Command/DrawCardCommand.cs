/*
 * Draws one card for a single target user and reports which of three outcomes happened. With cards
 * left in the library, the card is drawn and added to the hand if there is room; without room it
 * is drawn but not added. In both of those cases both sides' draw triggers are queued. With an
 * empty library no card is drawn; instead the user takes penalty damage from itself that grows by
 * one with each such draw. The result also carries the sequential card ID, the penalty damage and
 * the number of cards left in the library.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command {
    /// <summary>
    ///  山札からカードを引くコマンド
    /// </summary>
    public class DrawCardCommand : LogicCommandBase
    {
        private bool _shouldIncrementSeqId;

        public DrawCardCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            var buildInfo = (DrawCardCommandBuildInfo) commandBuildInfo;
            this._shouldIncrementSeqId = buildInfo.ShouldIncrementSeqId;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var userId = this._battleTargetInfo.GetSingleTargetUserId();
            var user = this._battleInfo.GetUserByUserId(userId);

            var childQueue = new Queue<ILogicCommand>();

            DrawCardCommandResultData.DrawResultType drawResult;
            // Stays null and the ID stays 0 on a penalty draw, so the result reports card ID 0.
            CardInfo drawedCard = null;
            var drawedCardId = (uint) 0;
            var damageValue = (uint) 0;
            if (user.IsRemainingCardInLibrary())
            {
                drawedCard = user.DrawCard();
                drawedCardId = drawedCard.ID;
                // A full hand gives LimitOverDraw: the drawn card's ID is still reported, but the
                // card is not put in the hand.
                if (user.CanAddCardToHand())
                {
                    user.AddCardToHand(drawedCard);
                    drawResult = DrawCardCommandResultData.DrawResultType.NormalDraw;
                }
                else
                {
                    drawResult = DrawCardCommandResultData.DrawResultType.LimitOverDraw;
                }

                // このドローに対して反応するものを発行
                this._battleInfo.GetAttackingSideUser().TriggerUserCardOnDrawCard(this._battleInfo, userId).ToList().ForEach(command => {
                    childQueue.Enqueue(command);
                });
                this._battleInfo.GetDefenderSideUser().TriggerUserCardOnDrawCard(this._battleInfo, userId).ToList().ForEach(command => {
                    childQueue.Enqueue(command);
                });
            }
            else
            {
                // The counter is incremented before it is read, so the first empty-library draw
                // deals 1, the second 2 and the third 3.
                user.AddDrawCardCountWhenNoLibrary(1);
                damageValue = user.DrawCardCountWhenNoLibrary;

                ILifeModel drawCardTarget = user;
                // The user is both the source and the target of the penalty damage.
                var damageResult = this._logicCommandAPI.Damage(drawCardTarget, drawCardTarget, damageValue);
                damageResult.resultQueue.ToList().ForEach(command => {
                    childQueue.Enqueue(command);
                });

                // Penalty draws queue no draw triggers, only the damage's follow-up commands.
                drawResult = DrawCardCommandResultData.DrawResultType.PenaltyDraw;
            }

            // プレイヤーがカードを引いたらストーリーミッション用のカード枚数に1加算する
            if (this._battleInfo.IsSelfUser(this._callerUser))
            {
                // Counted for every outcome, penalty draws included.
                this._battleInfo.BattleMissionLogModel.CardDrawNum++;
            }

            // 相手がカードを引いた時にはsequenceIdを変更しない。自分がカードを引いた時のみ変更を行う
            var seqId = this._shouldIncrementSeqId ? this._battleInfo.GetSequentialCardID(user.UserId) : 0;

            var resultData = new DrawCardCommandResultData(
                this._commandName,
                this._commandSource,
                this._battleInfo,
                this._battleTargetInfo,
                drawResult,
                drawedCardId,
                seqId,
                damageValue,
                user.RemainingCardNumInLibrary()
            );

            return new LogicCommandResultInfo(
                resultData,
                childQueue
            );
        }
    }

    /// <summary>
    ///  山札からカードを引くコマンドの結果
    /// </summary>
    public class DrawCardCommandResultData : LogicResultData
    {
        /// <summary>
        /// Uses the base constructor without a group ID.
        /// </summary>
        public DrawCardCommandResultData(string skillName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, DrawResultType drawResult, uint drewCardId, uint seqId, uint damageValue, int remainingCardNumInLibrary)
            : base(skillName, commandSource, battleInfo, battleTargetInfo)
        {
            this.DrawResult = drawResult;
            this.DrewCardId = drewCardId;
            this.SeqId = seqId;
            this.DamageValue = damageValue;

            this.RemainingCardNumInLibrary = remainingCardNumInLibrary;
        }

        /// <summary>
        /// NormalDraw means the card went to the hand, LimitOverDraw means it was drawn while the
        /// hand had no room, and PenaltyDraw means the library was empty and damage was dealt
        /// instead.
        /// </summary>
        public enum DrawResultType
        {
            NormalDraw,
            LimitOverDraw,
            PenaltyDraw
        }

        public DrawResultType DrawResult
        {
            get;
            private set;
        }

        public uint DrewCardId
        {
            get;
            private set;
        }

        public uint SeqId
        {
            get;
            private set;
        }

        public uint DamageValue
        {
            get;
            private set;
        }

        public int RemainingCardNumInLibrary
        {
            get;
            private set;
        }
    }
}
