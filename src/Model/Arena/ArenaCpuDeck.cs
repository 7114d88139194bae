using Mana.Model.MasterData;

namespace Mana.Model.Arena
{
    /// <summary>
    /// CPU戦で使用するデッキ
    /// </summary>
    public class ArenaCpuDeck
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="arenaCpuDeckModel">デッキ情報</param>
        public ArenaCpuDeck(ArenaCpuDeckModel arenaCpuDeckModel)
        {
            // Keeps the given model as passed.
            ArenaCpuDeckModel = arenaCpuDeckModel;
        }

        /// <summary>
        /// デッキ情報
        /// </summary>
        public ArenaCpuDeckModel ArenaCpuDeckModel { get; private set; }
    }
}
