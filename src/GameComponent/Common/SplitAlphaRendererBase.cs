/*
 * Keeps a separate alpha texture and a split-alpha material in step with a subclass's base texture
 * and base material. UpdateAlphaMaterial first checks by instance ID whether the base texture
 * changed and, if so, refreshes the alpha texture through SharedAlphaTexture. It then picks a
 * target material, a shared one from SharedSplitAlphaMaterial in play mode or a freshly made one
 * in the editor, copies the base material's properties into it and sets _AlphaTex. Each shared
 * texture or material taken is appended to a local list, and OnDestroy releases one reference per
 * entry. Awake registers the base and alpha pair; Start forces the first update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Common
{
    /// <summary>
    /// 透過情報が分離されたレンダラの基底クラス
    /// 透過テクスチャの割当や、透過シェーダーの割当を行います。
    /// </summary>
    [ExecuteInEditMode]
    public abstract class SplitAlphaRendererBase : GameBehaviour
    {
        /// <summary>
        /// 現在の透過型Material
        /// </summary>
        [System.NonSerialized]
        private Material _alphaMaterial = null;

        /// <summary>
        /// 最後に検出したBaseTextureのInstanceID
        /// </summary>
        private int lastBaseTextureInstanceID = 0;

        /// <summary>
        /// 最後に検出したBaseMaterialのInstanceID
        /// </summary>
        private int lastBaseMaterialInstanceID = 0;

        /// <summary>
        /// 透過テクスチャのMaterialプロパティに対する名前のインデックス値
        /// </summary>
        private int _alphaTexPropatyNameId = 0;

        /// <summary>
        /// 参照中の共有の透過型Material一覧
        /// </summary>
        private List<Material> refSharedAlphaMaterial = new List<Material>();

        /// <summary>
        /// 最後に検出したBaseMaterialのシェーダー名
        /// </summary>
        private string lastBaseMaterialShaderName = string.Empty;

        /// <summary>
        /// 参照中の共有の透過テクスチャ
        /// </summary>
        private List<Texture2D> refSharedAlphaTextures = new List<Texture2D>();

        /// <summary>
        /// 不透明部分のテクスチャをサブクラスに実装してもらいます。
        /// </summary>
        public abstract Texture2D baseTexture { get; }

        /// <summary>
        /// 不透明部分のテクスチャがパックされているかをサブクラスに実装してもらいます。
        /// </summary>
        public abstract bool isBaseTexturePacked { get; }

        /// <summary>
        /// 透明部分のテクスチャをサブクラスに実装してもらいます。
        /// </summary>
        public abstract Texture2D alphaTexture { get; }

        /// <summary>
        /// 不透明部分のMaterialをサブクラスに実装してもらいます。
        /// </summary>
        protected abstract Material baseMaterial { get; }

        /// <summary>
        /// 共有している透過テクスチャから、現在の透過テクスチャをセットします。
        /// </summary>
        /// <param name="sharedAlphaTexture">set for alpha texture.</param>
        protected abstract void SetAlphaTextureFromShared(Texture2D sharedAlphaTexture);

        /// <summary>
        /// 不透明部分テクスチャのインスタンスIDを返します
        /// </summary>
        private int baseTextureInstanceID
        {
            // 0 stands for no texture, which is also the starting value of
            // lastBaseTextureInstanceID, so a texture missing from the start reads as unchanged.
            get
            {
                if (baseTexture == null)
                {
                    return 0;
                }
                return baseTexture.GetInstanceID();
            }
        }

        /// <summary>
        /// 不透明部分MaterialのインスタンスIDを返します。
        /// </summary>
        private int baseMaterailInstanceID
        {
            // Returns 0 without a material, the same value the change check treats as nothing
            // recorded yet.
            get
            {
                if (baseMaterial == null)
                {
                    return 0;
                }
                return baseMaterial.GetInstanceID();
            }
        }

        /// <summary>
        /// 不透明部分Materialのシェーダー名を返します
        /// </summary>
        private string baseMaterailShaderName
        {
            get
            {
                // Empty when there is no material or shader; an empty recorded name makes the next
                // change check report a change.
                if (baseMaterial == null || baseMaterial.shader == null)
                {
                    return string.Empty;
                }
                return baseMaterial.shader.name;
            }
        }

        /// <summary>
        /// 透過型Materialを返します
        /// </summary>
        public Material AlphaMaterial
        {
            get { return _alphaMaterial; }
        }

        /// <summary>
        /// 透過テクスチャのMaterialプロパティに対する名前のインデックス値
        /// </summary>
        protected int AlphaTexPropatyNameId
        {
            get
            {
                // 0 marks the ID as not looked up yet; the property name is converted once and
                // cached.
                if (_alphaTexPropatyNameId == 0)
                {
                    _alphaTexPropatyNameId = Shader.PropertyToID("_AlphaTex");
                }

                return _alphaTexPropatyNameId;
            }
        }

        /// <summary>
        /// 専用の透過マテリアルを生成します
        /// </summary>
        /// <param name="splitAlphaShaderName">適用するシェーダー名</param>
        /// <returns></returns>
        private Material _CreateSingleAlphaMaterial(string splitAlphaShaderName)
        {
            var newMaterial = SharedSplitAlphaMaterial.NewSplitAlphaMaterial(splitAlphaShaderName);
            if (newMaterial == null)
            {
                return null;
            }

            // The name is the shader name, an underscore and the material's instance ID, so each
            // editor-made material gets its own name.
            string newMaterialName = splitAlphaShaderName + "_" + newMaterial.GetInstanceID().ToString();
            newMaterial.name = newMaterialName;
            return newMaterial;
        }

        /// <summary>
        /// 不透明Materialもしくは，それが使っているシェーダーが変わったかどうか
        /// </summary>
        /// <returns>trueで変更された</returns>
        private bool __isChangedGraphicMaterialOrShader()
        {
            // Reading this also records the current material ID and shader name when a change is
            // found, so a second call right after returns false; with nothing recorded yet, or an
            // empty recorded shader name, it always reports a change.
            bool isChanged = false;

            if (lastBaseMaterialInstanceID == 0 || string.IsNullOrEmpty(lastBaseMaterialShaderName))
            {
                isChanged = true;
            }
            else
            {
                isChanged |= baseMaterailInstanceID != lastBaseMaterialInstanceID;
                isChanged |= baseMaterailShaderName != lastBaseMaterialShaderName;
            }

            if (isChanged)
            {
                lastBaseMaterialInstanceID = baseMaterailInstanceID;
                lastBaseMaterialShaderName = baseMaterailShaderName;
            }

            return isChanged;
        }

        /// <summary>
        /// 現在の透過型Materialを返します
        /// どこからもバラバラなインスタンスが必要な場合に生成しにいきます。
        /// </summary>
        /// <param name="isTextureChanged">透過テクスチャが変わったかどうか</param>
        /// <returns></returns>
        private Material _GetTargetAlphaMaterial(bool isTextureChanged)
        {
            if (baseTexture == null || alphaTexture == null || baseMaterial == null)
            {
                return null;
            }

            // The change check sits on the left of && so it always runs and updates its recorded
            // values, even when the texture changed.
            if (!__isChangedGraphicMaterialOrShader() && !isTextureChanged)
            {
                return _alphaMaterial;
            }

            string spriteShaderName = baseMaterailShaderName;
            string splitAlphaShaderName = spriteShaderName;

            // A base shader that is already a split-alpha shader is used as is; any other is
            // mapped to its split-alpha counterpart, and an empty mapping result gives no
            // material.
            if (!Setting.SplitAlphaTextureSetting.IsSplitAlphaShader(splitAlphaShaderName))
            {
                splitAlphaShaderName = Setting.SplitAlphaTextureSetting.GetSplitAlphaShaderName(spriteShaderName);
            }

            if (string.IsNullOrEmpty(splitAlphaShaderName))
            {
                return null;
            }

            Material targetMaterial = null;

            // In play mode every call that gets this far adds a list entry, even when the shared
            // lookup returns the material already in use; editor-made materials never enter the
            // list, so OnDestroy releases nothing for them.
            if (Application.isPlaying)
            {
                targetMaterial = SharedSplitAlphaMaterial.RefSharedAlphaMaterial(baseMaterailInstanceID, splitAlphaShaderName, baseTexture);
                refSharedAlphaMaterial.Add(targetMaterial);
            }
            else
            {
                targetMaterial = _CreateSingleAlphaMaterial(splitAlphaShaderName);
            }

            return targetMaterial;
        }

        /// <summary>
        /// Baseとなるテクスチャが変わったかどうか
        /// </summary>
        /// <param name="isForceUpdate">変更が無くても強制的に更新する</param>
        /// <returns>Baseの値が変わった時にTrue</returns>
        private bool __isChangedBaseTexture(bool isForceUpdate)
        {
            // Forcing resyncs the recorded ID and reports a change even if the texture is the same
            // one.
            if (isForceUpdate)
            {
                lastBaseTextureInstanceID = baseTextureInstanceID;
                return true;
            }

            if (lastBaseTextureInstanceID != baseTextureInstanceID)
            {
                lastBaseTextureInstanceID = baseTextureInstanceID;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 透過用Materialを更新します
        /// 透過テクスチャ、透過Materialともに更新します
        /// </summary>
        /// <param name="isForceUpdate">強制更新をするか</param>
        protected void UpdateAlphaMaterial(bool isForceUpdate)
        {
            bool isTextureChanged = false;

            // The alpha texture is refreshed first so the SetTexture call below uses the current
            // one.
            if (__isChangedBaseTexture(isForceUpdate))
            {
                UpdateAlphaTexture();
                isTextureChanged = true;
            }

            // 透過用Materialが変更されたかどうか
            bool isAlphaMaterialChanged = false;

            Material targetMaterial = _GetTargetAlphaMaterial(isTextureChanged);
            if (targetMaterial != null)
            {
                // A texture change reapplies the properties and _AlphaTex even when the target is
                // the material already held.
                if (isTextureChanged || targetMaterial != _alphaMaterial)
                {
                    targetMaterial.CopyPropertiesFromMaterial(baseMaterial); ;
                    targetMaterial.SetTexture(AlphaTexPropatyNameId, alphaTexture);

                    if (_alphaMaterial != null)
                    {
                        // The old material is released here only when the list holds it at least
                        // twice, as after the shared lookup handed back the same material again; a
                        // single remaining entry stays until OnDestroy.
                        int useCount = refSharedAlphaMaterial.FindAll(x => x == _alphaMaterial).Count;
                        if (useCount >= 2)
                        {
                            SharedSplitAlphaMaterial.UnrefSharedAlphaMaterial(_alphaMaterial);
                            refSharedAlphaMaterial.Remove(_alphaMaterial);
                        }
                    }

                    _alphaMaterial = targetMaterial;
                    isAlphaMaterialChanged = true;
                }
            }
            else
            {
                // Without a target material the current one is dropped, and its reference released
                // only under the same at-least-twice rule.
                if (_alphaMaterial != null)
                {
                    int useCount = refSharedAlphaMaterial.FindAll(x => x == _alphaMaterial).Count;
                    if (useCount >= 2)
                    {
                        SharedSplitAlphaMaterial.UnrefSharedAlphaMaterial(_alphaMaterial);
                        refSharedAlphaMaterial.Remove(_alphaMaterial);
                    }

                    _alphaMaterial = null;
                    isAlphaMaterialChanged = true;
                }
            }

            // Subclasses are told only of a new material reference, a texture change or the
            // material being dropped.
            if (isAlphaMaterialChanged)
            {
                OnUpdateAlphaMaterial();
            }
        }

        /// <summary>
        /// 透過用Materialが更新された際にコールされるメソッド
        /// サブクラスで特別な処理を行う時に実装します
        /// </summary>
        protected virtual void OnUpdateAlphaMaterial()
        {

        }

        /// <summary>
        /// 透過テクスチャを更新します
        /// </summary>
        protected void UpdateAlphaTexture()
        {
            if (Application.isPlaying && !SharedAlphaTexture.IsValidBaseAndAlphaTexPair(baseTexture, alphaTexture))
            {
                Texture2D sharedAlphaTexture = SharedAlphaTexture.RefSharedAlphaTexture(baseTexture);
                // The current alpha texture is released before SetAlphaTextureFromShared replaces
                // it, because the release step reads alphaTexture to find what to release.
                UnrefCurrentAlphaTextureOnChange();
                SetAlphaTextureFromShared(sharedAlphaTexture);

                // A null shared texture is still passed to SetAlphaTextureFromShared but is not
                // added to the list.
                if (sharedAlphaTexture != null)
                {
                    refSharedAlphaTextures.Add(sharedAlphaTexture);
                }
            }
        }

        /// <summary>
        /// 透過テクスチャが変わる時に呼ばれるメソッド
        /// 参照回数が0の場合は破棄する
        /// </summary>
        protected void UnrefCurrentAlphaTextureOnChange()
        {
            // Releases only when the list holds the texture at least twice, removing one entry; a
            // single entry is kept for OnDestroy.
            if (Application.isPlaying && alphaTexture != null)
            {
                int useCount = refSharedAlphaTextures.FindAll(x => x == alphaTexture).Count;
                if (useCount >= 2)
                {
                    refSharedAlphaTextures.Remove(alphaTexture);
                    SharedAlphaTexture.UnrefSharedAlphaTexture(alphaTexture);
                }
            }
        }

        /// <summary>
        /// 透過テクスチャとのペア情報を更新する
        /// Splitalphaの作成用フォルダに透過前のセットが残ったまま透過すると
        /// ペアであると誤認してしまうので，ロード時はペアを上書きする
        /// </summary>
        protected void UpdateBaseAndAlphaTexturePairInfo()
        {
            // Registers the pair only when SharedAlphaTexture has none for this base texture,
            // counting the alpha texture in the list so OnDestroy releases it.
            if (Application.isPlaying && !SharedAlphaTexture.DoseExistBaseAndAlphaTexPair(baseTexture))
            {
                SharedAlphaTexture.UpdateSharedAlphaTexture(baseTexture, alphaTexture);

                if (alphaTexture != null)
                {
                    refSharedAlphaTextures.Add(alphaTexture);
                }
            }
        }

        protected virtual void Reset()
        {

        }

        protected virtual void Awake()
        {
            // ExecuteInEditMode makes Awake and Start run in the editor too, so the pair is
            // registered only in play mode, and before Start's first update looks at it.
            if (Application.isPlaying)
            {
                UpdateBaseAndAlphaTexturePairInfo();
            }
        }

        protected virtual void Start()
        {
            // Forced so the first update treats the base texture as changed and builds the
            // material.
            UpdateAlphaMaterial(true);
        }

        protected virtual void OnDestroy()
        {
            // One release per list entry, duplicates included, which matches one release per
            // reference taken.
            foreach (var material in refSharedAlphaMaterial)
            {
                SharedSplitAlphaMaterial.UnrefSharedAlphaMaterial(material);
            }
            refSharedAlphaMaterial.Clear();

            foreach (var texture in refSharedAlphaTextures)
            {
                SharedAlphaTexture.UnrefSharedAlphaTexture(texture);
            }
            refSharedAlphaTextures.Clear();

            _alphaMaterial = null;
        }
    }
}
