/*
 * Wraps the timing info that triggered a skill and exposes what it carries. The constructor
 * captures a player-chosen battle target once. The Trigger methods inspect the concrete timing
 * info type on each call to find a trigger target or the cards that caused the trigger. Callers
 * are expected to check the matching Has method before calling a Get method.
 */
using System.Linq;
using Mana.Model.Battle.Skill.TimingInfo;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.AdditionalSkillParameter
{
    /// <summary>
    /// 追加の能力発動パラメータ
    /// 引数のTimingInfoに，ターゲットを直接選択出来るのであればターゲットを，
    /// そうで無い場合は能力の発動を促したカードを取得可能とする。
    /// </summary>
    public class AdditionalSkillParameter
    {
        private TimingInfo.ITimingInfo _timingInfo;
 
        private BattleTargetInfo _choiceBattleTargetInfo;

        public AdditionalSkillParameter(ITimingInfo timingInfo)
        {
            _timingInfo = timingInfo;

            // ターゲット選択を呼び出しで選択する場合
            if (_timingInfo is ITimingInfoChoiceBattleTarget && ((ITimingInfoChoiceBattleTarget)_timingInfo).HasChoiceBattleTarget())
            {
                _choiceBattleTargetInfo = ((ITimingInfoChoiceBattleTarget)timingInfo).ChoiceBattleTargetInfo;
                return;
            }
        }

        /// <summary>
        /// バトルターゲット選択情報を持っているかどうか
        /// </summary>
        public bool HasChoiceBattleTargetInfo()
        {
            return _choiceBattleTargetInfo != null;
        }

        /// <summary>
        /// ターゲット選択情報をを取得する
        /// </summary>
        public BattleTargetInfo GetChoiceBattleTargetInfo()
        {
            return _choiceBattleTargetInfo;
        }

        /// <summary>
        /// バトルターゲットを持っているかどうか
        /// </summary>
        public bool HasTriggerTargetTimingInfo()
        {
            // カードプレイ系のタイミングの場合にターゲットを保持しているので調査する
            if (_timingInfo is TerrainOnEnterBattleFieldTimingInfo)
            {
                // Only TerrainOnEnterBattleFieldTimingInfo is treated as carrying a trigger
                // target. Any other timing info returns false.
                return ((TerrainOnEnterBattleFieldTimingInfo) _timingInfo).EnterBattleFieldLifeModel != null;
            }

            return false;
        }

        /// <summary>
        /// バトルターゲット情報が持っている場合
        /// </summary>
        public BattleTargetInfo GetTriggerTargetBattleTargetInfo(uint actionUserId)
        {
            // カードプレイ系のタイミングの場合にターゲットを保持しているので調査する
            if (_timingInfo is TerrainOnEnterBattleFieldTimingInfo)
            {
                // Call HasTriggerTargetTimingInfo first. If EnterBattleFieldLifeModel is null,
                // reading userCard.FieldIndex below throws.
                var userCard = (UserCard)( (TerrainOnEnterBattleFieldTimingInfo)_timingInfo).EnterBattleFieldLifeModel;

                // The area comes from the entered card's field index and its controller.
                // actionUserId is passed as the first argument of the target info.
                return new BattleTargetInfo(actionUserId, new TargetFieldArea(userCard.FieldIndex, userCard.ControllerUserId));
            }

            return null;
        }

        /// <summary>
        /// 能力の発動を促したカード達（破壊されたカード，または登場したクリーチャー・テレインカード）
        /// </summary>
        public UserCard[] GetTriggerUserCards()
        {
            // The checks run in order: died card, entering creature, entering terrain. Each gives
            // a one-element array, whose element is null if the model is null.
            if (_timingInfo is OnDieTimingInfo)
            {
                return new [] { (UserCard)( ((OnDieTimingInfo)_timingInfo).DiedLifeModel) };
            } 
            if (_timingInfo is CreatureOnEnterBattleFieldTimingInfo)
            {
                return new [] { (UserCard)( ((CreatureOnEnterBattleFieldTimingInfo)_timingInfo).EnterBattleFieldLifeModel) };
            }
            if (_timingInfo is TerrainOnEnterBattleFieldTimingInfo)
            {
                return new [] { (UserCard)( ((TerrainOnEnterBattleFieldTimingInfo)_timingInfo).EnterBattleFieldLifeModel) };
            }   

            // Any other timing info gives an empty array rather than null.
            return new UserCard[0];
        }

        /// <summary>
        /// GetTriggerUserCardsで返却されるものの中から最初のものだけを返却する
        /// </summary>
        public UserCard GetTriggerUserCard()
        {
            // FirstOrDefault returns null when the array is empty.
            return GetTriggerUserCards().FirstOrDefault();
        }
    }
}
