/*
 * Switches the gacha scene background among objects in a serialized list whose order matches
 * BgType, activating the entry at the enum's index and hiding the rest. Awake starts on
 * GachaTemple, and Initialize puts the dust texture on that entry's RawImage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mana.Scene;
using Mana.Resource;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Gacha.UI
{
    public class GachaBgContainer : GameBehaviour
    {
        [SerializeField] private List<GameObject>    _bgObjectList = new List<GameObject>();

        public enum BgType
        {
            Default = 0,       // 通常
            GachaTemple, // ガチャ神殿
            Black       // 黒一色
        }

        private void Awake()
        {
            Set( BgType.GachaTemple );
        }

        // 初期化処理
        public void Initialize()
        {
            // ゆかホコリエフェクトセット
            string dustFileName = "Gacha/Texture/gacha_page_dustbg.png";
            Texture dustTexture = TeldaRel.Singleton<ResourceManager>.Instance.Load<Texture>( dustFileName, true );
            MANA_ASSERT.IsNotNull( dustTexture, string.Format( "Sprite[{0}]がありません", dustFileName ) );

            _bgObjectList[( int )BgType.GachaTemple].GetComponent<RawImage>().texture = dustTexture;  // 所定位置に白いホコリを表示
        }

        // BGの設定
        public void Set( BgType bgType )
        {
            for ( int i = 0; i < _bgObjectList.Count; i++ )
            {
                // The index equals the enum value, so Set(BgType.Black) activates element 2; a
                // list shorter than that shows nothing.
                _bgObjectList[i].SetActive( i == ( int )bgType );
            }
        }
    }
}
