/*
 * Supplies a MeshRenderer's textures to the split-alpha base class. The base texture comes from
 * the shared material, and the alpha texture comes from a serialized field that the base class can
 * also fill with a shared texture.
 */
using UnityEngine;

namespace Mana.GameComponent.Common
{
	/// <summary>
	/// MeshRendererのアルファ用マテリアルを差し替えて、透過に追加の情報を与えるコンポーネント
	/// </summary>
	[RequireComponent(typeof(MeshRenderer))]
	public class MeshRendererSplitAlpha : RendererSplitAlpha
	{
		#region fieldプロパティ
		private MeshRenderer _meshRenderer;

		[SerializeField]
		private Texture2D _AlphaTexture;
		#endregion // fieldプロパティ

		#region プロパティ
		private MeshRenderer MeshRenderer
		{
			get
			{
				if(_meshRenderer == null)
				{
					_meshRenderer = GetComponent<MeshRenderer>();
				}

				return _meshRenderer;
			}
		}
		#endregion // プロパティ

		#region RendererSplitAlpha実装
		public override Texture2D baseTexture
		{
			get
			{
				// Returns null when there is no material or main texture; the as cast also yields
				// null when the main texture is not a Texture2D.
				if (MeshRenderer.sharedMaterial != null &&
					MeshRenderer.sharedMaterial.mainTexture != null)
				{
					return MeshRenderer.sharedMaterial.mainTexture as Texture2D;
				}

				return null;
			}
		}

		public override bool isBaseTexturePacked
		{
			get
			{
				return false;
			}
		}

		public override Texture2D alphaTexture
		{
			get
			{
				return _AlphaTexture;
			}
		}
		#endregion // RendererSplitAlpha実装

		#region SplitAlphaRendererBase実装
		protected override void SetAlphaTextureFromShared(Texture2D sharedAlphaTexture)
		{
			_AlphaTexture = sharedAlphaTexture;
		}
		#endregion // SplitAlphaRendererBase実装

		#region Component
		/// <summary>
		/// Drops the alpha texture reference before the base cleanup runs.
		/// </summary>
		protected virtual void OnDestroy()
		{
			_AlphaTexture = null;

			base.OnDestroy();

		}
		#endregion // Component


	}
}
