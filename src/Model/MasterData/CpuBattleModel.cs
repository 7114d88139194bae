/*
 * Describes one CPU battle setup: starting HP for each side, an AI logic type and ID, fixed card
 * lists and guardians, an optional enemy name and alliance, shuffle and first-attacker flags, time
 * limit, mulligan, menu and guardian chat toggles, and a background ID. The full constructor
 * copies each argument into a property with a private setter. IsFixedDeckBattle derives its answer
 * from PlayerGuardianId alone.
 */
using UniRx;
using Mana.Model.Battle;

namespace Mana.Model.MasterData
{
    public class CpuBattleModel
    {
        public CpuBattleModel()
        {
        }

        /// <summary>
        /// HP values are signed ints and are stored without bounds checks.
        /// </summary>
        public CpuBattleModel(uint id, int playerHp, int enemyHp, AILogicType aILogicType, uint aILogicId, uint[] enemyCardIds, uint enemyGuardianId, uint[] playerCardIds, uint playerGuardianId, string optionalEnemyName, uint optionalEnemyAllianceId, bool isPlayerDeckShuffle, bool isEnemyDeckShuffle, bool isFirstAttacker, bool hasTimeLimit, bool hasMulligan, bool hasMenu, bool hasGuardianChat, uint backgroundId)
        {
            ID = id;
            PlayerHp = playerHp;
            EnemyHp = enemyHp;
            AILogicType = aILogicType;
            AILogicId = aILogicId;
            // A null card-ID array becomes an empty one, so records from this constructor can be
            // iterated without a null check. The parameterless constructor does not do this and
            // leaves both arrays null.
            EnemyCardIds = enemyCardIds ?? new uint[0];
            EnemyGuardianId = enemyGuardianId;
            PlayerCardIds = playerCardIds ?? new uint[0];
            PlayerGuardianId = playerGuardianId;
            OptionalEnemyName = optionalEnemyName;
            OptionalEnemyAllianceId = optionalEnemyAllianceId;
            IsPlayerDeckShuffle = isPlayerDeckShuffle;
            IsEnemyDeckShuffle = isEnemyDeckShuffle;
            IsFirstAttacker = isFirstAttacker;
            HasTimeLimit = hasTimeLimit;
            HasMulligan = hasMulligan;
            HasMenu = hasMenu;
            HasGuardianChat = hasGuardianChat;
            BackgroundId = backgroundId;
        }

        public uint ID
        {
            get;
            private set;
        }

        public int PlayerHp
        {
            get;
            private set;
        }

        public int EnemyHp
        {
            get;
            private set;
        }

        public AILogicType AILogicType
        {
            get;
            private set;
        }

        public uint AILogicId
        {
            get;
            private set;
        }

        public uint[] EnemyCardIds
        {
            get;
            private set;
        }

        public uint EnemyGuardianId
        {
            get;
            private set;
        }

        public uint[] PlayerCardIds
        {
            get;
            private set;
        }

        public uint PlayerGuardianId
        {
            get;
            private set;
        }

        public string OptionalEnemyName
        {
            get;
            private set;
        }

        public uint OptionalEnemyAllianceId
        {
            get;
            private set;
        }

        public bool IsPlayerDeckShuffle
        {
            get;
            private set;
        }

        public bool IsEnemyDeckShuffle
        {
            get;
            private set;
        }

        public bool IsFirstAttacker
        {
            get;
            private set;
        }

        public bool HasTimeLimit
        {
            get;
            private set;
        }

        public bool HasMulligan
        {
            get;
            private set;
        }

        public bool HasMenu
        {
            get;
            private set;
        }

        public bool HasGuardianChat
        {
            get;
            private set;
        }

        public uint BackgroundId
        {
            get;
            private set;
        }

        /// <summary>
        /// A battle counts as fixed-deck whenever PlayerGuardianId is nonzero. PlayerCardIds is not
        /// consulted, so a guardian with no player cards still gives true, and guardian 0 gives
        /// false even when cards are listed.
        /// </summary>
        public bool IsFixedDeckBattle()
        {
            return PlayerGuardianId != 0;
        }
    }
}
