/*
 * Life contract for damage, healing, directly setting life and queries. Every amount is uint, and
 * ApplyDamage's optional flag defaults to true.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle
{
    public interface ILifeModel
    {
        uint ControllerUserId { get; }

        ApplyDamageResult ApplyDamage(uint damage, bool shouldApplyReduceAndBarrierDamage = true);

        void ApplyHeal(uint healValue);
        void ChangeLife(uint life);

        uint GetCurrentLife();
        bool IsDead();
    }
}
