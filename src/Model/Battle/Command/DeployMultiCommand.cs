/*
 * Places a batch of creature cards onto chosen field slots and then collects their on-enter
 * triggers. Slots come from the target info's field areas, taken area by area and index by index,
 * and each slot uses up the next card info in the build info list. All cards are deployed before
 * any trigger is gathered, so each card's enter triggers are collected with the whole batch
 * already on the field. The deployed cards and the target areas are returned in the result record
 * together with the queued trigger commands.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command {
    public class DeployMultiCommand : LogicCommandBase {
        private List<CardInfo>    _cardInfoList;
        private bool              _isSummon;
        private BattleTargetInfo  _choiceBattleTargetInfo;
        /// <summary>
        /// When present, this list runs parallel to _cardInfoList: the card at position k gets the
        /// ID at position k.
        /// </summary>
        private List<uint>        _sequentialCardIdList;

        public DeployMultiCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo) {
            var buildInfo             = (DeployMultiCommandBuildInfo)commandBuildInfo;
            this._cardInfoList         = buildInfo.CardInfoList;
            this._isSummon             = buildInfo.IsSummon;
            this._choiceBattleTargetInfo = buildInfo.ChoiceBattleTargetInfo;
            this._sequentialCardIdList  = buildInfo.SequentialCardIdList;
        }

        protected override LogicCommandResultInfo _Execute() {
            var battleTargetInfoHelper = new BattleTargetInfoHelper(
                this._battleInfo,
                this._battleTargetInfo
            );
            var targetFieldAreaList = battleTargetInfoHelper.GetMultiTargetFieldArea();
            var deployedUserCardList = new List<UserCard>();

            var cardInfoIndex = 0;
            for (var i = 0; i < targetFieldAreaList.Count; i++)
            {
                var targetFieldArea = targetFieldAreaList[i];

                var userId = targetFieldArea.TargetSideUserId;
                var battleUser = this._battleInfo.GetUserByUserId(userId);

                // Example: areas with indexes [0,2] and [1] use card infos 0, 1 and 2 in that
                // order. The card list therefore needs at least as many entries as there are
                // slots.
                for (var j = 0; j < targetFieldArea.FieldIndexes.Length; j++)
                {
                    var fieldIndex = targetFieldArea.FieldIndexes[j];
                    // An occupied slot aborts with an exception. Cards already deployed earlier in
                    // this loop stay on the field.
                    if (!battleUser.CanDeployCreatureAt(fieldIndex))
                    {
                        throw new System.Exception(string.Format("Already unit card exists at deploy target: userId = {0}, targetFieldIndex = {1}", userId.ToString(), fieldIndex.ToString()));
                    }

                    var cardInfo = this._cardInfoList[cardInfoIndex];
                    // _sequentialCardIdListを使用するならそのIDを使う。なければ、プレイヤーのsequenceIdを使用する
                    var sequentialCardId = this._sequentialCardIdList != null ? this._sequentialCardIdList[cardInfoIndex] : this._battleInfo.GetSequentialCardID(userId);
                    var unitCard = UserCard.CreateByCardInfo(userId, sequentialCardId, cardInfo, userId, fieldIndex, this._battleInfo);

                    deployedUserCardList.Add(unitCard);
                    battleUser.DeployCreature(unitCard, this._battleInfo, true);

                    cardInfoIndex++;
                }
            }

            // Called explicitly after deployment so the log targets are built once the cards are
            // on the field.
            base._AddBattleLogTarget();

            if (cardInfoIndex > this._cardInfoList.Count)
            {
                throw new System.Exception("chosen card num > chosen area num. card_num:" + cardInfoIndex + " area_num:"  + this._cardInfoList);
            }

            var childQueue = new Queue<ILogicCommand>();
            for (var i = 0; i < deployedUserCardList.Count; ++i)
            {
                var deployedUserCard = deployedUserCardList[i];

                // For each card in deployment order, the attacking side's triggers are queued
                // before the defending side's.
                this._battleInfo.GetAttackingSideUser().TriggerUserCardOnEnterBattleField(this._battleInfo, deployedUserCard, this._isSummon, this._choiceBattleTargetInfo).ToList().ForEach(command => {
                    childQueue.Enqueue(command);
                });

                this._battleInfo.GetDefenderSideUser().TriggerUserCardOnEnterBattleField(this._battleInfo, deployedUserCard, this._isSummon, this._choiceBattleTargetInfo).ToList().ForEach(command => {
                    childQueue.Enqueue(command);
                });
            }

            var resultData = new DeployMultiCommandResultData(
                this._commandName,
                this._commandSource,
                this._battleInfo,
                this._battleTargetInfo,
                deployedUserCardList,
                targetFieldAreaList,
                this._isSummon,
                this._groupId
            );
            return new LogicCommandResultInfo(
                resultData,
                childQueue
            );
        }

        /// <summary>
        /// Left empty so that a call through the virtual method adds nothing. Log targets are added
        /// only by the explicit base call in _Execute.
        /// </summary>
        protected override void _AddBattleLogTarget() {
        }
    }

    public class DeployMultiCommandResultData : LogicResultData {
        public DeployMultiCommandResultData(string name, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, List<UserCard> userCardList, List<TargetFieldArea> targetFieldAreaList, bool isSummon, uint groupId)
            : base(name, commandSource, battleInfo, battleTargetInfo, groupId)
        {
            this.TargetFieldAreaList = targetFieldAreaList;
            this.DeployedUserCardList = userCardList;
            this.IsSummon = isSummon;
        }

        public List<TargetFieldArea> TargetFieldAreaList
        {
            get;
            private set;
        }

        public List<UserCard> DeployedUserCardList
        {
            get;
            private set;
        }

        public bool IsSummon
        {
            get;
            private set;
        }
    }
}
