/*
 * Multiplies a weight by a fixed ratio only for spells, so 1000 with ratio 0.5 becomes 500.
 */
namespace Mana.Model.Arena
{
    public class SpellRatioAdjuster
    {
        public readonly float ratio;

        public SpellRatioAdjuster(float ratio)
        {
            this.ratio = ratio;
        }

        public float Adjust(float weight, bool isSpell)
        {
            if (!isSpell) return weight;

            return weight*ratio;
        }
    }
}
