/*
 * Reuses GameObjects made from one prefab. Initialize creates the parent and the stack and can
 * prespawn objects; Get pops the most recently released object or spawns a new one; Release
 * deactivates an object and pushes it back. Initialize must run before Get or Release, because the
 * stack is created there.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI;
using UnityEngine;

namespace Mana.GameComponent.Common
{
	public class ObjectPool
	{
		private Transform _poolParentTransform;
		private Stack<GameObject> _poolStack;
		private GameObject _prefab;
		private int _initialPoolSize;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="prefab">プールに格納するオブジェクトのプレハブ</param>
		/// <param name="initialPoolSize">起動時にあらかじめプールを生成する場合はその数。生成しないなら0</param>
		public ObjectPool(GameObject prefab, int initialPoolSize = 0)
		{
			_prefab = prefab;
			_initialPoolSize = initialPoolSize;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(Transform parent = null)
		{
			// 親オブジェクト生成
			if(parent == null)
			{
				// This self-created parent is inactive, so objects under it stay hidden in the
				// hierarchy even after Get activates them, until the caller moves them elsewhere.
				var parentObject = new GameObject();
				parentObject.name = "ObjectPool_" + _prefab.name;
				parentObject.SetActive(false);
				parent = parentObject.transform;
			}
			_poolParentTransform = parent;

			// プールキュー生成
			_poolStack = new Stack<GameObject>();

			// 初期プールを行う
			foreach (var i in Enumerable.Range(0, _initialPoolSize))
			{
				// インスタンス生成
				GameObject gobj = _prefab.SpawnPrefab(_poolParentTransform);

				// プールする
				Release(gobj);
			}
		}

		/// <summary>
		/// オブジェクトを取り出し
		/// </summary>
		/// <returns>プールされていた、もしくは新たに生成されたオブジェクト</returns>
		public GameObject Get()
		{
			GameObject gobj;

			if(_poolStack.Count == 0)
			{
				// 無かったので生成
				gobj = _prefab.SpawnPrefab(_poolParentTransform);
			}
			else
			{
				gobj = _poolStack.Pop();
			}

			gobj.SetActive(true);

			return gobj;
		}

		/// <summary>
		/// オブジェクトをリリース
		/// </summary>
		public void Release(GameObject obj, bool changeParent = true)
		{
			// With changeParent false, the object is only deactivated and keeps its current parent
			// while it sits in the stack.
			obj.SetActive(false);
			_Store(obj, changeParent);
		}

		/// <summary>
		/// プールへの格納を行う関数
		/// </summary>
		/// <param name="obj">格納するオブジェクト</param>
		/// <param name="changeParent">親子付を変更するかどうかのフラグ</param>
		private void _Store(GameObject obj, bool changeParent)
		{
			if(changeParent)
			{
				obj.transform.SetParent(_poolParentTransform);
			}
			_poolStack.Push(obj);
		}
	}
}
