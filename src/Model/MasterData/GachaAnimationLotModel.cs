/*
 * Read-only row whose constructor copies each argument into the property of the same name; the
 * parameterless constructor leaves every value at 0.
 */
namespace Mana.Model.MasterData
{
    /// <summary>
    /// Gacha animation lot row: the animation, whether it shows a rank-up, and its weights for rarities 1 to 5.
    /// </summary>
    public class GachaAnimationLotModel
    {
        public GachaAnimationLotModel()
        {
        }

        public GachaAnimationLotModel(uint id, int animationId, int rankup, uint rarity1, uint rarity2, uint rarity3, uint rarity4, uint rarity5)
        {
            ID = id;
            AnimationId = animationId;
            // Rankup keeps the int it is given and is not turned into a bool.
            Rankup = rankup;
            Rarity1 = rarity1;
            Rarity2 = rarity2;
            Rarity3 = rarity3;
            Rarity4 = rarity4;
            Rarity5 = rarity5;
        }

        public uint ID { get; private set; }

        public int AnimationId { get; private set; }

        public int Rankup { get; private set; }

        /// <summary>
        /// There is one weight for each rarity, stored as uint, so none can be negative.
        /// </summary>
        public uint Rarity1 { get; private set; }

        public uint Rarity2 { get; private set; }

        public uint Rarity3 { get; private set; }

        public uint Rarity4 { get; private set; }

        public uint Rarity5 { get; private set; }
    }
}
