/*
 * Carries one guardian master row whose properties all have private setters. Only the full
 * constructor assigns them, copying each argument to its property unchanged. The empty constructor
 * leaves ids and order at 0, the flag false and every string null. No argument is checked, so null
 * text, zero ids or repeated display orders reach readers as given.
 */
namespace Mana.Model.MasterData
{
    /// <summary>
    /// Guardian master row with its text: alliance, character, order, whether players may pick it, its
    /// guardian power skill, the chat and result lines with their voices, names and descriptions.
    /// </summary>
    public class GuardianModel
    {
        /// <summary>
        /// Nothing in this class sets a property after construction, so an instance built here
        /// keeps its defaults: 0 for every number, false for IsPlayerAvailable and null for every
        /// string.
        /// </summary>
        public GuardianModel()
        {
        }

        /// <summary>
        /// All 41 arguments are positional and most are strings, so swapping two of them still
        /// compiles and only shows up as wrong text or voice at run time; callers must follow this
        /// exact order.
        /// </summary>
        public GuardianModel(uint id, uint allianceId, uint characterId, int displayOrder, bool isPlayerAvailable, uint skillId, string winMessageVoiceName, string loseMessageVoiceName, string chat1MessageVoiceName, string chat2MessageVoiceName, string chat3MessageVoiceName, string chat4MessageVoiceName, string chat5MessageVoiceName, string chat6MessageVoiceName, string autoChat1MessageVoiceName, string autoChat2MessageVoiceName, string autoChat3MessageVoiceName, string autoChat4MessageVoiceName, string autoChat5MessageVoiceName, string autoChat6MessageVoiceName, string name, string rubyName, string subName, string guardianPowerName, string description, string unlockedConditionDescription, string winMessage, string loseMessage, string chat1Message, string chat2Message, string chat3Message, string chat4Message, string chat5Message, string chat6Message, string autoChat1Message, string autoChat2Message, string autoChat3Message, string autoChat4Message, string autoChat5Message, string autoChat6Message, string awakeningAbilityDescription)
        {
            ID = id;
            AllianceId = allianceId;
            CharacterId = characterId;
            DisplayOrder = displayOrder;
            IsPlayerAvailable = isPlayerAvailable;
            SkillId = skillId;
            // All fourteen voice names (win, lose, chat 1 to 6, auto chat 1 to 6) come before any
            // display text, and the messages later follow the same order. So the Nth voice
            // argument and its message argument sit twenty places apart: WinMessageVoiceName is
            // argument 7 and WinMessage is argument 27.
            WinMessageVoiceName = winMessageVoiceName;
            LoseMessageVoiceName = loseMessageVoiceName;
            Chat1MessageVoiceName = chat1MessageVoiceName;
            Chat2MessageVoiceName = chat2MessageVoiceName;
            Chat3MessageVoiceName = chat3MessageVoiceName;
            Chat4MessageVoiceName = chat4MessageVoiceName;
            Chat5MessageVoiceName = chat5MessageVoiceName;
            Chat6MessageVoiceName = chat6MessageVoiceName;
            AutoChat1MessageVoiceName = autoChat1MessageVoiceName;
            AutoChat2MessageVoiceName = autoChat2MessageVoiceName;
            AutoChat3MessageVoiceName = autoChat3MessageVoiceName;
            AutoChat4MessageVoiceName = autoChat4MessageVoiceName;
            AutoChat5MessageVoiceName = autoChat5MessageVoiceName;
            AutoChat6MessageVoiceName = autoChat6MessageVoiceName;
            // Name, then RubyName, then SubName: StoryWorldModel takes the same three strings with
            // SubName before RubyName, so copying a call between the two swaps them silently.
            Name = name;
            RubyName = rubyName;
            SubName = subName;
            GuardianPowerName = guardianPowerName;
            Description = description;
            UnlockedConditionDescription = unlockedConditionDescription;
            WinMessage = winMessage;
            LoseMessage = loseMessage;
            Chat1Message = chat1Message;
            Chat2Message = chat2Message;
            Chat3Message = chat3Message;
            Chat4Message = chat4Message;
            Chat5Message = chat5Message;
            Chat6Message = chat6Message;
            AutoChat1Message = autoChat1Message;
            AutoChat2Message = autoChat2Message;
            AutoChat3Message = autoChat3Message;
            AutoChat4Message = autoChat4Message;
            AutoChat5Message = autoChat5Message;
            AutoChat6Message = autoChat6Message;
            AwakeningAbilityDescription = awakeningAbilityDescription;
        }

        /// <summary>
        /// uint, so never negative; 0 is both the default and a storable id, and this class cannot
        /// tell the two apart.
        /// </summary>
        public uint ID { get; private set; }

        public uint AllianceId { get; private set; }

        public uint CharacterId { get; private set; }

        /// <summary>
        /// Signed and unchecked, so negative or repeated orders are stored as given; this class
        /// does no sorting.
        /// </summary>
        public int DisplayOrder { get; private set; }

        public bool IsPlayerAvailable { get; private set; }

        /// <summary>
        /// Holds an id only, not a SkillModel, and 0 is stored like any other value.
        /// </summary>
        public uint SkillId { get; private set; }

        public string WinMessageVoiceName { get; private set; }

        public string LoseMessageVoiceName { get; private set; }

        public string Chat1MessageVoiceName { get; private set; }

        public string Chat2MessageVoiceName { get; private set; }

        public string Chat3MessageVoiceName { get; private set; }

        public string Chat4MessageVoiceName { get; private set; }

        public string Chat5MessageVoiceName { get; private set; }

        public string Chat6MessageVoiceName { get; private set; }

        public string AutoChat1MessageVoiceName { get; private set; }

        public string AutoChat2MessageVoiceName { get; private set; }

        public string AutoChat3MessageVoiceName { get; private set; }

        public string AutoChat4MessageVoiceName { get; private set; }

        public string AutoChat5MessageVoiceName { get; private set; }

        public string AutoChat6MessageVoiceName { get; private set; }

        public string Name { get; private set; }

        public string RubyName { get; private set; }

        public string SubName { get; private set; }

        public string GuardianPowerName { get; private set; }

        public string Description { get; private set; }

        public string UnlockedConditionDescription { get; private set; }

        public string WinMessage { get; private set; }

        public string LoseMessage { get; private set; }

        public string Chat1Message { get; private set; }

        public string Chat2Message { get; private set; }

        public string Chat3Message { get; private set; }

        public string Chat4Message { get; private set; }

        public string Chat5Message { get; private set; }

        public string Chat6Message { get; private set; }

        public string AutoChat1Message { get; private set; }

        public string AutoChat2Message { get; private set; }

        public string AutoChat3Message { get; private set; }

        public string AutoChat4Message { get; private set; }

        public string AutoChat5Message { get; private set; }

        public string AutoChat6Message { get; private set; }

        public string AwakeningAbilityDescription { get; private set; }
    }
}
