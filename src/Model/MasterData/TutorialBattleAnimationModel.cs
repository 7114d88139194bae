/*
 * Holds one tutorial battle animation row as read-only data. The full constructor copies each
 * argument into the property of the same name, and the private setters leave nothing in the class
 * that changes them afterward. The parameterless constructor leaves every string null, every id
 * and turn number zero and every enum at its zero value.
 */
using Mana.Model.Battle;
using Mana.Model.Tutorial;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Tutorial battle animation row with its text: what triggers it in battle, background and limit
    /// mode, voice, and up to three views (action, position, image, main and sub text).
    /// </summary>
    public class TutorialBattleAnimationModel
    {
        public TutorialBattleAnimationModel()
        {
        }

        /// <summary>
        /// Arguments are positional and many share a type. Each view's action, position text and
        /// image id come first, for views 1 to 3, and all main and sub texts follow after view 3.
        /// Swapping two string or uint arguments still compiles and puts a value in the wrong slot.
        /// </summary>
        public TutorialBattleAnimationModel(uint id, uint animationId, uint groupId, TutorialEventTrigger battleTrigger, int triggerTurnNum, uint triggerParamId, TutorialBackgroundType backgroundType, TutorialLimitModeType limitModeType, string limitModeDetailText, string voiceName, TutorialViewActionType viewActionType1, string viewPositionText1, uint viewImageId1, TutorialViewActionType viewActionType2, string viewPositionText2, uint viewImageId2, TutorialViewActionType viewActionType3, string viewPositionText3, uint viewImageId3, string viewMainText1, string viewSubText1, string viewMainText2, string viewSubText2, string viewMainText3, string viewSubText3)
        {
            ID = id;
            AnimationId = animationId;
            GroupId = groupId;
            BattleTrigger = battleTrigger;
            TriggerTurnNum = triggerTurnNum;
            TriggerParamId = triggerParamId;
            BackgroundType = backgroundType;
            LimitModeType = limitModeType;
            LimitModeDetailText = limitModeDetailText;
            VoiceName = voiceName;
            ViewActionType1 = viewActionType1;
            ViewPositionText1 = viewPositionText1;
            ViewImageId1 = viewImageId1;
            ViewActionType2 = viewActionType2;
            ViewPositionText2 = viewPositionText2;
            ViewImageId2 = viewImageId2;
            ViewActionType3 = viewActionType3;
            ViewPositionText3 = viewPositionText3;
            ViewImageId3 = viewImageId3;
            // The main and sub texts are assigned after every action, position and image value, in
            // the same order as the parameters rather than view by view.
            ViewMainText1 = viewMainText1;
            ViewSubText1 = viewSubText1;
            ViewMainText2 = viewMainText2;
            ViewSubText2 = viewSubText2;
            ViewMainText3 = viewMainText3;
            ViewSubText3 = viewSubText3;
        }

        public uint ID { get; private set; }

        public uint AnimationId { get; private set; }

        public uint GroupId { get; private set; }

        /// <summary>
        /// Battle trigger, turn number and parameter id are stored side by side. Nothing here
        /// checks that they fit together.
        /// </summary>
        public TutorialEventTrigger BattleTrigger { get; private set; }

        public int TriggerTurnNum { get; private set; }

        public uint TriggerParamId { get; private set; }

        public TutorialBackgroundType BackgroundType { get; private set; }

        public TutorialLimitModeType LimitModeType { get; private set; }

        public string LimitModeDetailText { get; private set; }

        public string VoiceName { get; private set; }

        /// <summary>
        /// Views 1 to 3 are separate property sets, not a collection. Adding a view means a new
        /// trio here, a new main and sub text pair, and new constructor parameters.
        /// </summary>
        public TutorialViewActionType ViewActionType1 { get; private set; }

        public string ViewPositionText1 { get; private set; }

        public uint ViewImageId1 { get; private set; }

        public TutorialViewActionType ViewActionType2 { get; private set; }

        public string ViewPositionText2 { get; private set; }

        public uint ViewImageId2 { get; private set; }

        public TutorialViewActionType ViewActionType3 { get; private set; }

        public string ViewPositionText3 { get; private set; }

        public uint ViewImageId3 { get; private set; }

        public string ViewMainText1 { get; private set; }

        public string ViewSubText1 { get; private set; }

        public string ViewMainText2 { get; private set; }

        public string ViewSubText2 { get; private set; }

        public string ViewMainText3 { get; private set; }

        public string ViewSubText3 { get; private set; }
    }
}
