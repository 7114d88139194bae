/*
 * Text-side banner record with an ID, an image path and two parameters, all plain auto-properties
 * set only by the constructor. The parameterless constructor leaves every string null and the ID
 * zero.
 */
namespace Mana.Model.MasterData
{
    public class BannerTextModel
    {
        public BannerTextModel() { }

        public BannerTextModel(uint id, string imagePath, string param1, string param2)
        {
            ID = id;
            ImagePath = imagePath;
            Param1 = param1;
            Param2 = param2;
        }

        /// <summary> ID </summary>
        public uint ID { get; private set; }

        /// <summary> バナー画像のパス </summary>
        public string ImagePath { get; private set; }

        /// <summary> パラメータ1 </summary>
        public string Param1 { get; private set; }
        /// <summary> パラメータ2 </summary>
        public string Param2 { get; private set; }
    }
}
