/*
 * Abstract base that, every frame while playing, keeps a Renderer's shared material in step with
 * the split-alpha setup. When an alpha material exists, it replaces a swapped-in material with a
 * fresh copy of that alpha material. When none exists, it switches a split-alpha shader back to
 * its base shader. Subclasses supply the textures.
 */
using UnityEngine;

namespace Mana.GameComponent.Common
{
	/// <summary>
	/// SpriteRendererのアルファ用マテリアルを差し替えて、透過に追加の情報を与えるコンポーネント
	/// </summary>
	[RequireComponent(typeof(Renderer))]
	public abstract class RendererSplitAlpha : SplitAlphaRendererBase
	{
		#region fieldプロパティ
		private Renderer _renderer;
		#endregion // fieldプロパティ

		#region プロパティ
		private Renderer Renderer
		{
			get
			{
				if (_renderer == null)
				{
					_renderer = GetComponent<Renderer>();
				}
				return _renderer;
			}
		}
		#endregion // プロパティ

		#region SplitAlphaRendererBase実装
		/// <summary>使用先マテリアルを取得</summary>
		protected override Material baseMaterial
		{
			get
			{
				return Renderer.sharedMaterial;
			}
		}
		#endregion // SplitAlphaRendererBase実装

		#region Component
		/// <summary>
		/// 親コンポーネントオーバライド
		/// </summary>
		protected virtual void Update()
		{
			UpdateAlphaMaterial(false);
		}
		#endregion // Component

		#region 更新処理

		/// <summary>
		/// アルファマテリアルの更新
		/// </summary>
		protected override void OnUpdateAlphaMaterial()
		{
			//アルファ分割は実行中のみ行う。
			if (Application.isPlaying)
			{
				//呼び出した相手がマテリアルを差し変えた時に、そのマテリアルをコピーしてアルファ用としてセットする
				if (AlphaMaterial != null)
				{
					//呼び出した相手がマテリアルを差し変えた時に、すでにアルファセットしているマテリアルをコピーして
					//同等のものをセットする
					if (isChangedMaterial(Renderer.sharedMaterial, AlphaMaterial))
					{
						// Assigning a copy keeps later edits to the renderer's material from
						// reaching AlphaMaterial itself.
						Renderer.sharedMaterial = new Material(AlphaMaterial);
					}
				}
				else
				{
					//シェーダーの種類取得
					string shaderName = Renderer.sharedMaterial.shader.name;

					// アルファ分割シェーダーの場合は
					if (Mana.Setting.SplitAlphaTextureSetting.IsSplitAlphaShader(shaderName))
					{
						string baseShaderName = Mana.Setting.SplitAlphaTextureSetting.GetBaseShaderName(shaderName);
						if (string.IsNullOrEmpty(baseShaderName))
						{
							return;
						}
						var shader = Shader.Find(baseShaderName);
						if (shader == null)
						{
							return;
						}
						// This edits the shared material, so every renderer using that material
						// gets the base shader too; a missing base name or an unfound shader
						// leaves it unchanged.
						Renderer.sharedMaterial.shader = shader;
					}
				}
			}
		}

		/// <summary>
		/// マテリアルの変更があったかチェック
		/// </summary>
		/// <param name="src">元のマテリアル</param>
		/// <param name="dst">アルファ用マテリアル</param>
		/// <returns> 同じではない → true、 同じのデータ → false </returns>
		private bool isChangedMaterial(Material src, Material dst)
		{
			// Null on either side counts as unchanged. Otherwise it compares shader name, then
			// main texture, then alpha texture, and checks the alpha texture only when the source
			// material has that property.
			if (src == null || dst == null)
			{
				return false;
			}
			//シェーダーの要素が違っていたらtrueを返す
			if (src.shader.name != dst.shader.name)
			{
				return true;
			}

			//メインテクスチャが違っていたらtrueを返す
			if (src.mainTexture != dst.mainTexture)
			{
				return true;
			}
			//アルファテクスチャが違っていたらtrueを返す
			if (src.HasProperty(AlphaTexPropatyNameId)
					&& src.GetTexture(AlphaTexPropatyNameId) != dst.GetTexture(AlphaTexPropatyNameId))
			{
				return true;
			}

			return false;
		}

		#endregion
	}
}
