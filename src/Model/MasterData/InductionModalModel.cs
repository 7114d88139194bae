using Mana.Model.Induction;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Induction modal row with its text: the condition that raises it, where it shows, the kind of
    /// modal and its parameter, the character, voice and image, and two lines of text.
    /// </summary>
    public class InductionModalModel
    {
        public InductionModalModel()
        {
        }

        public InductionModalModel(uint id, ConditionType conditionType, uint conditionId, ShowingPlace showingPlace, ModalType modalType, string param1, uint characterId, string voiceName, string descriptionImageName, string text1, string text2)
        {
            ID = id;
            ConditionType = conditionType;
            ConditionId = conditionId;
            ShowingPlace = showingPlace;
            ModalType = modalType;
            Param1 = param1;
            CharacterId = characterId;
            VoiceName = voiceName;
            DescriptionImageName = descriptionImageName;
            Text1 = text1;
            Text2 = text2;
        }

        public uint ID { get; private set; }

        public ConditionType ConditionType { get; private set; }

        public uint ConditionId { get; private set; }

        public ShowingPlace ShowingPlace { get; private set; }

        public ModalType ModalType { get; private set; }

        public string Param1 { get; private set; }

        public uint CharacterId { get; private set; }

        public string VoiceName { get; private set; }

        public string DescriptionImageName { get; private set; }

        public string Text1 { get; private set; }

        public string Text2 { get; private set; }
    }
}
