/*
 * Hooks a Graphic's material pipeline so that the split-alpha renderer's alpha material is drawn
 * in place of the graphic's own. Start registers a material-dirty callback, which refreshes the
 * alpha material unless DisableMaterialDirtyCallback is set. As an IMaterialModifier,
 * GetModifiedMaterial receives the incoming material and returns the alpha material filled with
 * that material's properties plus the alpha texture. When the incoming material is not the
 * graphic's own material, a copy of the alpha material is used instead and cached against that
 * material's instance ID.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
	[RequireComponent(typeof(Graphic))]
	[ExecuteInEditMode]
	public abstract class UIImageSplitAlphaBase : SplitAlphaRendererBase, IMaterialModifier
	{
		private Graphic _graphic;
		private Graphic Graphic
		{
			get
			{
				if (_graphic == null)
				{
					_graphic = GetComponent<Graphic>();
				}
				return _graphic;
			}
		}

		protected override Material baseMaterial
		{
			get
			{
				return Graphic.material;
			}
		}

		private bool _disableMaterialDirtyCallback = false;
		protected bool DisableMaterialDirtyCallback
		{
			get
			{
				return _disableMaterialDirtyCallback;
			}

			set
			{
				_disableMaterialDirtyCallback = value;
			}
		}

		private void _OnMaterialDirty()
		{
			// 内部処理上の理由でAlphaMaterialの更新を無効化したい時が存在する
			if (_disableMaterialDirtyCallback)
			{
				return;
			}
			UpdateAlphaMaterial(false);
		}

		private void RegisterMaterialDirtyCallback()
		{
			// Awake()では更新されないためここで明示的に更新させる
			Graphic.SetMaterialDirty();

			// NOTE: コールバックの多重登録防止のために一度Unregisterを呼ぶ
			Graphic.UnregisterDirtyMaterialCallback(this._OnMaterialDirty);

			Graphic.RegisterDirtyMaterialCallback(this._OnMaterialDirty);
		}

		// 複製マテリアルキャッシュ
		private int _modifiedMaterialInstanceID;
		private Material _lastModfiedMaterialCache;

		/// <summary>
		/// NOTE:かなり破壊的な関数なので取り扱い注意
		/// Imageの製作元のMaskableGraphicからcanvasRenderer.SetMaterialが呼ばれる直前に実行されるコールバック
		/// </summary>
		/// <returns>The modified material.</returns>
		/// <param name="baseMaterial">Base material.</param>
		public Material GetModifiedMaterial(Material baseMaterial)
		{
			if (AlphaMaterial == null)
			{
				// With no alpha material, the incoming material object itself is changed: its
				// shader becomes the graphic material's shader, and it is returned.
				baseMaterial.shader = Graphic.material.shader;
				return baseMaterial;
			}

			if (baseMaterial == Graphic.material)
			{
				AlphaMaterial.CopyPropertiesFromMaterial(baseMaterial);
				AlphaMaterial.SetTexture(AlphaTexPropatyNameId, alphaTexture);
				return AlphaMaterial;
			}
			else
			{
				Material modifiedMaterial;

				// NOTE: キャッシュがあればキャッシュを使う
				// Listにするかすればキャッシュ可能マテリアル数を増やせる
				if (_modifiedMaterialInstanceID != 0 &&
				    _modifiedMaterialInstanceID == baseMaterial.GetInstanceID() &&
					_lastModfiedMaterialCache != null)
				{
					modifiedMaterial = _lastModfiedMaterialCache;
				}
				else
				{
					modifiedMaterial = new Material(AlphaMaterial);
				}

				modifiedMaterial.CopyPropertiesFromMaterial(baseMaterial);
				modifiedMaterial.SetTexture(AlphaTexPropatyNameId, alphaTexture);

				// キャッシュを更新
				_lastModfiedMaterialCache = modifiedMaterial;
				_modifiedMaterialInstanceID = baseMaterial.GetInstanceID();

				return modifiedMaterial;
			}
		}

		protected override void Reset()
		{
			base.Reset();
			Graphic.raycastTarget = false;
		}

		protected override void Start()
		{
			base.Start();
			RegisterMaterialDirtyCallback();
		}

		protected override void OnDestroy()
		{
			_lastModfiedMaterialCache = null;

			base.OnDestroy();
		}
	}
}
