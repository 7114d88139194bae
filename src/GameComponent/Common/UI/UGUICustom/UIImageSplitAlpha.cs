/*
 * Supplies an Image's textures to the split-alpha base. The base texture comes from the Image's
 * sprite, or else from the material's main texture. The alpha texture comes from the serialized
 * alpha sprite, or else from a texture handed in through SetAlphaTextureFromShared. The two alpha
 * sources exclude each other: receiving a shared texture clears the alpha sprite, and SetSprite
 * clears the shared texture. SetSprite swaps both sprites while material-dirty callbacks are held
 * off, then rebuilds the pair info and the alpha material once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
	[AddComponentMenu("UI/Image")]
	[RequireComponent(typeof(Image))]
	[ExecuteInEditMode]
	public class UIImageSplitAlpha : UIImageSplitAlphaBase
	{
		// NOTE:
		// Imageコンポーネントから取る方法だとUIMaterial.cs利用時に不具合が生じるため（Imageから取るとatlasが2重で使われる）、Spriteを直接指定する
		[SerializeField]
		private Sprite _AlphaSprite;

		// NOTE:
		// 自動ペアリングした場合。参照をOnDestroy時に破棄する。
		// _AlphaSpriteのような明らかな参照ではないので、SerializeFieldの場合は使わない。
		[System.NonSerialized]
		private Texture2D _sharedAlphaTexture;

		private Image _image;
		private Image Image
		{
			get
			{
				if (_image == null)
				{
					_image = GetComponent<Image>();
				}
				return _image;
			}
		}

		public override Texture2D baseTexture
		{
			get
			{
				if (Image.sprite != null)
				{
					return Image.sprite.texture;
				}

				if (baseMaterial != null && baseMaterial.mainTexture != null)
				{
					return baseMaterial.mainTexture as Texture2D;
				}

				return null;
			}
		}

		public override bool isBaseTexturePacked
		{
			get
			{
				if (Image.sprite != null)
				{
					return Image.sprite.packed;
				}

				return false;
			}
		}

		public override Texture2D alphaTexture
		{
			get
			{
				if (_AlphaSprite != null)
				{
					return _AlphaSprite.texture;
				}

				return _sharedAlphaTexture;
			}
		}

		protected override void SetAlphaTextureFromShared(Texture2D pairAlphaTexture)
		{
			_sharedAlphaTexture = pairAlphaTexture;

			// alphaSpriteを持っていた場合は念のため破棄する
			_AlphaSprite = null;
		}

		public void SetSprite(Sprite baseSprite, Sprite alphaSprite)
		{
			// どちらも同じ参照だった場合はキャッシュを更新しても意味がない
			// （自動ペアリングした場合、Spriteが必ず変わっているためここに来ることで廃棄することになる）
			if (Image.sprite == baseSprite && _AlphaSprite == alphaSprite)
			{
				return;
			}

			// 現在のアルファテクスチャの参照を解除
			UnrefCurrentAlphaTextureOnChange();

			// SetSprite()しただけではMaterialを更新しない
			var oldDisableMaterialDirtyCallback = DisableMaterialDirtyCallback;
			// Assigning Image.sprite marks the material dirty. With the callback held off, no
			// alpha material update runs while the old alpha sprite is still set. The update
			// happens once, through UpdateAlphaMaterial(true) below, after both sprites are in
			// place.
			DisableMaterialDirtyCallback = true;
			Image.sprite = baseSprite;
			DisableMaterialDirtyCallback = oldDisableMaterialDirtyCallback;

			_AlphaSprite = alphaSprite;

			// alpha属性を初期化
			_sharedAlphaTexture = null;

			UpdateBaseAndAlphaTexturePairInfo();
			UpdateAlphaMaterial(true);
		}

		protected override void OnDestroy()
		{
			_sharedAlphaTexture = null;

			base.OnDestroy();
		}
	}
}
