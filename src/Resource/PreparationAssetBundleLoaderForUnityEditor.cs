/*
 * Loader for editor builds that reads StatusEffect and SkillEffect assets through _LoadAsset,
 * without built bundles. Other bundle paths go to a wrapped Loader, and local loads go straight to
 * Resources. Async variants wait one frame, then return the synchronous result.
 */
using System;
using System.IO;
using TeldaRel.AssetBundle;
using UniRx;
using UnityEngine;

namespace Mana.Resource
{
    /// <summary>
    /// Preparationディレクトリにあるアセットを事前配布用アセットバンドルをビルドせずにロードするクラス。
    /// 非常時以外はUnityエディタ上でのデバッグに使用することを禁ず。
    /// </summary>
    public class PreparationAssetBundleLoaderForUnityEditor : ILoader
    {
        private ILoader _loader = new Loader();

        public T Load<T>(string path) where T : UnityEngine.Object
        {
            if (_ShouldLoadFromPreparation(path))
            {
                return _LoadAsset<T>(path);
            }
            return _loader.Load<T>(path);
        }

        public T LoadFromLocal<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }

        public IObservable<T> LoadAsyncFromLocal<T>(string path) where T : UnityEngine.Object
        {
            // Loads synchronously after one frame, so the value never arrives in the same frame as
            // the subscription.
            return Observable.ReturnUnit().DelayFrame(1).Select(_ => LoadFromLocal<T>(path));
        }

        public T[] LoadAllFromLocal<T>(string path) where T : UnityEngine.Object
        {
            return Resources.LoadAll<T>(path);
        }

        public IObservable<T> LoadAsync<T>(string path, AssetBundleLoader.LoadingContext context = null) where T : UnityEngine.Object
        {
            if (_ShouldLoadFromPreparation(path))
            {
                return Observable.ReturnUnit().DelayFrame(1).Select(_ => _LoadAsset<T>(path));
            }
            return _loader.LoadAsync<T>(path, context);
        }

        /// <summary>
        /// Decides by prefix only; for example, "Effects/StatusEffect/X" does not match.
        /// </summary>
        private bool _ShouldLoadFromPreparation(string path)
        {
            return path.StartsWith("StatusEffect") || path.StartsWith("SkillEffect");
        }

        /// <summary>
        /// Builds the Preparation bundle path from an effect path by stripping its phase suffix to
        /// get the group name. For example, "StatusEffect/BurnLoop.prefab" gives group "Burn" and
        /// "StatusEffect_Burn/StatusEffect_Burn.compressed/StatusEffect/BurnLoop.prefab", prefixed
        /// by the Original folder renamed to Preparation.
        /// </summary>
        private string _GetPreparationAssetPath(string path)
        {
            var targetFileName = System.IO.Path.GetFileName(path);
            var pathWithoutExtention = System.IO.Path.GetFileNameWithoutExtension(path);
            string newBundleName;
            if (path.Contains("StatusEffect"))
            {
                string effectGroupName;
                // Any file name containing "Empty" goes to the Common group.
                if (targetFileName.Contains("Empty"))
                {
                    effectGroupName = "Common";
                }
                else
                {
                    // Commonグループ以外のものは「Loop, Start, End」という接尾辞が必ずついているので取り除く
                    effectGroupName = pathWithoutExtention.Replace("Loop", string.Empty)
                        .Replace("Start", string.Empty)
                        .Replace("End", string.Empty);
                }
                // ステータス効果
                newBundleName = $"StatusEffect_{effectGroupName}/" + 
                                $"StatusEffect_{effectGroupName}.compressed/" + 
                                $"StatusEffect/{targetFileName}";
            }
            else if (path.Contains("SkillEffect"))
            {
                string effectGroupName;

                // ReturnShot and ReturnHit are removed before Shot and Hit, so "FireReturnShot"
                // gives group "Fire" rather than "FireReturn".
                if (targetFileName.Contains("Default") || targetFileName.Contains("Empty"))
                {
                    //　Commonグループは「Default,Empty」
                    effectGroupName = "Common";
                }
                else
                {
                    // Commonグループ以外のものは「CutIn,Trigger,Launch,ReturnShot,ReturnHit」という接尾辞が必ずついているので取り除く
                    effectGroupName = pathWithoutExtention.Replace("CutIn", string.Empty)
                        .Replace("Trigger", string.Empty)
                        .Replace("Launch", string.Empty)
                        .Replace("ReturnShot", string.Empty)
                        .Replace("ReturnHit", string.Empty)
                        .Replace("Shot", string.Empty)
                        .Replace("Hit", string.Empty)
                        .Replace("Guardian", string.Empty);
                }
                // スキル効果
                newBundleName = $"SkillEffect_{effectGroupName}/" + 
                                $"SkillEffect_{effectGroupName}.compressed/" + 
                                $"SkillEffect/{targetFileName}";
            }
            else
            {
                // Paths outside both effect kinds throw instead of guessing a bundle.
                throw new Exception($"Preparationディレクトリ内にあることが想定されていないアセットです:{path}");
            }

            var originalFolder = AssetBundleSetting.OriginalFolder;
            // Replaces every "Original" in the configured folder path, not just the last folder
            // name.
            var preparationFolder = originalFolder.Replace("Original", "Preparation");

            newBundleName = preparationFolder + newBundleName;

            return newBundleName;
        }

        private T _LoadAsset<T>(string path) where T : UnityEngine.Object
        {
            T asset = null;

            return asset;
        }
    }
}
