/*
 * Holds when the ability owner's card has at least one of the passive ability types listed in the
 * condition arguments. The constructor turns every nonzero argument into a passive ability type.
 * Each check then asks PassiveAbilityHelper about the types one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Helper;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
    /// <summary>
    /// キーワード能力やパッシブ能力を使用する時の条件クラスの内，ユニットが特定のキーワード能力を所持しているか
    /// の判定を行うクラス
    /// 以下の条件を判定することが可能な能力で使用する。
    /// ・自分のユニットがハイバウンドを所持している場合
    /// </summary>
    public class OwnUnitHasPassiveAbilityCondition : ActiveConditionBase
    {
        private readonly UserCard _abilityOwnerUserCard;
        private readonly List<PassiveAbilityHelper.PassiveAbilityType> _checkPassiveAbilityTypeList;

        public OwnUnitHasPassiveAbilityCondition(UserCard abilityOwnerUserCard, List<int> conditionArgList)
            : base(conditionArgList)
        {
            _abilityOwnerUserCard = abilityOwnerUserCard;
            // Zeros are dropped, so arguments [0, 5, 0] yield a single type, the one with value 5.
            _checkPassiveAbilityTypeList = _conditionArgList
                .Where(passiveAbilityTypeId => passiveAbilityTypeId != 0)
                .Select(passiveAbilityTypeId => (PassiveAbilityHelper.PassiveAbilityType)System.Enum.ToObject(typeof(PassiveAbilityHelper.PassiveAbilityType), passiveAbilityTypeId))
                .ToList();
        }
        
        public override bool SatisfiesCondition()
        {
            // Returns true at the first type the card has. An empty list, including one built only
            // from zeros, gives false.
            for (int i = 0, max = _checkPassiveAbilityTypeList.Count; i < max; i++)
            {
                PassiveAbilityHelper.PassiveAbilityType checkPassiveAbilityType = _checkPassiveAbilityTypeList[i];

                bool isSatisfiedCondition = PassiveAbilityHelper.HasPassiveAbility(_abilityOwnerUserCard, checkPassiveAbilityType);
                if (isSatisfiedCondition)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
