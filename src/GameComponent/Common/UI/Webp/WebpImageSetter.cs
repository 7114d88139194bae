/*
 * On Awake, decodes the assigned WebP TextAsset into a sprite and puts it on the required Image,
 * asserting first that an asset is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Webp
{
    /// <summary>
    /// Webpの画像をImageに設定する
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class WebpImageSetter : GameBehaviour
    {
        [SerializeField]
        private TextAsset _webpImage = null;

        private void Awake()
        {
            Image image = GetComponent<Image>();
            MANA_ASSERT.IsNotNull(_webpImage, string.Format("{0}のWebpImageSetterにWebpImageが設定されていません", gameObject.name));
            image.sprite = CommonUITools.CreateWebpSprite(_webpImage);
        }
    }
}
