/*
 * Tracks which alpha texture is paired with each loaded base texture and keeps the shared
 * alpha-texture state in step with those pairs. ResourceManager passes loaded base and alpha
 * objects to the pairing method, either directly or as observables that are zipped first. The
 * pairing method converts sprites to their textures, registers a not-yet-valid pair with
 * SharedAlphaTexture and records it by base path. Replacing a record, removing one or clearing
 * them all releases the recorded alpha texture through SharedAlphaTexture.
 */
using System.Collections.Generic;
using UnityEngine;
using Mana.GameComponent.Common;
using UniRx;

namespace Mana.Resource {
	public class ResourceManagerAlphaTextureExtension
	{
		public ResourceManagerAlphaTextureExtension()
		{
		}
		
		/// <summary>
		/// Alphaテクスチャの更新
		/// </summary>
		public void OnLoadedAlphaTextureAsync<T>(IObservable<T> baseObservable, string basePath, 
						IObservable<T> alphaObservable, string alphaPath) where T : UnityEngine.Object
		{
			// Nothing is paired without an alpha observable, which ResourceManager passes as null
			// when the alpha path is empty.
			if( alphaObservable == null || baseObservable == null )
			{
				return;
			}
			
			// Zip waits until both sources have emitted and delivers the values in argument order,
			// so index 0 is the alpha object and index 1 the base; the subscription is not kept.
			Observable.Zip( alphaObservable, baseObservable ).Subscribe(
				textures => {
					if( textures.Count != 2 )
					{
						return;
					}
					T alphaObject = textures[0];
					T baseObject  = textures[1];

					//alphaTexture
					this.UpdateBaseAndAlphaTexturePair<T>(baseObject, basePath, alphaObject, alphaPath);
				});
		}

		//SpriteかTexture2D以外を入れてはいかん
		private Texture2D GetTexture2D<T>(T _object) where T:UnityEngine.Object
		{
			if(_object == null)
			{
				return null;
			}

			Texture2D result = null;
			// Only Texture2D and Sprite map to a texture; any other type yields null, which makes
			// pairing a no-op for prefabs and similar assets.
			if( _object is Texture2D )
			{
				result = _object as Texture2D;
			}
			else if( _object is Sprite )
			{
				result = (_object as Sprite).texture;
			}

			return result;
		}

		//baseObject, alphaObjectの内容をもとにbasePath, alphaPathのペアをペアリングする
		public void UpdateBaseAndAlphaTexturePair<T>(T baseObject, string basePath, T alphaObject, string alphaPath) where T : UnityEngine.Object
		{
			Texture2D baseTex  = GetTexture2D<T>(baseObject);
			Texture2D alphaTex = GetTexture2D<T>(alphaObject);

			// Registration happens only when both textures exist and SharedAlphaTexture does not
			// already treat them as a valid pair, so reloading an already paired texture changes
			// nothing.
			if(baseTex != null && alphaTex != null && SharedAlphaTexture.IsValidBaseAndAlphaTexPair(baseTex, alphaTex) == false)
			{
				SharedAlphaTexture.UpdateSharedAlphaTexture(baseTex, alphaTex);
				this.AddPairInfo(baseTex, basePath, alphaTex, alphaPath);
			}
		}

		//texPairにペアを作成しておく
		private void AddPairInfo(Texture2D baseTex, string basePath, Texture2D alphaTex, string alphaPath) {
			if(baseTex == null || alphaTex == null) {
				return;
			}

			if (string.IsNullOrEmpty(basePath) || string.IsNullOrEmpty(alphaPath)) {
				return;
			}

			// There is one record per base path: an older record is removed first, which
			// unreferences its alpha texture before the new one is stored.
			if (texPairs.ContainsKey(basePath)) {
				Remove(basePath);
			}

			var info = new TexPairInfo();
			info.alphaPath = alphaPath;
			info.alphaTexture = alphaTex;
			info.basePath = basePath;
			info.baseTexture = baseTex;

			texPairs.Add(basePath, info);
		}

		//指定したbaseのアルファを削除する
		public void Remove(string basePath) {
			if (texPairs.ContainsKey(basePath)) {
				var info = texPairs[basePath];
				SharedAlphaTexture.UnrefSharedAlphaTexture(info.alphaTexture);
				texPairs.Remove(basePath);
			}
		}

		public void ClearAll() {
			foreach(var info in this.texPairs.Values) {
				SharedAlphaTexture.UnrefSharedAlphaTexture(info.alphaTexture);
			}
			this.texPairs.Clear();
		}

		public string GetAlphaAssetFromBasePath(string basePath) {
			// An empty string means no alpha asset; callers test it with IsNullOrEmpty and skip
			// the alpha load.
			if (AlphaTexturePathUtil.IsDefaultAlphaTextureAssetPath(basePath) )
			{
				return string.Empty;
			}

			return AlphaTexturePathUtil.GetDefaultAlphaTextureAssetPath(basePath);
		}

		// baseTextureのAssetPath, alphaTextureのAssetPath, baseTextureのTexture2D, alphaTextureのTexture2Dペアの情報を格納しておく
		private class TexPairInfo
		{
			public Texture2D  baseTexture;
			public string 	  basePath;

			public Texture2D  alphaTexture;
			public string     alphaPath;
		}

		/// <summary>
		/// Keyed by base asset path; each value holds the alpha texture to unreference when the
		/// record goes.
		/// </summary>
		private Dictionary<string, TexPairInfo> texPairs = new Dictionary<string, TexPairInfo>();
	}
}//namespace Mana.Resource
