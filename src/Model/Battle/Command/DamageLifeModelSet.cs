/*
 * Bundles one damage application: the dealer, the target, the amount, and the target's life read
 * when the set is constructed. Build it before damage is applied, because LogicCommandAPI.Damage
 * compares that life with the later value.
 */
namespace Mana.Model.Battle.Command {
    public class DamageLifeModelSet {

        public DamageLifeModelSet(ILifeModel sourceLifeModel, ILifeModel targetLifeModel, uint damageValue) {
            SourceLifeModel = sourceLifeModel;
            TargetLifeModel = targetLifeModel;
            TargetBeforeLife = targetLifeModel.GetCurrentLife();
            DamageValue = damageValue;
        }

        public ILifeModel SourceLifeModel { get; private set; }
        public ILifeModel TargetLifeModel { get; private set; }
        public uint TargetBeforeLife { get; private set; }
        public uint DamageValue { get; private set; }
    }
}
