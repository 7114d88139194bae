
/*
 * Carries the gacha id the gacha scene should open on; the default constructor leaves it 0.
 */
namespace Mana.Model.SceneParameter
{
	public class GachaSceneParam : SceneParam
    {
        public GachaSceneParam()
        {
        }

        public GachaSceneParam(uint gachaId)
        {
            this.GachaId = gachaId;
        }

        /// <summary>
        /// ガチャID
        /// </summary>
        public uint GachaId { get; private set; }
    }
}
