/*
 * Builds a paged world-select screen from a list of episodes. For each episode it spawns a layout
 * prefab chosen by that episode's world count and fills it with world buttons, then hands the
 * pages to a scroll-snap control whose page changes update the episode name and the completion
 * badge. Show fades the screen in and picks the starting page, then plays unlock animations on
 * released worlds and raises one event when every animation has finished. Clicks travel from
 * WorldButton through WorldElements, which adds the episode and the screen position, to the
 * container's own event. Initialize must run before SetEpisodeList, because the event banner it
 * spawns is used there.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Mana.Library;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;

namespace Mana.GameComponent.Story.UI.WorldSelect
{
	/// <summary>
	/// Awake fetches this AnimatorHandler with GetComponent, so the attribute keeps it present on
	/// the same object.
	/// </summary>
	[RequireComponent(typeof(AnimatorHandler))]
	public class NormalWorldSelectContainer : GameBehaviour
	{
#region SerializeFields
		[SerializeField] Text _episodeNameText;

		[SerializeField] GameObject _episodeCompleteBadgeObject;

		[SerializeField] UIScrollSnap _episodeScrollSnap;

		[SerializeField] GameObject _worldButtonPrefab;

		[SerializeField] Transform _worldElementsParentTransform;

		[SerializeField] GameObject _worldElements1Prefab;

		[SerializeField] GameObject _worldElements2Prefab;

		[SerializeField] GameObject _worldElements3Prefab;

		[SerializeField] GameObject _worldElements4Prefab;

		[SerializeField] GameObject _worldElements5Prefab;

		[SerializeField] GameObject _worldElements6Prefab;

		[SerializeField] Transform _eventBannerParentTransform;

		[SerializeField] GameObject _eventBannerPrefab;

		[SerializeField] AnimatorHandler _episodeAnimatorHandler;

		[SerializeField] AnimatorHandler _bannerAnimatorHandler;
#endregion

		/// <summary>
		/// The events default to empty lambdas, so they can be invoked without null checks. The
		/// delegate is copied into each WorldElements when it is deployed, so handlers must be
		/// added before SetEpisodeList to be forwarded.
		/// </summary>
		public event System.Action<Mana.Model.Story.StoryWorld, Mana.Model.Story.StoryEpisode, Vector3> onNormalWorldClicked = (a, b, c) => {};
		public event System.Action				onEventBannerClicked					= () => {};
		public event System.Action<List<uint>>	onWorldReleaseEffectEnded				= a => {};

		/// <summary>
		/// Holds one entry per episode in list order, so the position of an entry matches its
		/// EpisodeIndex.
		/// </summary>
		List<WorldElements>                   _worldElementsList = new List<WorldElements>();
		EventBannerButton                     _eventBanner;
		AnimatorHandler                       _normalWorldAnimatorHandler;
		/// <summary>
		/// Stops a second Show or Hide from replaying the fade animations.
		/// </summary>
		bool                                  _isDisplayed;

		void Awake()
		{
			_normalWorldAnimatorHandler = GetComponent<AnimatorHandler>();
		}

		public void Initialize()
		{
			_episodeScrollSnap.Initialize();
			_episodeScrollSnap.onPageMoveStartCallback += _OnEpsiodeChanged;

			_eventBanner = CommonUITools.SpawnPrefab<EventBannerButton>(_eventBannerPrefab, _eventBannerParentTransform);
		}

		public void SetEpisodeList( List<Mana.Model.Story.StoryEpisode> normalEpisodeList, List<Mana.Model.Story.StoryEpisode> eventEpisodeList)
		{
			_DeployNormalWorldElementsList(normalEpisodeList);
			_DeployEventBanner(eventEpisodeList);
		}

		public void Show(uint initEpisodeId, List<uint> releaseWorldIdList)
		{
			// A repeated Show while displayed returns at once and does not raise
			// onWorldReleaseEffectEnded.
			if(_isDisplayed){ return; }

			CachedGameObject.SetActive(true);
			_isDisplayed = true;

			_StartFadeInAnimation();

			_worldElementsList.ForEach( elements => elements.Show() );


			//解放されたワールドとそのエピソードを取得
			int initEpisodeIndex = _episodeScrollSnap.LastPageIndex;
			List<WorldButton> releaseWorldButtonList = new List<WorldButton>();
			// The default page is the last page. With released worlds, every episode is searched
			// for each id and the index is overwritten, so the episode of the last matching id
			// wins. For example, ids [10, 20] found in episodes 0 and 2 give page 2, and
			// initEpisodeId is then ignored.
			if( !Library.ListUtil.IsNullOrEmpty( releaseWorldIdList ) )
			{
				foreach( uint id in releaseWorldIdList )
				{
          foreach( var e in _worldElementsList )
					{
						WorldButton worldButton = e.GetWorldButtonById(id);
						if(worldButton != null)
						{
							initEpisodeIndex = e.EpisodeIndex;
							releaseWorldButtonList.Add(worldButton);
						}
					}
				}
			}
			else
			{
				//初期表示でエピソード変更
				if(initEpisodeId > 0 )
				{
					// An initEpisodeId of 0, or one that matches no episode, leaves the last page
					// selected.
					var e = _worldElementsList.Where( elements => elements.StoryEpisode.EpisodeModel.ID == initEpisodeId ).FirstOrDefault();

					if(e != null)
					{
						initEpisodeIndex = e.EpisodeIndex;
					}
				}
			}

			_episodeScrollSnap.GotoPageByIndex(initEpisodeIndex);


			//演出の再生と終了コールバックの設定
			if( Library.ListUtil.IsNullOrEmpty( releaseWorldButtonList ) )
			{
				// This runs when the list was null or empty or no id matched a button. The
				// callback then fires at once with the caller's list, which may be null.
				onWorldReleaseEffectEnded(releaseWorldIdList);
				return;
			}

			// The closures share this counter, so the end event fires once, after the last
			// animation. With 3 buttons, the first two callbacks return early and the third raises
			// the event.
			int totalReleaseWorldNum = releaseWorldButtonList.Count;
			int currentEffectEndNum = 0;

			foreach( WorldButton releaseWorldButton in releaseWorldButtonList )
			{
				_PlayWorldReleaseEffect(releaseWorldButton, () =>
				{
					currentEffectEndNum++;
					if(currentEffectEndNum < totalReleaseWorldNum){ return; }

					onWorldReleaseEffectEnded(releaseWorldIdList);
				});
			}
		}

		public void Hide(System.Action callback = null)
		{
			if(!_isDisplayed)
			{
				// The callback runs even when the screen is already hidden, so callers always get
				// their continuation.
				CallbackUtil.Run(callback);
				return;
			}

			_isDisplayed = false;
			_StartFadeOutAnimation(callback);
		}

		public Vector3 GetWorldPosition(uint worldId)
		{
			// Returns Vector3.zero when no episode has a button with this world id.
			WorldButton worldButton = _GetWorldButton(worldId);

			if(worldButton != null)
			{
				return worldButton.CachedTransform.position;
			}

			return Vector3.zero;
		}

		WorldButton _GetWorldButton(uint worldId)
		{
			// Episodes are searched in list order, and the first button found is returned.
			foreach( WorldElements element in _worldElementsList )
			{
				WorldButton worldButton = element.GetWorldButtonById(worldId);
				
				if(worldButton != null)
				{
					return worldButton;
				}
			}

			return null;
		}

		void _StartFadeInAnimation()
		{
			// All three animators start together. Each trigger name is the enum member's name.
			_normalWorldAnimatorHandler.Play(_Trigger.FadeIn.ToString());
			_episodeAnimatorHandler.Play(_EpisodeTrigger.In.ToString());
			_bannerAnimatorHandler.Play(_Trigger.FadeIn.ToString());
		}

		void _StartFadeOutAnimation(System.Action callback)
		{
			_bannerAnimatorHandler.Play(_Trigger.FadeOut.ToString());
			_episodeAnimatorHandler.Play(_EpisodeTrigger.Out.ToString());

			// Only the main animator's completion is waited on. It deactivates the object and then
			// runs the caller's callback.
			_normalWorldAnimatorHandler.Play(_Trigger.FadeOut.ToString(), ()=>
			{
				CachedGameObject.SetActive(false);
				CallbackUtil.Run(callback);
			});
		}

		/// <summary>
		/// ワールドの解放時の演出を再生する
		/// </summary>
		void _PlayWorldReleaseEffect(WorldButton releseWorldButton, System.Action endCallback)
		{
			// The guard key includes the world id, so several unlock effects running at once each
			// hold and clear their own touch guard.
			string touchGuardKey = Model.Config.STORY_RELEASE_TOUCH_GUARD_KEY + releseWorldButton.StoryWorld.WorldModel.ID;
			GameSingleton<TouchGuardManager>.Instance.Guard(touchGuardKey);

			releseWorldButton.ShowUnlockAnimation(() =>
			{
				GameSingleton<TouchGuardManager>.Instance.Clear(touchGuardKey);
				CallbackUtil.Run(endCallback);
			});
		}

		void _DeployNormalWorldElementsList( List<Mana.Model.Story.StoryEpisode> episodeList )
		{
			// Episode indices count from 0 in list order. A second call would add to the existing
			// list rather than replace it.
			int episodeIndex = 0;

			foreach( Mana.Model.Story.StoryEpisode episode in episodeList )
			{
				//ワールド数に応じたプレハブを取得
				GameObject elementsPrefab = _GetWorldElementsPrefab(episode.WorldList.Count);

				//生成
				WorldElements worldElements = CommonUITools.SpawnPrefab<WorldElements>(elementsPrefab, _worldElementsParentTransform);

				//ワールドリダイレクト用のイベントを登録
				worldElements.onWorldClicked += onNormalWorldClicked;

				//ワールドの配置などを設定
				worldElements.Initialize(episodeIndex);
				worldElements.SetEpisode(episode);
				
				_worldElementsList.Add(worldElements);
				episodeIndex++;
			}

			// Pages are registered only after every layout is spawned, and then the view jumps to
			// the last page.
			_episodeScrollSnap.InitializePages();
			_episodeScrollSnap.GotoPageByIndex(_episodeScrollSnap.LastPageIndex);
		}

		void _DeployEventBanner( List<Mana.Model.Story.StoryEpisode> eventEpisodeList)
		{
			//バナー押下時のイベントを登録
			_eventBanner.onButtonClicked += onEventBannerClicked;
			// The banner is shown only when there is at least one event episode.
			_eventBanner.CachedGameObject.SetActive(eventEpisodeList.Count > 0);
		}

		GameObject _GetWorldElementsPrefab(int worldNum)
		{
			// For example, 4 worlds select the four-slot prefab. A count of 0, or 7 and above,
			// falls through to the six-slot prefab.
			switch(worldNum)
			{
			case 1:
				return _worldElements1Prefab;
				
			case 2:
				return _worldElements2Prefab;
				
			case 3:
				return _worldElements3Prefab;
				
			case 4:
				return _worldElements4Prefab;
				
			case 5:
				return _worldElements5Prefab;
				
			case 6:
			default:
				return _worldElements6Prefab;
			}
		}

#region Event

		/// <summary>
		/// Runs when a page move starts. It reads the WorldElements component on the page object,
		/// and pages without that component change nothing.
		/// </summary>
		void _OnEpsiodeChanged(GameObject episodeObject, int pageIndex)
		{
			if(episodeObject != null)
			{
				WorldElements worldElements = episodeObject.GetComponent<WorldElements>();
				if(worldElements != null)
				{
					_episodeNameText.text = worldElements.StoryEpisode.EpisodeModel.Name;
					_episodeCompleteBadgeObject.SetActive( worldElements.StoryEpisode.IsComplete );
				}
			}
		}
#endregion

#region Anim
		/// <summary>
		/// Member names are passed to the animators as trigger strings, so renaming a member
		/// changes which trigger is played.
		/// </summary>
		enum _Trigger
		{
			FadeIn,
			FadeOut,
		}

		enum _EpisodeTrigger
		{
			In,
			Out,
		}
#endregion
	}

	/// <summary>
	/// A world button that shows a world's image, name and new or cleared badges, and picks
	/// lock-aware animation states.
	/// </summary>
	public class WorldButton : Mana.GameComponent.Common.UI.PatternButton
	{
#region SerializeFields
		[SerializeField] Text _worldNameText;

		[SerializeField] RawImage _worldImage;

		[SerializeField] GameObject _newBadgeObject;

		[SerializeField] GameObject _clearBadgeObject;
#endregion

		/// <summary>
		/// Raised by ClickWorldButton with the world currently assigned.
		/// </summary>
		public event System.Action<Model.Story.StoryWorld> onButtonClicked = _ => {};

		public Model.Story.StoryWorld StoryWorld { get; private set; }

		/// <summary>
		/// Assigning a world also refreshes the texture, the badges and the name right away.
		/// </summary>
		public void SetWorld(Model.Story.StoryWorld storyWorld)
		{
			StoryWorld = storyWorld;
			_SyncWorld();
		}

		public void Show()
		{
			PlayButtonAnimation(_GetNormalStateAnimation());
		}

		/// <summary>
		/// 解放演出を行う
		/// </summary>
		public void ShowUnlockAnimation(System.Action callback)
		{
			//演出中はタップ無効化
			SetButtonEnabled(false);

			// Taps stay disabled until the Unlock animation reports completion, and then the
			// caller's callback runs.
			PlayButtonAnimation(_Trigger.Unlock.ToString(), _ =>
			{
				SetButtonEnabled(true);
				CallbackUtil.Run(callback);

			});
		}

		void _SyncWorld()
		{
			// The texture is loaded by the world's image id through the resource manager
			// singleton.
			_worldImage.texture = TeldaRel.Singleton<Resource.ResourceManager>.Instance.LoadTexture<Texture>(Resource.ResourceManager.TextureType.StoryWorld, StoryWorld.WorldModel.ImageId);
			_newBadgeObject.SetActive(StoryWorld.IsNew());
			_clearBadgeObject.SetActive(StoryWorld.IsCleared());
			_worldNameText.text = StoryWorld.WorldModel.Name;
		}

		public void ClickWorldButton()
		{
			onButtonClicked(StoryWorld);
		}

		protected override string _GetNormalStateAnimation()
		{
			string animationName = _Trigger.Normal.ToString();

			// Locked worlds use the Lock variants. A button with no world yet falls back to the
			// plain Normal state.
			if(StoryWorld != null && StoryWorld.IsLocked )
			{
				animationName = _Trigger.LockNormal.ToString();
			}
			
			return animationName;
		}
		
		protected override string _GetPressedStateAnimation()
		{
			string animationName = _Trigger.Pressed.ToString();
			
			if(StoryWorld != null && StoryWorld.IsLocked )
			{
				animationName = _Trigger.LockPressed.ToString();
			}
			
			return animationName;
		}

		/// <summary>
		/// As in the container, these names are played as animator trigger strings.
		/// </summary>
		enum _Trigger
		{
			Normal,
			Pressed,
			LockNormal,
			LockPressed,
			Unlock,
		}
	}

	/// <summary>
	/// One page of the scroll view. It places a button for each world of an episode on preset slot
	/// transforms and forwards clicks with the episode and the button position.
	/// </summary>
	public class WorldElements : GameBehaviour
	{
#region SerializeFields
		[SerializeField]
		GameObject _worldButtonPrefab;

		[SerializeField]
		List<Transform> _elementTransformList;
#endregion

		/// <summary>
		/// The container subscribes its own click event here when the layout is deployed.
		/// </summary>
		public event System.Action<Mana.Model.Story.StoryWorld, Mana.Model.Story.StoryEpisode, Vector3> onWorldClicked = (a, b, c) => {};

		List<WorldButton> _worldButtonList = new List<WorldButton>();

		public int EpisodeIndex { get; private set; }

		public Mana.Model.Story.StoryEpisode StoryEpisode { get; private set; }

		/// <summary>
		/// The index is stored for Show to map a world or episode back to its page.
		/// </summary>
		public void Initialize(int episodeIndex)
		{
			EpisodeIndex = episodeIndex;
		}

		public void SetEpisode( Mana.Model.Story.StoryEpisode storyEpisode)
		{
			StoryEpisode = storyEpisode;
			_DeployWorldList(storyEpisode.WorldList);
		}

		public void Show()
		{
			_worldButtonList.ForEach( world => world.Show() );
		}

		public WorldButton GetWorldButtonById(uint worldId)
		{
			// SetWorld runs before a button is added to the list, so StoryWorld is set on every
			// button searched here.
			return _worldButtonList.Where(button => button.StoryWorld.WorldModel.ID == worldId).FirstOrDefault();
		}

		void _DeployWorldList(List<Model.Story.StoryWorld> worldList)
		{
			int index = 0;
			foreach( Model.Story.StoryWorld world in worldList)
			{
				// Worlds beyond the number of slots are dropped. For example, 8 worlds in the
				// six-slot prefab leave the last two without buttons.
				if(index >= _elementTransformList.Count){ break; }

				Transform transform = _elementTransformList[index];

				//生成してボタンイベントを登録
				var worldButton = CommonUITools.SpawnPrefab<WorldButton>(_worldButtonPrefab,transform);
				// The episode and the position are read when the click happens, not when the
				// button is spawned.
				worldButton.onButtonClicked += selectedWorld => onWorldClicked( selectedWorld, StoryEpisode, worldButton.CachedTransform.position );

				//情報を入れて設定
				worldButton.SetWorld(world);

				_worldButtonList.Add(worldButton);
				index++;
			}
		}
	}

	/// <summary>
	/// Shows only a world's image, loaded the same way as in WorldButton.
	/// </summary>
	public class WorldThumb : GameBehaviour
	{
#region SerializeFields
		[SerializeField] RawImage _worldImage;
#endregion

		public void SetWorld(Mana.Model.Story.StoryWorld world)
		{
			_worldImage.texture = TeldaRel.Singleton<Resource.ResourceManager>.Instance.LoadTexture<Texture>(Resource.ResourceManager.TextureType.StoryWorld, world.WorldModel.ImageId);
		}
	}
}
