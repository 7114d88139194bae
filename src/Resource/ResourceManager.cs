/*
 * Resolves texture and prefab requests to asset paths and loads them through one loader, either
 * synchronously or as UniRx observables. An optional cache is keyed by path plus the requested
 * type. Texture loads first derive a companion alpha-texture path from the base path, load both,
 * and hand the pair to the alpha-texture extension so it can record and share the alpha texture. A
 * fixed set of texture and prefab types goes through the loader's local methods instead of the
 * regular ones. The singleton holds the default cache, the alpha pair records and the asset-bundle
 * loading context, and Reset clears or replaces all three together.
 */
using UnityEngine;

using Mana.Model;
using static Mana.Model.Config;

using Mana.GameComponent.Common;
using TeldaRel.AssetBundle;

using UniRx;

namespace Mana.Resource
{
	public class ResourceManager : TeldaRel.Singleton<ResourceManager>
	{
		/// <summary>
		/// Every load in this class ends in a call on this loader; this class only adds path
		/// building, caching and alpha pairing on top of it.
		/// </summary>
		private ILoader                         _loader;
		/// <summary>
		/// Passed only to the regular async load, not to the local ones; Reset replaces it with a
		/// fresh instance.
		/// </summary>
		private AssetBundleLoader.LoadingContext _loadingContext;
		/// <summary>
		/// Holds the current loading context; assigning a new context to it disposes the one it
		/// held before, which is how Reset retires the old context.
		/// </summary>
		private SerialDisposable                _loadingContextDisposer;

		/// <summary>
		/// Default cache, used by the bool-flag overloads when caching is requested.
		/// </summary>
		public ICache Cache { get; private set; }
		
		public ResourceManager() : base()
		{
			this.Cache      = new Mana.Resource.Cache();
			this._loader    = new Loader();
            // The alpha-texture helper is stored in a field declared at the end of the class.
            this._alphaTexEx = new ResourceManagerAlphaTextureExtension();
			this._loadingContext          = new AssetBundleLoader.LoadingContext();
			this._loadingContextDisposer  = new SerialDisposable();
			// Handing the first context to the disposer lets Reset's later assignment dispose it.
			this._loadingContextDisposer.Disposable = _loadingContext;
		}

		/// <summary>
		/// Returns the cached object for this path and type if there is one; otherwise it loads
		/// synchronously and, when a cache is given, stores the result. A null cache skips both the
		/// lookup and the store.
		/// </summary>
		public T Load<T>(string path, ICache cache) where T:UnityEngine.Object
		{
			// The key includes the type's full name, so the same path loaded as different types is
			// cached separately; for example "Cards/12.png" as Sprite gives
			// "Cards/12.png/UnityEngine.Sprite".
			var cachePath = path + '/' + typeof(T);
			if(cache != null) {
				var obj = cache.Get<T>(cachePath);
				//キャッシュに登録されている場合は、それを返す
				if(obj != null) {
					return obj;
				}
			}

			var loadedObject = _loader.Load<T>(path);

			if (cache != null)
			{
				//キャッシュに登録する
				cache.Set<T>(cachePath, loadedObject);
			}

			return loadedObject;
		}

		public T Load<T>(string path, bool doCache = true) where T : UnityEngine.Object
		{
			// doCache selects either the manager's own Cache or no cache at all.
			return this.Load<T>(path, doCache? this.Cache : null);
		}

		/// <summary>
		/// On a cache hit the object is returned at once as a single-value observable. On a miss
		/// the loader's observable is returned with a side effect that stores each emitted object,
		/// so the store happens only once a subscriber runs the load.
		/// </summary>
		public IObservable<T> LoadAsync<T>(string path, ICache cache) where T: UnityEngine.Object
		{
			string cachePath = path + '/' + typeof(T);
			if( cache != null)
			{
				T obj = cache.Get<T>(cachePath);
				//すでにキャッシュにある場合は、それを返す
				if ( obj != null )
				{
					return Observable.Return(obj);
				}
			}

			// Uses the singleton instance's loading context, which Reset swaps out.
			return _loader.LoadAsync<T>(path, ResourceManager.Instance._loadingContext).Do((T loadedObj) => {
				//残ったものをキャッシュに追加する
				if (cache != null)
				{
					cache.Set<T>(cachePath, loadedObj);
				}
				

			});
		}

		public IObservable<T> LoadAsync<T>(string path, bool doCache = true) where T : UnityEngine.Object
		{
			return this.LoadAsync<T>(path, doCache? this.Cache : null);
		}

		public IObservable<T> LoadAsyncFromLocal<T>(string path, ICache cache) where T : UnityEngine.Object
		{
			// Follows the same cache-then-load flow as LoadAsync, but goes through the loader's
			// local async load, which takes no loading context.
			var cachePath = path + '/' + typeof(T);
			if (cache != null)
			{
				var obj = cache.Get<T>(cachePath);
				//キャッシュに登録されている場合は、それを返す
				if (obj != null)
				{
					return Observable.Return(obj);
				}
			}

			return _loader.LoadAsyncFromLocal<T>(path).Do((T loadedObject) =>{

				//キャッシュに登録する
				if (cache != null)
				{
					cache.Set<T>(cachePath, loadedObject);
				}
				
			});
		}

		public IObservable<T> LoadAsyncFromLocal<T>(string path, bool doCache = true) where T : UnityEngine.Object
		{
			return this.LoadAsyncFromLocal<T>(path, doCache ? this.Cache : null);
		}

		public T LoadLocalizedTexture<T>(TextureType textureType, string idStr) where T : UnityEngine.Object
		{
			// Appends the current language string to the id before building the path. For example,
			// with Banner, id "top" and a language string "en", the path becomes
			// "Banner/top_en.png".
			return this.LoadTexture<T>(textureType, idStr + "_" + LocalizationManager.Instance.GetCurrentLanguageString());
		}

		public T LoadTexture<T>(TextureType spriteType, uint id) where T:UnityEngine.Object
		{
			// The numeric id becomes its decimal string, so id 12 with CardSmall yields
			// "Cards/12_small.png".
			return this.LoadTexture<T>(spriteType, id.ToString());
		}

		/// <summary>
		/// 対応するAlphaテクスチャのTexture2Dを返す
		/// </summary>
		/// <param name="spriteType"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public T GetAlphaTexture<T>(TextureType spriteType, uint id) where T: UnityEngine.Object
		{
			// Loads only the alpha texture for the base asset and returns it, or null when the
			// derived alpha path is empty; unlike LoadTexture it records no pair.
			string idStr = id.ToString();
			var basePath = _GetSpriteFilePath(spriteType, idStr);
			// basePathに対するalphaTexturePath
			var alphaTexPath = _alphaTexEx.GetAlphaAssetFromBasePath(basePath);
			T alphaTextureObject = null;

			// These types are read locally and the rest through Load with caching.
			switch( spriteType )
			{
				// The same ten types are switched on in LoadTexture and LoadAsyncTexture. Their
				// base paths are exactly the ones under "Images/" with no file extension, and
				// LoadFromLocal bypasses the manager cache.
				case TextureType.Item:
				case TextureType.RankIcon:
				case TextureType.TitleThumbnail:	
				case TextureType.WorldThumbnail:
				case TextureType.AllianceBig:
				case TextureType.AllianceDeckBackground:
				case TextureType.AllianceMedium:
				case TextureType.AllianceSymbol:
				case TextureType.ArenaEgg:
				case TextureType.GameGuide:
					if( !string.IsNullOrEmpty(alphaTexPath) )
					{
						alphaTextureObject = this.LoadFromLocal<T>(alphaTexPath);
					}
					break;

				default:
					if( !string.IsNullOrEmpty(alphaTexPath) )
					{
						alphaTextureObject	= this.Load<T>(alphaTexPath, doCache: true);
					}
					break;
			}

			return alphaTextureObject;
		}

		/// <summary>
		/// Loads the alpha texture if one is derived, then the base texture, then asks the
		/// extension to pair them. The extension skips pairing when either object is null or is
		/// neither a texture nor a sprite. Only the base object is returned.
		/// </summary>
		public T LoadTexture<T>(TextureType spriteType, string idStr) where T : UnityEngine.Object
		{
			var basePath = _GetSpriteFilePath(spriteType, idStr);
			// basePathに対するalphaTexturePath
			var alphaTexPath = _alphaTexEx.GetAlphaAssetFromBasePath(basePath);
			T tmpAlphaTextureObject = null;

			T baseTextureObject = null;
			switch (spriteType)
			{
				case TextureType.Item:
				case TextureType.RankIcon:
				case TextureType.TitleThumbnail:	
				case TextureType.WorldThumbnail:
				case TextureType.AllianceBig:
				case TextureType.AllianceDeckBackground:
				case TextureType.AllianceMedium:
				case TextureType.AllianceSymbol:
				case TextureType.ArenaEgg:
				case TextureType.GameGuide:
					// AlphaテクスチャをLoad
					if( !string.IsNullOrEmpty(alphaTexPath) )
					{
						tmpAlphaTextureObject = this.LoadFromLocal<T>(alphaTexPath);
					}
					// Local synchronous loads are not cached here, so each call goes to the
					// loader.
					baseTextureObject = this.LoadFromLocal<T>(basePath);
					break;

				default:
					// AlphaテクスチャをLoad
					if( !string.IsNullOrEmpty(alphaTexPath) )
					{
						tmpAlphaTextureObject = this.Load<T>(alphaTexPath, doCache: true);
					}
					baseTextureObject    = this.Load<T>(basePath, doCache: true);
					break;
			}

			// Called even when no alpha was loaded, because the extension ignores a null alpha
			// object.
			_alphaTexEx.UpdateBaseAndAlphaTexturePair<T>(baseTextureObject, basePath, tmpAlphaTextureObject, alphaTexPath);
			return baseTextureObject;
		}

		public IObservable<T> LoadAsyncTexture<T>(TextureType textureType, uint id) where T : UnityEngine.Object
		{
			return this.LoadAsyncTexture<T>(textureType, id.ToString());
		}

		public IObservable<T> LoadAsyncTexture<T>(TextureType textureType, string idStr) where T : UnityEngine.Object
		{
			// Returns the base texture's observable. The extension wires up pairing separately: it
			// subscribes to both observables itself, and only when an alpha path exists.
			var basePath = _GetSpriteFilePath(textureType, idStr);
			// basePathに対するalphaTexturePath
			var alphaTexPath = _alphaTexEx.GetAlphaAssetFromBasePath(basePath);
		
			switch(textureType) {
				case TextureType.Item:
				case TextureType.RankIcon:	
				case TextureType.TitleThumbnail:	
				case TextureType.WorldThumbnail:	
				case TextureType.AllianceBig:
				case TextureType.AllianceDeckBackground:
				case TextureType.AllianceMedium:
				case TextureType.AllianceSymbol:
				case TextureType.ArenaEgg:
				case TextureType.GameGuide:
					IObservable<T> alphaTexturePair = null;
					// AlphaテクスチャをLoad
					if( !string.IsNullOrEmpty(alphaTexPath) )
					{
						// Uses the local async variant with caching on, unlike the synchronous
						// local path, which bypasses the cache.
						alphaTexturePair = this.LoadAsyncFromLocal<T>(alphaTexPath, true);
					}
					
					var baseTexturePair  = this.LoadAsyncFromLocal<T>(basePath, true);
					// Does nothing when alphaTexturePair is null, that is, when the alpha path was
					// empty.
					_alphaTexEx.OnLoadedAlphaTextureAsync<T>(baseTexturePair, basePath, alphaTexturePair, alphaTexPath);
					return baseTexturePair;

				default:
					IObservable<T> alphaTexturePairDependedOnLoad = null;
					// AlphaテクスチャをLoad
					if( !string.IsNullOrEmpty(alphaTexPath) )
					{
						alphaTexturePairDependedOnLoad = this.LoadAsync<T>(alphaTexPath, true);
					}

					var baseTexturePairDependedOnLoad = this.LoadAsync<T>(basePath, true);
					_alphaTexEx.OnLoadedAlphaTextureAsync<T>(baseTexturePairDependedOnLoad, basePath, alphaTexturePairDependedOnLoad, alphaTexPath);
					return baseTexturePairDependedOnLoad;
			}
		}

		//-------------------------------------------------------------------------
		// 以下アセット別読み込み

		public Sprite LoadLocalizedSprite(TextureType spriteType, string idStr)
		{
			return this.LoadLocalizedTexture<Sprite>(spriteType, idStr);
		}

		public Sprite LoadSprite(TextureType spriteType, uint id)
		{
			return this.LoadTexture<Sprite>(spriteType, id.ToString());
		}

		public Sprite LoadSprite(TextureType spriteType, string idStr)
		{
			return this.LoadTexture<Sprite>(spriteType, idStr);
		}

		public GameObject LoadPrefab(PrefabType prefabType, uint id)
		{
			// The numeric-id overload always asserts on a null prefab.
			return LoadPrefab(prefabType, id.ToString(), false);
		}

		/// <summary>
		/// プレハブの読み込み
		/// </summary>
		/// <param name="prefabType">取得するプレハブタイプ</param>
		/// <param name="filename">取得するプレハブのファイル名</param>
		/// <param name="allowNull">trueの時nullを返すことを許可する</param>
		/// <returns></returns>
		public GameObject LoadPrefab(PrefabType prefabType, string fileName, bool allowNull = false)
		{
			//ConfigMasterは使わずに、パスからPrefabを読む
			var path = _GetPrefabFilePath(prefabType, fileName);

			GameObject prefab = null;

			// ArenaReward is local here and in LoadAsyncPrefab.
			switch(prefabType) {
				// These are the same four types as in LoadAsyncPrefab. Their paths from
				// _GetPrefabFilePath start with "Prefabs/" and carry no ".prefab" extension, and
				// LoadFromLocal skips the cache.
				case PrefabType.ArenaReward:
				case PrefabType.IconRank:
				case PrefabType.TutorialParts:
				case PrefabType.UIEffect:
					prefab = this.LoadFromLocal<GameObject>(path);
					break;
				
				default:
					prefab = this.Load<GameObject>(path, doCache: true);
					break;
			}

			// With allowNull false, a null prefab triggers the project's assertion with the type,
			// file name and path; with true, the null is returned silently.
			if (allowNull == false)
			{
				MANA_ASSERT.IsNotNull(prefab, ErrorCode.IS_NULL, "取得しようとしたprefabがnullでした。\nprefabタイプ:{0}\nファイル名:{1}\nファイルパス:{2}",
										prefabType.ToString(),
										fileName,
										path);
			}

			return prefab;
		}


		public IObservable<GameObject> LoadAsyncPrefab(PrefabType prefabType, uint id)
		{
			return LoadAsyncPrefab(prefabType, id.ToString());
		}

		/// <summary>
		/// Prefabを非同期で読み込む
		/// </summary>
		/// <param name="prefabType"></param>
		/// <param name="id"></param>
		/// <param name="allowNull"></param>
		/// <returns></returns>
		public IObservable<GameObject> LoadAsyncPrefab(PrefabType prefabType, string fileName, bool allowNull = false)
		{
			//ConfigMasterは使わずに、パスからPrefabを読む
			var path = _GetPrefabFilePath(prefabType, fileName);

			IObservable<GameObject> prefab = null;
			switch(prefabType) {
				case PrefabType.ArenaReward:
				case PrefabType.IconRank:
				case PrefabType.TutorialParts:
				case PrefabType.UIEffect:
					prefab = this.LoadAsyncFromLocal<GameObject>(path, true);
					break;
				
				default:
					prefab = this.LoadAsync<GameObject>(path, true);
					break;
			}

			if (allowNull == false)
			{
				// The assertion runs as a side effect on each emitted prefab, so it fires only
				// when the result reaches a subscriber, not when this method returns.
				prefab = prefab.Do((GameObject prefabBack) => {
					MANA_ASSERT.IsNotNull(prefabBack, ErrorCode.IS_NULL, "取得しようとしたprefabがnullでした。\nprefabタイプ:{0}\nファイル名:{1}\nファイルパス:{2}",
											prefabType.ToString(),
											fileName,
											path);
				});
			}

			return prefab;
		}

		public T LoadFromLocal<T>(string path) where T : UnityEngine.Object
		{
			// Passes straight through to the loader with no cache lookup or store.
			return _loader.LoadFromLocal<T>(path);
		}

		public T[] LoadAllFromLocal<T>(string path) where T : UnityEngine.Object
		{
			return _loader.LoadAllFromLocal<T>(path);
		}

		public enum PrefabType
		{
			ArenaEgg,
			ArenaEggGradeUp,
			ArenaEggOpen,
			ArenaEggStandBy,
			ArenaReward,
			ArenaRewardBg,
			Background,
			IconRank,
			ScenarioParts,
			SkillEffect,
			StatusEffect,
			TutorialParts,
			UIEffect,
			EventMatch
		}

		/// <summary>
		/// Maps a prefab type and file name to a loader path; most types append ".prefab" under a
		/// folder, for example Background with "12" gives "BattleBG/12.prefab". Every named
		/// PrefabType has a case, so null comes back only for an undefined enum value.
		/// </summary>
		private string _GetPrefabFilePath(PrefabType prefabType, string fileName)
		{
			string filePath = null;
			switch(prefabType) {
				case PrefabType.ArenaEgg:
					filePath = string.Format("ArenaEgg/{0}.prefab", fileName);
				break;

				case PrefabType.ArenaEggGradeUp:
					filePath = string.Format("ArenaEggGradeUp/{0}.prefab", fileName);
				break;

				case PrefabType.ArenaEggOpen:
					filePath = string.Format("ArenaEggOpen/{0}.prefab", fileName);
				break;

				case PrefabType.ArenaEggStandBy:
					filePath = string.Format("ArenaEggStandBy/{0}.prefab", fileName);
				break;

				case PrefabType.ArenaReward:
					filePath = string.Format("Prefabs/ArenaScene/ArenaReward/{0}", fileName);
				break;

				case PrefabType.ArenaRewardBg:
					filePath = string.Format("ArenaRewardBg/{0}.prefab", fileName);
				break;

				case PrefabType.Background:
					filePath = string.Format("BattleBG/{0}.prefab", fileName);
				break;

				case PrefabType.IconRank:
					//IconRankはだけ、パスが違うので特別にハードコードしておく
					filePath = "Prefabs/Effect/Battle/Result/IconRank";
				break;

				case PrefabType.SkillEffect:
					filePath = string.Format("SkillEffect/{0}.prefab", fileName);
				break;

				case PrefabType.StatusEffect:
					filePath = string.Format("StatusEffect/{0}.prefab", fileName);
				break;

				case PrefabType.UIEffect:
					filePath = string.Format("Prefabs/Effect/Battle/{0}", fileName);
				break;

				case PrefabType.ScenarioParts:
					filePath = string.Format("ScenarioParts/{0}.prefab", fileName);
				break;

				case PrefabType.TutorialParts:
					filePath = string.Format("Prefabs/TutorialParts/{0}", fileName);
				break;				case PrefabType.EventMatch:
					filePath = string.Format("EventMatch/{0}", fileName);
				break;default:
				break;
			}

			return filePath;
		}

		public void Reset()
		{
			// Clears the default cache and all alpha pair records, which unreferences their shared
			// alpha textures, then installs a fresh loading context; the disposer disposes the
			// previous one on assignment. Caches that callers pass in explicitly are not touched.
			this.Cache.Clear();
			this._alphaTexEx.ClearAll();
			this._loadingContext = new AssetBundleLoader.LoadingContext();
			this._loadingContextDisposer.Disposable = _loadingContext;
		}


		/// <summary>
		/// 画像(テクスチャ、スプライト)を返す場合のリソース種別
		/// </summary>
		public enum TextureType
		{
			AllianceBig,
			AllianceDeckBackground,
			AllianceMedium,
			AllianceSymbol,
			ArenaEgg,
			ArenaReward,
			Banner,
			EventStoryBanner,
			EventStoryCircleIcon,
			EventStoryCircleIconBG,
			Card,
			CardMedium,
			CardSmall,
			CardSmallAwakening,
			CommonDescriptionImage,
			FieldCard,
			EventStoryHeader,
			CharacterBig,
			CharacterMedium,
			CharacterSmall,
			CharacterStage,
			GuardianPower,
			Item,
			LoginBonus,
			RankIcon,
			StoryWorld,
			Terrain,
			TitleThumbnail,
			Tutorial,
			WorldThumbnail,
			EventMatch,
			GachaLanding,
			GachaTicketIcon,
			GachaTicketThumbnail,
			GameGuide
		}

		/// <summary>
		/// 画像リソースのファイルパスを返す
		/// </summary>
		/// <returns>The sprite file path.</returns>
		/// <param name="spriteType">Sprite type.</param>
		/// <param name="idStr">Identifier. string</param>
		private string _GetSpriteFilePath(TextureType spriteType, string idStr)
		{
			// Types under "Images/" have no extension and are the locally loaded ones, while the
			// others end in ".png"; for example CardSmall with "105" gives "Cards/105_small.png".
			// Every named TextureType has a case, so an undefined enum value falls through to
			// null.
			switch(spriteType) {
				case TextureType.AllianceBig:
					return string.Format("Images/Alliance/thumb_alliance_{0}_big", idStr);
					

				case TextureType.AllianceMedium:
					return string.Format("Images/Alliance/thumb_alliance_{0}_medium", idStr);
					

				case TextureType.AllianceSymbol:
					// Resolves to the same path as AllianceBig.
					return string.Format("Images/Alliance/thumb_alliance_{0}_big", idStr);
					

				case TextureType.AllianceDeckBackground:
					return string.Format("Images/Deck/bg_deck_alliance_{0}", idStr);
					
				case TextureType.ArenaEgg:
					return string.Format("Images/Arena/bg_arenamode_egg_{0}", idStr);

				case TextureType.ArenaReward:
					return string.Format("ArenaReward/reward_arena_{0}.png", idStr);
					

				case TextureType.Banner:
					return string.Format("Banner/{0}.png", idStr);
					

				case TextureType.CommonDescriptionImage:
					return string.Format("CommonDescriptionImage/{0}.png", idStr);

				case TextureType.EventStoryCircleIcon:
					return string.Format("CircleIcon/circle_icon_story_{0}.png", idStr);

				case TextureType.EventStoryCircleIconBG:
					return string.Format("CircleIcon/circle_icon_story_bg_{0}.png", idStr);

				case TextureType.EventStoryBanner:
					return string.Format("Banner/banner_story_{0}.png", idStr);

				case TextureType.EventStoryHeader:
					return string.Format("Header/header_story_{0}.png", idStr);

				case TextureType.Item:
					return string.Format("Images/Item/thumb_item_{0}", idStr);

				case TextureType.GuardianPower:
					return string.Format("GuardianPower/thumb_guardianpower_{0}.png", idStr);

				case TextureType.LoginBonus:
					return string.Format("LoginBonus/{0}.png", idStr);

				case TextureType.StoryWorld:
					return string.Format("World/bg_story_world_{0}.png", idStr);

				case TextureType.RankIcon:
					return string.Format("Images/RankIcon/icon_st_rank_{0}", idStr);

				case TextureType.Tutorial:
					return string.Format("Tutorial/{0}.png", idStr);

				case TextureType.Terrain:
					return string.Format("Terrains/{0}.png", idStr);

				case TextureType.Card:
					return string.Format("Cards/{0}.png", idStr);

				case TextureType.CardMedium:
					return string.Format("Cards/{0}_medium.png", idStr);

				case TextureType.CardSmall:
					return string.Format("Cards/{0}_small.png", idStr);

				case TextureType.CardSmallAwakening:
					return string.Format("Cards/{0}_small_awakening.png", idStr);
					
				case TextureType.FieldCard:
					return string.Format("FieldCard/{0}.png", idStr);

				case TextureType.CharacterSmall:
					return string.Format("Character/thumb_character_{0}_small.png", idStr);

				case TextureType.CharacterMedium:
					return string.Format("Character/thumb_character_{0}_medium.png", idStr);

				case TextureType.CharacterBig:
					return string.Format("Character/thumb_character_{0}_big.png", idStr);

				case TextureType.CharacterStage:
					return string.Format("Character/thumb_character_{0}_stage.png", idStr);

				case TextureType.TitleThumbnail:
					// TitleThumbnail and WorldThumbnail ignore idStr and always resolve to a fixed
					// asset.
					return string.Format("Images/Item/thumb_item_3");

				case TextureType.WorldThumbnail:
					return string.Format("Images/Item/thumb_item_world_9999");

				case TextureType.EventMatch:
					return string.Format("EventMatch/{0}", idStr);
					
				case TextureType.GachaLanding:
					return string.Format("GachaLanding/gacha_landing_image_{0}.png", idStr);

				case TextureType.GachaTicketIcon:
					return string.Format("GachaImage/gacha_icon_st_ticket_{0}.png", idStr);

				case TextureType.GachaTicketThumbnail:
					return string.Format("GachaImage/gacha_thumb_item_ticket_{0}.png", idStr);
				
				case TextureType.GameGuide:
					return string.Format("Images/GameGuide/gameguide_{0}", idStr);
					

				default:
				break;
			}

			return null;
		}

		//---------------------------------------------------------------------------

		private ResourceManagerAlphaTextureExtension _alphaTexEx;
	}
}
