/*
 * Static helpers that instantiate a prefab and parent it, plus one that turns WebP bytes into a
 * Sprite. Every SpawnPrefab overload funnels into the GameObject version that takes position,
 * scale and parent. That version instantiates at the origin with no rotation and hands the object
 * to SetInitProperties. The generic overloads then return the requested component from the new
 * root object. Position defaults to zero and scale to one.
 */
using Mana.Framework.UI.TextureLoader;
using static Mana.Model.Config;

using UnityEngine;

namespace Mana.GameComponent.Common.UI
{
    public class CommonUITools
    {
        /// <summary>
        /// Prefabを生成し、指定ゲームオブジェクトの子供として追加する
        /// </summary>
        /// <param name="prefab">生成対象のPrefab</param>
        /// <param name="spawnParent">親として追加する対象のTransform</param>
        /// <returns>生成したゲームオブジェクト</returns>
        public static GameObject SpawnPrefab(GameObject prefab, Transform spawnParent)
        {
            // This overload always keeps world position when parenting, because it passes no
            // worldPositionStays argument.
            GameObject result = SpawnPrefab(prefab, Vector3.zero, Vector3.one, spawnParent);
            return result;
        }


        /// <summary>
        /// Prefabを生成し、指定ゲームオブジェクトの子供として追加する
        /// </summary>
        /// <typeparam name="T">取得するコンポーネントの型</typeparam>
        /// <param name="prefab">生成対象のPrefab</param>
        /// <param name="spawnParent">親として追加する対象のTransform</param>
        /// <param name="worldPositionStays"></param>
        /// <returns>生成したゲームオブジェクトにアタッチされた指定のコンポーネント</returns>
        public static T SpawnPrefab<T>(GameObject prefab, Transform spawnParent, bool worldPositionStays = true) where T : UnityEngine.Component
        {
            return SpawnPrefab<T>(prefab, Vector3.zero, Vector3.one, spawnParent, worldPositionStays);
        }

        /// <summary>
        /// Prefabを生成し、指定座標に指定ゲームオブジェクトの子供として追加する
        /// </summary>
        /// <typeparam name="T">取得するコンポーネントの型</typeparam>
        /// <param name="prefab">生成対象のPrefab</param>
        /// <param name="spawnPos">生成位置</param>
        /// <param name="spawnParent">親として追加する対象のTransform</param>
        /// <param name="worldPositionStays"></param>
        /// <returns>生成したゲームオブジェクトにアタッチされた指定のコンポーネント</returns>
        public static T SpawnPrefab<T>(GameObject prefab, Vector3 spawnPos, Transform spawnParent, bool worldPositionStays = true) where T : UnityEngine.Component
        {
            return SpawnPrefab<T>(prefab, spawnPos, Vector3.one, spawnParent, worldPositionStays);
        }

        /// <summary>
        /// Prefabを生成し、指定座標に指定ゲームオブジェクトの子供として追加する
        /// </summary>
        /// <param name="prefab">生成対象のPrefab</param>
        /// <param name="spawnPos">生成位置</param>
        /// <param name="scale"></param>
        /// <param name="spawnParent">親として追加する対象のTransform</param>
        /// <param name="worldPositionStays"></param>
        /// <returns>生成したゲームオブジェクト</returns>
        public static GameObject SpawnPrefab(GameObject prefab, Vector3 spawnPos, Vector3 scale, Transform spawnParent, bool worldPositionStays = true)
        {
            GameObject result = _SpawnPrefab(prefab);

            return SetInitProperties(result, spawnPos, scale, spawnParent, worldPositionStays);
        }

        /// <summary>
        /// Parents first, then overwrites scale and position, so both end up local to the parent
        /// whatever worldPositionStays is. Only the resulting rotation depends on that flag.
        /// </summary>
        public static GameObject SetInitProperties(GameObject obj, Vector3 spawnPos, Vector3 scale, Transform spawnParent, bool worldPositionStays = true)
        {
            Transform transform = obj.transform;
            transform.SetParent(spawnParent, worldPositionStays);
            transform.localScale = scale;

            var rectTransform = transform as RectTransform;

            if (rectTransform != null)
            {
                // For UI objects the position is written to anchoredPosition, which is measured
                // from the anchor reference point, not to localPosition.
                rectTransform.anchoredPosition = spawnPos;

                // Full-stretch anchors (min 0,0 and max 1,1) get a zero sizeDelta, so the object
                // fills its parent exactly.
                if (rectTransform.anchorMax == Vector2.one && rectTransform.anchorMin == Vector2.zero)
                {
                    rectTransform.sizeDelta = Vector2.zero;
                }
            }
            else
            {
                transform.localPosition = spawnPos;
            }

            return obj;
        }

        /// <summary>
        /// Prefabを生成し、指定座標に指定ゲームオブジェクトの子供として追加する
        /// </summary>
        /// <typeparam name="T">取得するコンポーネントの型</typeparam>
        /// <param name="prefab">生成対象のPrefab</param>
        /// <param name="spawnPos">生成位置</param>
        /// <param name="scale"></param>
        /// <param name="spawnParent">親として追加する対象のTransform</param>
        /// <param name="worldPositionStays"></param>
        /// <returns>生成したゲームオブジェクトにアタッチされた指定のコンポーネント</returns>
        public static T SpawnPrefab<T>(
            GameObject prefab,
            Vector3 spawnPos,
            Vector3 scale,
            Transform spawnParent,
            bool worldPositionStays = true) where T : UnityEngine.Component
        {
            GameObject result = SpawnPrefab(prefab, spawnPos, scale, spawnParent, worldPositionStays);
            // GetComponent looks only at the new root object and returns null if T is not attached
            // there.
            MANA_ASSERT.IsNotNull(result, ErrorCode.IS_NULL);

            return result.GetComponent<T>();
        }

        /// <summary>
        /// Prefabからオブジェクトを生成する
        /// </summary>
        /// <param name="prefab">Prefab</param>
        /// <returns>生成したオブジェクト</returns>
        private static GameObject _SpawnPrefab(GameObject prefab)
        {
            GameObject result = UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            return result;
        }

        public static Sprite CreateWebpSprite(TextAsset webpText)
        {
            // Decodes the TextAsset's raw bytes with the WebP loader. The sprite covers the whole
            // texture, with its pivot at the bottom-left corner (Vector2.zero).
            Texture2D texture = WebpTextureLoader.GetLoader().LoadTexture(webpText.bytes);
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }
    }
}
