/*
 * Asset holding a serialized list of Resource entries, which Initialize turns into a key lookup;
 * Initialize must run before HasResource or GetResource. While playing, Initialize registers each
 * sprite and alpha sprite pair with SharedAlphaTexture only once. OnDisable unreferences those
 * alpha textures and resets the flag, so a later Initialize registers them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.GameComponent.Common
{
	public class ResourceStore : ScriptableObject
	{
		[SerializeField]
		private List<Resource> _resourceList = new List<Resource>();

		private Dictionary<string, Resource> _resourceMap;
		
		//spriteにselectorがアタッチされていると、参照だけで同じファイルをロードしても
		//別のインスタンスのものがとれてしまい、Referenceが増えていかないので、この値で
		//制御をする。
		private bool isInitializedAlphaTexture = false;

		public void Initialize()
		{
			// ToDictionary throws on a duplicate or null key, and each call rebuilds the map from
			// the list.
			_resourceMap = _resourceList.ToDictionary(resource => resource.Key, resource => resource);

			//初期登録がまだならする
			if (Application.isPlaying)
			{
				if (_resourceMap != null && !isInitializedAlphaTexture)
				{
					//シェアするためのアルファテクスチャを登録する
					foreach (var res in _resourceMap.Values)
					{
						if (res.Sprite != null && res.AlphaSprite != null )
						{
							SharedAlphaTexture.UpdateSharedAlphaTexture(res.Sprite.texture, res.AlphaSprite.texture);
						}
					}
					isInitializedAlphaTexture = true;
				}
			}
		}

		//アルファテクスチャの登録の解除
		private void OnDisable()
		{
			if (Application.isPlaying)
			{
				if (_resourceMap != null && isInitializedAlphaTexture)
				{
					foreach (var res in _resourceMap.Values)
					{
						if (res.Sprite != null && res.AlphaSprite != null && res.Sprite != null && res.AlphaSprite != null)
						{
							SharedAlphaTexture.UnrefSharedAlphaTexture(res.AlphaSprite.texture);
						}
					}
					isInitializedAlphaTexture = false;
				}
			}
		}

		/// <summary>
		/// A uint key is looked up by its decimal string, so 12 and "12" find the same entry.
		/// </summary>
		public bool HasResource(uint key)
		{
			return HasResource(key.ToString());
		}

		public bool HasResource(string key)
		{
			return _resourceMap.ContainsKey(key);
		}

		public Resource GetResource(uint key)
		{
			return GetResource(key.ToString());
		}

		public Resource GetResource(string key)
		{
		  // The indexer throws KeyNotFoundException for an unknown key; check with HasResource
		  // first.
		  return _resourceMap[key];
		}
	}

	[Serializable]
	public class Resource
	{
		[SerializeField]
		private string _key;
		public string Key { get { return _key; }}

		[SerializeField]
		private GameObject _prefab;
		public GameObject Prefab { get { return _prefab; } }

		[SerializeField]
		private Sprite _sprite;
		public Sprite Sprite { get { return _sprite; } }

		[SerializeField]
		private Sprite _alpha_sprite;
		public Sprite AlphaSprite { get { return _alpha_sprite; } }
	}
}
