/*
 * Wraps one card's master-data rows (card, status, tribe), its battle skills and alliance into a
 * read-only view, exposing them as properties and deriving rules such as craftability, release
 * state, taunt, target type and deck-guardian validity. Instances are built through the static
 * Create, which hands the card ID to a shared repository that is created on first use unless one
 * was injected beforehand. Most properties read straight from the models supplied to the
 * constructor. The rest combine several of them, or walk the skill list and its sub-skills.
 */
using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;
using Mana.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Library;

namespace Mana.Model.Card
{
	public class CardInfo
	{
		/// <summary>
		/// Reference time for IsReleased, which reads this shared static instead of the clock, so
		/// it reflects whatever value was last assigned. Until something assigns it, it holds
		/// DateTime.MinValue.
		/// </summary>
		public static DateTime CachedCurrentDateTime;

		/// <summary>
		/// DateTime.MinValue here means "not parsed yet" for the ReleaseDate getter.
		/// </summary>
		private DateTime _releaseDateTime = DateTime.MinValue;

		private static Dictionary<uint, CardInfo> _cardIdToCardInfoMap = new Dictionary<uint, CardInfo>();

		/// <summary>
		/// Shared by every Create call. It stays null until the first Create or a
		/// SetCardInfoRepository call.
		/// </summary>
		private static ICardInfoRepository _cardInfoRepository;

		private CardModel _cardModel;

		private CardStatusModel _cardStatusModel;

		private CardTribeModel _cardTribeModel;

		public uint ID
		{
			get
			{
				return this._cardModel.ID;
			}
		}

		public uint CardStatusId
		{
			get
			{
				return this._cardModel.CardStatusId;
			}
		}

		public string Name
		{
			get
			{
				return this._cardStatusModel.Name;
			}
		}

		public uint AllianceId
		{
			get
			{
				return this._cardStatusModel.AllianceId;
			}
		}

		public uint TribeId
		{
			get
			{
				return this._cardStatusModel.TribeId;
			}
		}

		public string TribeName
		{
			get
			{
				return this._cardTribeModel.Name;
			}
		}

		public bool IsVisibleTribe
		{
			get
			{
				// A card whose tribe equals the configured invisible ID reports false here, though
				// TribeId and TribeName still return its values.
				return this.TribeId != Config.Card.INVISIBLE_TRIBE_ID;
			}
		}

		public uint Rarity
		{
			get
			{
				return this._cardStatusModel.Rarity;
			}
		}

		public uint Cost
		{
			get
			{
				return this._cardStatusModel.Cost;
			}
		}

		public uint Power
		{
			get
			{
				return this._cardStatusModel.Power;
			}
		}

		public uint Toughness
		{
			get
			{
				return this._cardStatusModel.Toughness;
			}
		}

		public List<BattleSkill> SkillList
		{
			get;
			private set;
		}

		public AllianceModel AllianceModel
		{
			get;
			private set;
		}

		public string Description
		{
			get
			{
				// Joins each skill's text with newlines in SkillList order. An empty skill list
				// gives an empty string. The two properties below follow the same pattern.
				return string.Join("\n", (from skill in this.SkillList
				select skill.Description).ToArray<string>());
			}
		}

		public string RawDescription
		{
			get
			{
				return string.Join("\n", (from skill in this.SkillList
				select skill.RawDescription).ToArray<string>());
			}
		}

		public string LinkedDescription
		{
			get
			{
				return string.Join("\n", (from skill in this.SkillList
				select skill.LinkedDescription).ToArray<string>());
			}
		}

		public bool HasReferrerDescription
		{
			get
			{
				return this.SkillList.Any((BattleSkill skill) => skill.HasReferrerDescription);
			}
		}

		public List<CardInfo> ReferredCardInfoList
		{
			get
			{
				// Flattens the referenced cards of every skill in order. The same card appears
				// once per skill that refers to it, since nothing removes duplicates.
				return (from skill in this.SkillList
				from cardInfo in skill.ReferredCardInfoList
				select cardInfo).ToList<CardInfo>();
			}
		}

		public List<ReferredKeywordInfo> ReferredKeywordInfoList
		{
			get
			{
				return (from skill in this.SkillList
				from keyword in skill.ReferredKeywordInfoList
				select keyword).ToList<ReferredKeywordInfo>();
			}
		}

		public ElementType ElementType
		{
			get
			{
				return this._cardStatusModel.Element;
			}
		}

        public CardType CardType
        {
            get
            {
                return this._cardStatusModel.CardType;
            }
        }

        public CardType CardTypeForDeckSummary
        {
            get
            {
                // Folds every non-creature type into Others, so a deck summary groups cards only
                // as creatures or the rest.
                return (this.CardType == CardType.Creature) ? this.CardType : CardType.Others;
            }
        }

        public uint ValidDeckGuardianId
        {
            get
            {
                return this._cardStatusModel.ValidDeckGuardianId;
            }
        }

        /// <summary>
        /// Creatures target an empty owner field slot, or one outside the taunt row when they have
        /// taunt. Sorcery and awakening cards take the target type of their Instant skill. Any
        /// other card type throws, as does a spell with no Instant skill or one whose target type
        /// is Undef.
        /// </summary>
        public SkillTargetType TargetType
        {
            get
            {
                SkillTargetType result;
                if (this.IsCreature())
                {
                    if (this.HasTaunt)
                    {
                        result = SkillTargetType.OwnerFieldNoUnitAndNoTauntRow;
                    }
                    else
                    {
                        result = SkillTargetType.OwnerFieldNoUnit;
                    }
                }
                else if (this.IsSorcery() || this.IsAwakening())
                {
                    BattleSkill skill = this.GetSkill(TimingType.Instant);
                    if (skill == null)
                    {
                        throw new Exception("Spell card's timing type must be Instant CardID = " + this.ID);
                    }
                    SkillTargetType targetType = skill.targetType;
                    if (targetType == SkillTargetType.Undef)
                    {
                        throw new Exception("There are no valid sub skills CardID = " + this.ID);
                    }
                    result = targetType;
                }
                else
                {
                    throw new NotImplementedException("Not implemented CardType = " + this.CardType.ToString() + ", CardID = " + this.ID);
                }
                return result;
            }
        }

		public int MaxNumInDeck
		{
			get
			{
				return this._cardStatusModel.MaxNumInDeck;
			}
		}

		public bool IsGolden
		{
			get
			{
				return this._cardModel.IsGolden;
			}
		}

		public int DustNumForBuy
		{
			get
			{
				return this._cardModel.DustNumForBuy;
			}
		}

		public int DustNumForSell
		{
			get
			{
				return this._cardModel.DustNumForSell;
			}
		}

		public bool IsCraftable
		{
			get
			{
				// A card is craftable only when it is usable, both dust prices are positive, and
				// it is either outside the basic expansion or golden. For example, a non-golden
				// basic card is never craftable, even when its dust prices are set.
				return (!this.IsBasic || this.IsGolden) && (this.DustNumForBuy > 0 && this.DustNumForSell > 0) && this.IsUserUsable;
			}
		}

		public bool IsBasic
		{
			get
			{
				return this.ExpansionId == Config.BASIC_EXPANSION_ID;
			}
		}

		public bool IsUserUsable
		{
			get
			{
				return !this._cardStatusModel.IsUserUnusable;
			}
		}

		public bool IsSearchable
		{
			get
			{
				return !this._cardStatusModel.IsUnsearchable;
			}
		}

		public uint ImageId
		{
			get
			{
				return this._cardModel.ImageId;
			}
		}

		public uint SummonAnimationId
		{
			get
			{
				return this._cardModel.SummonAnimationId;
			}
		}

		public string ArtistName
		{
			get
			{
				return this._cardModel.ArtistName;
			}
		}

		public string FlavorText
		{
			get
			{
				return this._cardModel.FlavorText;
			}
		}

		public uint FlavorTextVoiceId
		{
			get
			{
				return this._cardModel.FlavorTextVoiceId;
			}
		}

		public uint ExpansionId
		{
			get
			{
				return this._cardModel.ExpansionId;
			}
		}

		public uint SerialId
		{
			get
			{
				return this._cardModel.SerialId;
			}
		}

		public DateTime ReleaseDate
		{
			get
			{
				// The parsed value is cached on first read. If parsing itself yields
				// DateTime.MinValue, the string is parsed again on every call.
				if (this._releaseDateTime == DateTime.MinValue)
				{
					this._releaseDateTime = DateTimeUtil.ParseDate(this._cardModel.ReleaseDate, "yyyy/MM/dd HH:mm:ss");
				}
				return this._releaseDateTime;
			}
		}

		public bool IsReleased
		{
			get
			{
				// True once the reference time falls on or after the release date. The upper bound
				// is DateTime.MaxValue.
				return DateTimeUtil.IsInPeriod(CardInfo.CachedCurrentDateTime, this.ReleaseDate, DateTime.MaxValue);
			}
		}

		public bool IsNormal
		{
			get
			{
				// Holds when the card is not golden and its ID is exactly ten times its status ID.
				// For example, status ID 123 with ID 1230 is normal, while ID 1231 is not.
				return !this.IsGolden && this.CardStatusId * 10u == this.ID;
			}
		}

		public bool IsReleasedAt(DateTime subjectTime)
		{
			return DateTimeUtil.IsInPeriod(subjectTime, this.ReleaseDate, DateTime.MaxValue);
		}

		public bool HasTaunt
		{
			get
			{
                if (this.CardType != CardType.Creature)
				{
					return false;
				}
				// Only the first OnCreated skill is inspected. Taunt counts only when one of its
				// sub-skills is a TauntSkill aimed at the unit itself.
				BattleSkill skill = this.GetSkill(TimingType.OnCreated);
				return skill != null && skill.subSkillList.Any((SubSkill subSkill) => subSkill.targetType == SkillTargetType.ItselfOwnerUnit && subSkill.skillType == SkillType.TauntSkill);
			}
		}

		public bool HasDeathRattle
		{
			get
			{
                return this.CardType == CardType.Creature && !(this.GetSkill(TimingType.DeathRattle) == null);
			}
		}

		public bool HasTriggerAbility
		{
			get
			{
                // True for a creature with any skill whose timing is outside the five listed
                // kinds. This means a skill that fires on some later event, not on play, creation
                // or aura checks.
                return this.CardType == CardType.Creature && this.SkillList.Any((BattleSkill skill) => skill.timingType != TimingType.INVALID && skill.timingType != TimingType.Instant && skill.timingType != TimingType.AuraCheck && skill.timingType != TimingType.OnCreated && skill.timingType != TimingType.BattleCry);
			}
		}

		public uint ReplaceCardIdForBanned
		{
			get
			{
				// Passes through the raw uint from the status model. IsBanned() treats any
				// non-zero value as banned.
				return this._cardStatusModel.IsBanned;
			}
		}

		public CardInfo(CardModel cardModel, CardStatusModel cardStatusModel, CardTribeModel cardTribeModel, List<BattleSkill> skillList, AllianceModel allianceModel)
		{
			this._cardModel = cardModel;
			this._cardStatusModel = cardStatusModel;
			this._cardTribeModel = cardTribeModel;
			this.SkillList = skillList;
			this.AllianceModel = allianceModel;
		}

		/// <summary>
		/// The default CardInfoRepository is only created when nothing was injected. To substitute
		/// one, call SetCardInfoRepository before the first Create.
		/// </summary>
		public static CardInfo Create(uint cardId)
		{
			if (CardInfo._cardInfoRepository == null)
			{
				CardInfo._cardInfoRepository = new CardInfoRepository();
			}
			return CardInfo._cardInfoRepository.CreateByCardId(cardId);
		}

		/// <summary>
		/// Replaces the shared repository for all later Create calls, whenever it is called.
		/// </summary>
		public static void SetCardInfoRepository(ICardInfoRepository repository)
		{
			CardInfo._cardInfoRepository = repository;
		}

		public BattleSkill GetSkill(TimingType timingType)
		{
			// Returns the first skill with the given timing in list order, or null when none
			// matches. Later skills with the same timing are ignored.
			return this.SkillList.FirstOrDefault((BattleSkill _skill) => _skill.timingType == timingType);
		}

		public SkillTarget GetChoiceSkillTarget()
		{
			// Builds a SkillTarget for each sub-skill in order and stops at the first that is a
			// choice target. It returns null when no sub-skill offers a choice.
			return (from skill in this.SkillList
			from subSkill in skill.subSkillList
			select SkillTargetFactory.Build(subSkill.targetType)).FirstOrDefault((SkillTarget skillTarget) => skillTarget.IsChoice());
		}

		public string GetAttackVoiceName()
		{
			return this._cardModel.AttackVoiceName;
		}

		public string GetSummonVoiceName()
		{
			return this._cardModel.SummonVoiceName;
		}

		public string GetDeathVoiceName()
		{
			return this._cardModel.DeathVoiceName;
		}

		public uint GetAwakeTurnCount()
		{
			// Non-awakening cards report zero without looking at their skills.
			if (!this.IsAwakening())
			{
				return 0u;
			}
			// Uses the first argument of the first AwakeGuardianSkill sub-skill, cast to uint.
			// When no such sub-skill exists, FirstOrDefault yields 0.
			return (from subSkill in from skill in this.SkillList
			from subSkill in skill.subSkillList
			where subSkill.skillType == SkillType.AwakeGuardianSkill
			select subSkill
			select (uint)subSkill.argList[0]).FirstOrDefault<uint>();
		}

		public bool IsCreature()
		{
			return this._cardStatusModel.IsCreature();
		}

		public bool IsSorcery()
		{
			return this._cardStatusModel.IsSorcery();
		}

		public bool IsTerrain()
		{
            return this._cardStatusModel.CardType == CardType.Terrain;
		}

		public bool IsAwakening()
		{
			return this._cardStatusModel.IsAwakening();
		}

		public bool IsBanned()
		{
			return this._cardStatusModel.IsBanned != 0u;
		}

		public bool HasValidDeckGuardianId()
		{
			return this.ValidDeckGuardianId != 0u;
		}

		public bool IsValidDeckGuardianId(uint deckGuardianId)
		{
			// A zero argument or an unrestricted card always passes. Otherwise the IDs must match.
			// For example, a card restricted to guardian 5 passes for 0 or 5 and fails for 7.
			return deckGuardianId == 0u || !this.HasValidDeckGuardianId() || this.ValidDeckGuardianId == deckGuardianId;
		}

		public override string ToString()
		{
			// Calls TargetType only for the three card types it handles and substitutes Undef for
			// others, so formatting a terrain card does not throw. A spell lacking a valid Instant
			// skill still throws here.
			return string.Format("[CardInfo: ID={0}, CardStatusId={1}, Name={2}, AllianceId={3}, TribeId={4}, TribeName={5}, IsVisibleTribe={6}, Rarity={7}, Cost={8}, Power={9}, Toughness={10}, SkillList={11}, AllianceModel={12}, Description={13}, ElementType={14}, CardType={15}, TargetType={16}, MaxNumInDeck={17}, IsGolden={18}, DustNumForBuy={19}, DustNumForSell={20}, IsCraftable={21}, IsBasic={22}, IsUserUsable={23}, ImageId={24}, ArtistName={25}, FlavorText={26}, FlavorTextVoiceId={27}, ExpansionId={28}, SerialId={29}, HasTaunt={30}]", new object[]
			{
				this.ID,
				this.CardStatusId,
				this.Name,
				this.AllianceId,
				this.TribeId,
				this.TribeName,
				this.IsVisibleTribe,
				this.Rarity,
				this.Cost,
				this.Power,
				this.Toughness,
				this.SkillList,
				this.AllianceModel,
				this.Description,
				this.ElementType,
				this.CardType,
				(this.IsCreature() || this.IsSorcery() || this.IsAwakening()) ? this.TargetType : SkillTargetType.Undef,
				this.MaxNumInDeck,
				this.IsGolden,
				this.DustNumForBuy,
				this.DustNumForSell,
				this.IsCraftable,
				this.IsBasic,
				this.IsUserUsable,
				this.ImageId,
				this.ArtistName,
				this.FlavorText,
				this.FlavorTextVoiceId,
				this.ExpansionId,
				this.SerialId,
				this.HasTaunt
			});
		}
	}
}
