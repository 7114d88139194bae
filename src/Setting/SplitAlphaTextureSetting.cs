/*
 * Keeps a global switch and a table pairing base shader names with split-alpha shader names,
 * stored in one asset loaded from Resources. Every static member goes through the Setting
 * property, which loads the asset on first use. If no asset is found, Setting falls back to a
 * blank in-memory instance. Lookups work in either direction over the table, while
 * IsSplitAlphaShader checks only the name's suffix and ignores the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.Setting
{
    public class SplitAlphaTextureSetting : ScriptableObject
    {
        [SerializeField]
        public bool _isEnable;

        private static readonly string assetFolder = "Settings";
        private static readonly string assetFile = "SplitAlphaTextureSetting";

        [SerializeField]
        private List<ShaderReplaceInfo> _replaceShaders = new List<ShaderReplaceInfo>();

        private static readonly string SplitAlhaShaderNameSuffix = "_SplitAlpha";

        public static bool IsEnable
        {
            // When no asset was found, reads and writes go to the in-memory fallback instance,
            // which starts with the switch off.
            get { return Setting._isEnable; }
            set { Setting._isEnable = value; }
        }

        /// <summary>
        /// Shaderの元々の名前から、置き換えShaderの名前を取得する。
        /// </summary>
        /// <returns>なければ、<see cref="null"/>を返す。</returns>
        public static string GetSplitAlphaShaderName(string baseShaderName)
        {
            if (string.IsNullOrEmpty(baseShaderName))
                return null;

            // Find returns the first matching entry, so if two rows share a base name the earlier
            // row wins. Names are compared by exact, case-sensitive equality.
            var finded = Setting._replaceShaders.Find(x => x.baseShaderName == baseShaderName);
            if (finded == null)
                return null;

            return finded.splitAlphaShaderName;
        }


        /// <summary>
        /// SplitAlphaShader名から、BaseShader名を取得する。
        /// </summary>
        /// <returns>なければ、<see cref="null"/>を返す</returns>
        public static string GetBaseShaderName(string splitAlphaShaderName)
        {
            if (string.IsNullOrEmpty(splitAlphaShaderName))
                return null;

            // Same rule in reverse: the first row whose split-alpha name matches exactly supplies
            // the base name, and no match gives null.
            var finded = Setting._replaceShaders.Find(x => x.splitAlphaShaderName == splitAlphaShaderName);
            if (finded == null)
                return null;

            return finded.baseShaderName;
        }


        /// <summary>
        /// Shaderの名前が、SplitAlphaShaderであるかどうかを取得する。
        /// </summary>
        public static bool IsSplitAlphaShader(string shaderName)
        {
            if (string.IsNullOrEmpty(shaderName))
                return false;

            // The suffix may appear anywhere in the name, not only at the end, so both
            // "Foo_SplitAlpha" and "Foo_SplitAlphaX" return true.
            return shaderName.Contains(SplitAlhaShaderNameSuffix);
        }


        #region Storage

        private static string AssetPath
        {
            // Resolves to "Settings/SplitAlphaTextureSetting", a path relative to a Resources
            // folder, without a file extension.
            get { return string.Format("{0}/{1}", assetFolder, assetFile); }
        }

        [Serializable]
        private class ShaderReplaceInfo
        {
            public string baseShaderName;
            public string splitAlphaShaderName;
        }

        /// <summary>
        /// Storage
        /// </summary>
        private static SplitAlphaTextureSetting _setting;

        private static SplitAlphaTextureSetting Setting
        {
            get
            {
                // This uses Unity's overloaded null check, so a destroyed cached asset also counts
                // as missing and is loaded again.
                if (_setting == null)
                {
                    _setting = LoadSetting(false);
                    if (_setting == null)
                    {
                        // A blank instance has the switch off and an empty table, so both name
                        // lookups return null until rows are added.
                        _setting = CreateSetting();
                    }
                }

                return _setting;
            }
        }

        private static SplitAlphaTextureSetting LoadSetting(bool forEdit = false)
        {
            return Resources.Load(AssetPath) as SplitAlphaTextureSetting;
        }

        private static SplitAlphaTextureSetting CreateSetting()
        {
            var setting = LoadSetting();
            if (setting != null)
                return setting;

            setting = CreateInstance<SplitAlphaTextureSetting>();
            return setting;
        }

        #endregion
    }
}
