using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Validator;
using Mana.Model.Card;
using Mana.Model.MasterData;

namespace Mana.Model.Battle {
    /// <summary>
    /// The rules engine's entry: each user action (turn start and end, draw, mulligan, use a card,
    /// attack, guardian power) is checked, turned into logic commands and run on the BattleInfo.
    /// Every call returns the results for the view, in the order they happened. A move that the
    /// rules refuse returns one result named by its error key and changes nothing; on a finished
    /// game it returns none (the battle scene and the CPU's dry run take that as no move).
    /// </summary>
    public class BattleLogic {
        public enum Phase {
            NONE,
            TURN_START,
            MAIN,
            TURN_END,
        }

        public const string NOT_YOUR_TURN = "BATTLE_SCENE_NOT_YOUR_TURN";

        protected BattleInfo _battleInfo;
        protected LogicCommandInvoker _logicCommandInvoker;
        protected Phase _currentPhase;

        public BattleLogic(BattleInfo battleInfo) {
            _battleInfo = battleInfo;
            _logicCommandInvoker = new LogicCommandInvoker(battleInfo);
            _currentPhase = Phase.NONE;
        }

        public BattleInfo BattleInfo {
            get { return _battleInfo; }
        }

        /// <summary>
        /// Starts the turn of targetUserId: the turn count goes up (the turn passed to that user at
        /// the last turn end), every card on the field counts a turn, the user's units may attack again and its
        /// guardian power is ready; the user gains a max mana and its mana fills, the turn start
        /// abilities trigger and the user draws a card.
        /// </summary>
        public Queue<LogicResultDataBase> TurnStart(uint callerUserId, uint targetUserId) {
            // The turn normally passed to targetUserId at the last turn end (the battle screen starts
            // the turn of the side attacking then); a start for the other side passes it here.
            if (_battleInfo.AttackingSide.UserId != targetUserId) {
                _battleInfo.PassTurn();
            }
            _battleInfo.StartNextTurn();
            _currentPhase = Phase.TURN_START;
            foreach (var battleUser in new[] { _battleInfo.SelfUser, _battleInfo.OpponentUser }) {
                battleUser.GetCreatureUserCards().ForEach(card => card.IncrementElapsedTurnNum());
                battleUser.GetTerrainUserCards().ForEach(card => card.IncrementElapsedTurnNum());
            }
            var user = _battleInfo.GetUserByUserId(targetUserId);
            user.OnTurnStart();
            user.RecoverFromAttackedStatus();
            user.SetIsHeroPowerUsed(false);

            var source = CommandSource.BuildSystemCommandSource(callerUserId);
            var targetInfo = new BattleTargetInfo(callerUserId, targetUserId);
            _logicCommandInvoker.AddCommand(new CommandBuildIntegerInfo(source, CommandType.AddMaxMana.ToString(), _battleInfo,
                targetInfo, null, new int[] { Config.INCREMENTAL_MAX_MANA }));
            var results = _logicCommandInvoker.Execute();

            _logicCommandInvoker.AddCommand(new ChangeManaCommandBuildInfo(source, _battleInfo, targetInfo, null, user.MaxMana - user.CurrentMana));
            _logicCommandInvoker.AddCommand(new CommandBuildInfo(source, CommandType.TriggerOnTurnStart.ToString(), _battleInfo, targetInfo));
            _logicCommandInvoker.AddCommand(new DrawCardCommandBuildInfo(source, _battleInfo, targetInfo));
            foreach (var result in _logicCommandInvoker.Execute()) {
                results.Enqueue(result);
            }
            _currentPhase = Phase.MAIN;
            return results;
        }

        public Queue<LogicResultDataBase> DrawCard(uint callerUserId, uint targetUserId, uint drawNum, bool shouldIncrementSeqId = true) {
            var source = CommandSource.BuildSystemCommandSource(callerUserId);
            for (uint i = 0; i < drawNum; i++) {
                _logicCommandInvoker.AddCommand(new DrawCardCommandBuildInfo(source, _battleInfo, new BattleTargetInfo(callerUserId, targetUserId), shouldIncrementSeqId));
            }
            return _logicCommandInvoker.Execute();
        }

        /// <summary>
        /// The chosen hand cards are replaced: as many cards are drawn from the library, then the
        /// chosen ones go back into it and it is shuffled. The result holds the ids of the new
        /// cards; the user's mulligan is then finished.
        /// </summary>
        public Queue<LogicResultDataBase> DoMulligan(uint callerUserId, uint[] selectedCardIdList) {
            var user = _battleInfo.GetUserByUserId(callerUserId);
            var drawCardIds = new List<uint>();
            for (int i = 0; i < selectedCardIdList.Length && user.IsRemainingCardInLibrary(); i++) {
                var cardInfo = user.DrawCard();
                user.AddCardToHand(cardInfo);
                drawCardIds.Add(cardInfo.ID);
            }
            foreach (var cardId in selectedCardIdList) {
                user.ReturnCardToLibrary(cardId);
            }
            user.ShuffleLibrary();
            user.FinishedMulligan = true;
            var results = new Queue<LogicResultDataBase>();
            results.Enqueue(new MulliganResultData(drawCardIds.ToArray(), CommandSource.BuildSystemCommandSource(callerUserId)));
            return results;
        }

        /// <summary>
        /// Checks a card use without making it: null when the rules allow it, else a queue with
        /// one result named by the error key.
        /// </summary>
        public Queue<LogicResultDataBase> ValidateUseCard(uint sequentialCardId, uint callerUserId, CardInfo cardInfo, BattleTargetInfo battleTargetInfo, BattleInfo battleInfo = null) {
            _Bind(battleInfo);
            if (!_IsActionable(callerUserId)) {
                return _Refuse(NOT_YOUR_TURN, callerUserId);
            }
            var validation = new UseCardValidator(cardInfo, battleTargetInfo, _battleInfo).Validate();
            if (!validation.IsValid) {
                return _Refuse(validation.ErrorMessageKey, callerUserId);
            }
            // Where the card is dropped must be a target of the card (a unit: an empty cell of the owner's field).
            validation = new TargetValidator(cardInfo.TargetType, battleTargetInfo, _battleInfo).Validate();
            if (!validation.IsValid) {
                return _Refuse(validation.ErrorMessageKey, callerUserId);
            }
            return null;
        }

        public Queue<LogicResultDataBase> UseCard(uint sequentialCardId, uint callerUserId, CardInfo cardInfo, BattleTargetInfo dropBattleTargetInfo, BattleTargetInfo choiceBattleTargetInfo = null, BattleInfo battleInfo = null) {
            var refused = ValidateUseCard(sequentialCardId, callerUserId, cardInfo, dropBattleTargetInfo, battleInfo);
            if (refused != null) {
                return refused;
            }
            var source = CommandSource.BuildPlayerCommandSource(callerUserId, cardInfo);
            _logicCommandInvoker.AddCommand(new ConsumeCardResourceCommandBuildInfo(source, _battleInfo, dropBattleTargetInfo, cardInfo, sequentialCardId));
            _logicCommandInvoker.AddCommand(new PreUseCardCommandBuildInfo(source, _battleInfo, dropBattleTargetInfo, cardInfo, sequentialCardId));
            _logicCommandInvoker.AddCommand(new UseCardCommandBuildInfo(source, _battleInfo, dropBattleTargetInfo, choiceBattleTargetInfo, cardInfo, sequentialCardId));
            return _logicCommandInvoker.Execute();
        }

        public Queue<LogicResultDataBase> Attack(uint callerUserId, uint attackerFieldIndex, BattleTargetInfo battleTargetInfo, BattleInfo battleInfo = null) {
            _Bind(battleInfo);
            if (!_IsActionable(callerUserId)) {
                return _Refuse(NOT_YOUR_TURN, callerUserId);
            }
            var validation = new AttackValidator(callerUserId, attackerFieldIndex, _battleInfo).Validate();
            if (!validation.IsValid) {
                return _Refuse(validation.ErrorMessageKey, callerUserId);
            }
            // The unit meets what stands in its line (a taunt unit draws it), or the guardian when
            // the line is empty; the target that the caller gives is not used.
            var attacker = _battleInfo.GetUserByUserId(callerUserId).GetCreatureUserCardByFieldIndex(attackerFieldIndex);
            var defender = AttackTargetFinder.GetDefenderLifeModelAffectedByTaunt(attacker, _battleInfo);
            var defenderTargetInfo = defender is UserCard
                ? new BattleTargetInfo(callerUserId, (UserCard)defender)
                : new BattleTargetInfo(callerUserId, ((BattleUser)defender).UserId);
            var source = CommandSource.BuildUserCardCommandSource(attacker);
            _logicCommandInvoker.AddCommand(new PreAttackCommandBuildInfo(source, callerUserId, attackerFieldIndex, _battleInfo, defenderTargetInfo));
            _logicCommandInvoker.AddCommand(new AttackCommandBuildInfo(source, _battleInfo, defenderTargetInfo, attacker, defender));
            return _logicCommandInvoker.Execute();
        }

        public Queue<LogicResultDataBase> UseGuardianPower(uint callerUserId, BattleSkill battleSkill, BattleTargetInfo battleTargetInfo, BattleInfo battleInfo = null) {
            _Bind(battleInfo);
            if (!_IsActionable(callerUserId)) {
                return _Refuse(NOT_YOUR_TURN, callerUserId);
            }
            var validation = new UseGuardianPowerValidator(callerUserId, _battleInfo).Validate();
            if (!validation.IsValid) {
                return _Refuse(validation.ErrorMessageKey, callerUserId);
            }
            var user = _battleInfo.GetUserByUserId(callerUserId);
            user.SetIsHeroPowerUsed(true);
            _logicCommandInvoker.AddCommand(new ChangeManaCommandBuildInfo(CommandSource.BuildGuardianPowerCommandSource(callerUserId), _battleInfo,
                new BattleTargetInfo(callerUserId, callerUserId), null, -user.GetGuardianPowerCost()));
            _logicCommandInvoker.AddCommand(new SkillLogicCommand(new SkillCommandBuildInfo(CommandSource.BuildGuardianPowerCommandSource(callerUserId), _battleInfo, battleTargetInfo, battleSkill)));
            return _logicCommandInvoker.Execute();
        }

        /// <summary>
        /// Places the units and terrains that a stage sets on the field before the battle.
        /// </summary>
        public Queue<LogicResultDataBase> DeployCardList(List<InitPlacementModel> initPlacementList) {
            var cardInfoRepository = new Mana.Repository.CardInfoRepository();
            var groupId = _battleInfo.GetSequentialCommandGroupID();
            foreach (var placement in initPlacementList ?? new List<InitPlacementModel>()) {
                if (placement.CardId == 0) {
                    continue;
                }
                // Side 0 is the self user, any other the opponent.
                var userId = placement.PlayerSide == 0 ? _battleInfo.SelfUser.UserId : _battleInfo.OpponentUser.UserId;
                var cardInfo = cardInfoRepository.CreateByCardId(placement.CardId);
                var target = new BattleTargetInfo(userId, new TargetFieldArea((uint)placement.FieldIndex, userId));
                _logicCommandInvoker.AddCommand(new SummonCommandBuildInfo(CommandSource.BuildPlayerCommandSource(userId, cardInfo), _battleInfo, target, null,
                    cardInfo, _battleInfo.GetSequentialCardID(userId), groupId));
            }
            return _logicCommandInvoker.Execute();
        }

        public bool CanTurnEnd(uint callerUserId) {
            return _battleInfo.IsUserTurn(callerUserId) && !_battleInfo.AttackingSide.IsBattleStateMainEnd;
        }

        /// <summary>
        /// Ends the turn of the attacking user: its turn end abilities trigger, its awakening counts
        /// down, the states that last until the end of the turn expire and its main phase closes.
        /// The turn then passes to the other user, whose TurnStart begins it.
        /// </summary>
        public Queue<LogicResultDataBase> TurnEnd(uint callerUserId, bool isTimeUp, BattleInfo battleInfo = null) {
            _Bind(battleInfo);
            if (!CanTurnEnd(callerUserId)) {
                return _Refuse(NOT_YOUR_TURN, callerUserId);
            }
            _currentPhase = Phase.TURN_END;
            var user = _battleInfo.GetUserByUserId(callerUserId);
            _logicCommandInvoker.AddCommand(new CommandBuildInfo(CommandSource.BuildSystemCommandSource(callerUserId), CommandType.TriggerOnTurnEnd.ToString(), _battleInfo,
                new BattleTargetInfo(callerUserId, callerUserId)));
            if (user.IsAwake) {
                // An awakening counts down at the end of its user's turn and ends at 0.
                _logicCommandInvoker.AddCommand(new SetAwakeGuardianCountCommandBuildInfo(CommandSource.BuildSystemCommandSource(callerUserId), _battleInfo,
                    new BattleTargetInfo(callerUserId, callerUserId), null, user.RestAwakeTurnCount > 0 ? user.RestAwakeTurnCount - 1 : 0));
            }
            var results = _logicCommandInvoker.Execute();
            user.CheckAndExpirePassiveAbility(_battleInfo);
            user.OnTurnEnd(isTimeUp);
            _battleInfo.AttackingSide.BattleStateMainEnd();
            _battleInfo.PassTurn();
            return results;
        }

        /// <summary>
        /// Works on the given battle state from now on (the CPU's dry run hands in its copy).
        /// </summary>
        private void _Bind(BattleInfo battleInfo) {
            if (battleInfo != null && battleInfo != _battleInfo) {
                _battleInfo = battleInfo;
                _logicCommandInvoker = new LogicCommandInvoker(battleInfo);
            }
        }

        private Queue<LogicResultDataBase> _Refuse(string errorKey, uint callerUserId) {
            var results = new Queue<LogicResultDataBase>();
            if (!_battleInfo.IsGameOver) {
                results.Enqueue(new ValidationResultData(errorKey, callerUserId));
            }
            return results;
        }

        private bool _IsActionable(uint callerUserId) {
            return _currentPhase == Phase.MAIN && _battleInfo.IsUserTurn(callerUserId) && !_battleInfo.IsGameOver;
        }
    }
}
