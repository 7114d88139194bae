namespace Mana.Model.Battle
{
    /// <summary>
    /// What ApplyDamage did to a unit or guardian: the damage that was applied after reduction and
    /// barrier, and whether each of them lowered it.
    /// </summary>
    public class ApplyDamageResult
    {
        public readonly uint damageValue;
        public readonly bool isReduceDamage;
        public readonly bool isBarrierDamage;

        public ApplyDamageResult(uint damageValue, bool isReduceDamage, bool isBarrierDamage)
        {
            this.damageValue = damageValue;
            this.isReduceDamage = isReduceDamage;
            this.isBarrierDamage = isBarrierDamage;
        }
    }
}
