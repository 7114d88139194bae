/*
 * Holds one skill animation row. Only the full constructor sets its properties, copying each
 * argument unchanged; the empty one leaves names null, numbers 0 and enums at their zero value.
 */
using Mana.Model.SkillAnimation;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Skill animation row: effect names for each phase (trigger, launch, shot, hit, return shot/hit,
    /// cut-in), where each phase is placed, when the hit lands, the shot type and the reverse settings.
    /// </summary>
    public class SkillAnimationModel
    {
        public SkillAnimationModel()
        {
        }

        /// <summary>
        /// Effect names come as trigger, launch, shot, hit, return shot, return hit, cut-in. The
        /// position types instead run trigger, cut-in, launch, shot, hit, so cut-in moves from last
        /// to second. Return shot and return hit take no position argument.
        /// </summary>
        public SkillAnimationModel(uint id, string trigger, string launch, string shot, string hit, string returnShot, string returnHit, string cutIn, PositionType triggerPositionType, PositionType cutInPositionType, PositionType launchPositionType, PositionType shotPositionType, PositionType hitPositionType, int hitTiming, ShotType shotType, int reverseShot, int reverseHit)
        {
            ID = id;
            Trigger = trigger;
            Launch = launch;
            Shot = shot;
            Hit = hit;
            ReturnShot = returnShot;
            ReturnHit = returnHit;
            CutIn = cutIn;
            TriggerPositionType = triggerPositionType;
            CutInPositionType = cutInPositionType;
            LaunchPositionType = launchPositionType;
            ShotPositionType = shotPositionType;
            HitPositionType = hitPositionType;
            HitTiming = hitTiming;
            ShotType = shotType;
            ReverseShot = reverseShot;
            ReverseHit = reverseHit;
        }

        public uint ID { get; private set; }

        public string Trigger { get; private set; }

        public string Launch { get; private set; }

        public string Shot { get; private set; }

        public string Hit { get; private set; }

        public string ReturnShot { get; private set; }

        public string ReturnHit { get; private set; }

        public string CutIn { get; private set; }

        public PositionType TriggerPositionType { get; private set; }

        public PositionType CutInPositionType { get; private set; }

        public PositionType LaunchPositionType { get; private set; }

        public PositionType ShotPositionType { get; private set; }

        public PositionType HitPositionType { get; private set; }

        /// <summary>
        /// HitTiming and both Reverse values are plain ints stored unchecked; this class gives them
        /// no unit or range.
        /// </summary>
        public int HitTiming { get; private set; }

        public ShotType ShotType { get; private set; }

        public int ReverseShot { get; private set; }

        public int ReverseHit { get; private set; }
    }
}
