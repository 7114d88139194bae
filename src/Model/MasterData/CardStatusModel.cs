/*
 * Holds a card's gameplay status record: alliance, rarity, two flags, deck limit, power,
 * toughness, cost, element, card type, guardian and tribe IDs, up to three skill IDs, and a name.
 * Most numeric and flag values sit in GuardProperty wrappers, while ID, Element, CardType and Name
 * are plain auto-properties. SkillIdList gathers the three skill slots into one list without the
 * zero ones. The three Is methods each test CardType. Every setter is private, so a record changes
 * only inside its constructor.
 */
using UniRx;
using Mana.Model.Card;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.MasterData
{
    public class CardStatusModel
    {
        public CardStatusModel()
        {
        }

        /// <summary>
        /// Parameters are stored as given with no range checks. A skill ID of 0 matters only to
        /// SkillIdList, which drops it.
        /// </summary>
        public CardStatusModel(uint id, uint allianceId, uint rarity, bool isUserUnusable, bool isUnsearchable, int maxNumInDeck, uint power, uint toughness, uint cost, ElementType element, CardType cardType, uint validDeckGuardianId, uint tribeId, uint skillId1, uint skillId2, uint skillId3, uint isBanned, string name)
        {
            ID = id;
            AllianceId = allianceId;
            Rarity = rarity;
            IsUserUnusable = isUserUnusable;
            IsUnsearchable = isUnsearchable;
            MaxNumInDeck = maxNumInDeck;
            Power = power;
            Toughness = toughness;
            Cost = cost;
            Element = element;
            CardType = cardType;
            ValidDeckGuardianId = validDeckGuardianId;
            TribeId = tribeId;
            SkillId1 = skillId1;
            SkillId2 = skillId2;
            SkillId3 = skillId3;
            IsBanned = isBanned;
            Name = name;
        }

        public uint ID
        {
            get;
            private set;
        }

        /// <summary>
        /// Wrappers are created in field initializers, which run before the constructor body, so
        /// the private setters always find an instance to write to.
        /// </summary>
        private GuardProperty.GuardUint _AllianceId = new GuardProperty.GuardUint();

        public uint AllianceId
        {
            get { return (uint)_AllianceId; }
            private set { _AllianceId.Value = value; }
        }

        private GuardProperty.GuardUint _Rarity = new GuardProperty.GuardUint();

        public uint Rarity
        {
            get { return (uint)_Rarity; }
            private set { _Rarity.Value = value; }
        }

        private GuardProperty.GuardBool _IsUserUnusable = new GuardProperty.GuardBool();

        public bool IsUserUnusable
        {
            get { return (bool)_IsUserUnusable; }
            private set { _IsUserUnusable.Value = value; }
        }

        private GuardProperty.GuardBool _IsUnsearchable = new GuardProperty.GuardBool();

        public bool IsUnsearchable
        {
            get { return (bool)_IsUnsearchable; }
            private set { _IsUnsearchable.Value = value; }
        }

        private GuardProperty.GuardInt _MaxNumInDeck = new GuardProperty.GuardInt();

        public int MaxNumInDeck
        {
            get { return (int)_MaxNumInDeck; }
            private set { _MaxNumInDeck.Value = value; }
        }

        private GuardProperty.GuardUint _Power = new GuardProperty.GuardUint();

        public uint Power
        {
            get { return (uint)_Power; }
            private set { _Power.Value = value; }
        }

        private GuardProperty.GuardUint _Toughness = new GuardProperty.GuardUint();

        public uint Toughness
        {
            get { return (uint)_Toughness; }
            private set { _Toughness.Value = value; }
        }

        private GuardProperty.GuardUint _Cost = new GuardProperty.GuardUint();

        public uint Cost
        {
            get { return (uint)_Cost; }
            private set { _Cost.Value = value; }
        }

        public ElementType Element
        {
            get;
            private set;
        }

        public CardType CardType
        {
            get;
            private set;
        }

        private GuardProperty.GuardUint _ValidDeckGuardianId = new GuardProperty.GuardUint();

        public uint ValidDeckGuardianId
        {
            get { return (uint)_ValidDeckGuardianId; }
            private set { _ValidDeckGuardianId.Value = value; }
        }

        private GuardProperty.GuardUint _TribeId = new GuardProperty.GuardUint();

        public uint TribeId
        {
            get { return (uint)_TribeId; }
            private set { _TribeId.Value = value; }
        }

        private GuardProperty.GuardUint _SkillId1 = new GuardProperty.GuardUint();

        public uint SkillId1
        {
            get { return (uint)_SkillId1; }
            private set { _SkillId1.Value = value; }
        }

        private GuardProperty.GuardUint _SkillId2 = new GuardProperty.GuardUint();

        public uint SkillId2
        {
            get { return (uint)_SkillId2; }
            private set { _SkillId2.Value = value; }
        }

        private GuardProperty.GuardUint _SkillId3 = new GuardProperty.GuardUint();

        public uint SkillId3
        {
            get { return (uint)_SkillId3; }
            private set { _SkillId3.Value = value; }
        }

        private GuardProperty.GuardUint _IsBanned = new GuardProperty.GuardUint();

        public uint IsBanned
        {
            get { return (uint)_IsBanned; }
            private set { _IsBanned.Value = value; }
        }

        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Cache for SkillIdList. It stays null until the first read.
        /// </summary>
        private List<uint> _skillIdList;

        public List<uint> SkillIdList
        {
            get
            {
                // Built on the first read from SkillId1 to SkillId3 in slot order, keeping only
                // nonzero IDs, and then cached. For example, slots 12, 0, 7 give [12, 7], and
                // three zeros give an empty list. Only the constructor calls the skill setters, so
                // the cache matches the slots, but every read returns the same List instance, so
                // an edit by one caller is seen by later callers.
                return _skillIdList ?? (_skillIdList = new List<uint>
                {
                    SkillId1,
                    SkillId2,
                    SkillId3
                }.Where(skillId => skillId != 0).ToList());
            }
        }

        /// <summary>
        /// Each type test is a single equality check on CardType, so at most one of the three is
        /// true, and none is true when CardType holds some other value.
        /// </summary>
        public bool IsCreature()
        {
            return CardType == CardType.Creature;
        }

        public bool IsSorcery()
        {
            return CardType == CardType.Sorcery;
        }

        public bool IsAwakening()
        {
            return CardType == CardType.Awakening;
        }
    }
}
