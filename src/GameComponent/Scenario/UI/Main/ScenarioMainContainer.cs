/*
 * Plays a scenario as numbered groups of animation records. StartToPlay spawns one parts object
 * per distinct prefab name, moves each into a layer transform, buckets the records by GroupId and
 * starts group 1. Update clears the touch-group flag once no part played by the current group is
 * still playing, and EndCurrentGroup then advances to the next ID; called while parts still play,
 * it only skips their queued commands. Window and character parts get before and after callbacks
 * that keep one current window, one current character and the list of characters on stage.
 * Reaching a group ID with no records ends the scenario and raises onScenarioEnded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Scenario.UI.ScenarioParts;
using Mana.Model.Story;
using Mana.Model.MasterData;
using Mana.Resource;
using Mana.Model.Scenario;
using TeldaRel;

namespace Mana.GameComponent.Scenario.UI.Main
{
	/**
	 * シナリオの実演出を司るコンテナ
	 */ 
	public class ScenarioMainContainer : GameBehaviour {
		#region アニメーション名
		/// <summary>
		/// Animation names passed to parts: Hide for windows closed automatically, Backward for
		/// characters sent back, and Close, which is compared with a command's start animation to
		/// tell closing commands apart.
		/// </summary>
		private const string _AUTO_CLOSE_WINDOW_ANIMATION_NAME = "Hide";			//ウィンドウ自動片付けアニメーション名
		private const string _AUTO_CLOSE_CHARACTER_ANIMATION_NAME = "Backward";		//キャラ自動片付けアニメーション名
		private const string _CLOSE_ANIMATION_NAME = "Close";						//片付けアニメーション名
		#endregion アニメーション名
     
		/**
		 * シナリオレイヤー情報
		 */
		[SerializeField]
		private List<Transform> _scenarioLayerTransformList;

		/**
		 * カメラ演出クラス
		 */
		[SerializeField]
		private CameraScenarioParts _cameraScenarioParts;

		/**
		 * シナリオ再生中かどうか
		 */
		private bool _isScenarioPlaying = false;

		/**
		 * タッチグループの再生中かどうか
		 */ 
		private bool _isTouchGroupPlaying = false;

		/**
		 * 再生対象となるアニメーショングループのID
		 */ 
		private uint _animationGroupId = 0;

		/**
		 * 再生対象となる最後のアニメーショングループのID
		 */ 
		private uint _lastAnimationGroupId = 0;

		/**
		 * 現在出ているウィンドウのパーツ
		 */ 
		private WindowScenarioParts _currentWindowParts = null;

		/**
		 * 現在出ているキャラのパーツ
		 */
		private CharacterScenarioParts _currentCharacterParts = null;
		
		/**
		 * 再生状態が変わった時のデリゲート
		 */
		public Action<bool> onScenarioPlayingChanged = (a) => {};
		
		/**
		 * タッチグループの再生状態が変わった時のデリゲート
		 */
		public Action<bool> onTouchGroupPlayingChanged = (a) => {};
		
		/**
		 * シナリオが終了した時のデリゲート
		 */ 
		public Action onScenarioEnded = () => {};
		
		/**
		 * シナリオパーツPrefab名元・リスト
		 */ 
		private Dictionary<string, AbstractScenarioParts> _scenarioPartsDictionary = new Dictionary<string, AbstractScenarioParts>();
		
		/**
		 * アニメーション情報の辞書
		 */ 
		private Dictionary<uint, List<ScenarioAnimationModel>> _animationDictionary = new Dictionary<uint, List<ScenarioAnimationModel>>();
		
		/**
		 * ステージ中のキャラリスト
		 */ 
		private List<CharacterScenarioParts> _stageCharacterPartsList = new List<CharacterScenarioParts>();
		
		/**
		 * 再生中のシナリオパーツリスト
		 */
		private List<AbstractScenarioParts> _playingScenarioPartsList = new List<AbstractScenarioParts>();

		/**
		 * 初期化
		 */
		public void Initialize() {
		}

		/**
		 * シナリオ再生
		 */
		public void StartToPlay( List<ScenarioAnimationModel> animationModelList ) {
			// Parts and group lists are rebuilt here, and the group counter and the last group ID
			// are reset, so every call starts from the first group.
			_animationGroupId = 0;
			_lastAnimationGroupId = 0;
			_DeployScenarioParts( animationModelList );

			//最初のグループを再生する
			_PlayScenarioAnimationGroup( ++_animationGroupId );

			// Listeners of onScenarioPlayingChanged get true only after group 1's parts have begun
			// playing, and only if the flag was false before.
			_SetScenarioPlaying( true );
		}
		
		/**
		 * シナリオスキップ
		 */ 
		public void Skip() {
			// Skip ends the scenario at once without skipping the parts' queued commands, and does
			// nothing once the scenario has already ended.
			if( !_isScenarioPlaying ) {
				return;
			}
			
			_EndScenario();
		}
		
		/**
		 * 毎フレーム呼ばれるUpdate
		 */ 
		void Update() {
			//タッチグループが再生中かどうか
			if( _isTouchGroupPlaying ) {
                // Only parts played by the current group are checked; a group whose records added
                // none, such as a BGM-only group or unhandled event types, clears the flag on the
                // next frame, after which EndCurrentGroup may advance.
                foreach ( AbstractScenarioParts parts in _playingScenarioPartsList ) {
                    if( parts.IsPlaying ) {	//1つでも動いていたらリターンして各自に任せる
                        return;
                    }
                }

				//全てのパーツが再生終了していたら、タッチグループ再生状態をfalseにする
				_SetTouchGroupPlaying( false );
			}
		}

		/**
		 * シナリオパーツの配備
		 */ 
		private void _DeployScenarioParts( List<ScenarioAnimationModel> animationModelList ) {
			// This destroys the previous spawned parts, except the shared camera parts
			// registered under the camera key. The group dictionary is cleared, so only groups
			// from this list are kept.
			_ResetScnearioParts();
			
			//カメラ演出振分け
			_scenarioPartsDictionary.Add( ScenarioEventType.ScenarioCamera.ToString(), _cameraScenarioParts );
			
			//再生対象となるアニメーション情報をまずグループごとに分けて、各アニメーションPrefabをスポーンさせる
			foreach( ScenarioAnimationModel animationModel in animationModelList ) {
				// A repeated PrefabName reuses the parts spawned for its first record, and the
				// camera key registered above maps records named after ScenarioCamera to the
				// serialized camera parts without spawning; an empty name spawns nothing.
				string prefabName = animationModel.PrefabName;

				//シナリオパーツ生成フェーズ==============================
				if( !string.IsNullOrEmpty( prefabName ) && !_scenarioPartsDictionary.ContainsKey( prefabName ) ) {
                    // Prefabを読み込む
					GameObject prefabObj = _LoadScenarioPartsPrefab( prefabName, animationModel.EventType );
					// Both asserts carry the prefab name in their messages so a failing record can
					// be traced.
					MANA_ASSERT.IsNotNull( prefabObj, "Scenario parts prefab is nothing: " + prefabName );

					//スポーン
					AbstractScenarioParts parts = CommonUITools.SpawnPrefab<AbstractScenarioParts>( prefabObj, CachedTransform, true );
					MANA_ASSERT.IsNotNull( parts, "Scenario Parts is not attached in " + prefabName );

					//コールバック
				    _SetCallbackIfNeeded( parts );

					//初期化
					parts.Initialize();

					//レイヤー/ソートオーダー設定
					_SetScenarioPartsLayer( parts );

					//辞書に登録
					_scenarioPartsDictionary.Add( prefabName, parts );
				}
				
				//グループIDの取得
				uint groupId = animationModel.GroupId;
				
				//アニメーションIDに対応したアニメーションリストを取得
				List<ScenarioAnimationModel> currentAnimationModelList = null;
				// Records are bucketed by GroupId in input order, so a group plays its records in
				// the order they appear; for example IDs 1, 2, 1 give group 1 the first and third
				// records and group 2 the second.
				if( _animationDictionary.ContainsKey( groupId ) ) {
					currentAnimationModelList = _animationDictionary[groupId];
				}
				else {
					currentAnimationModelList = new List<ScenarioAnimationModel>();
					_animationDictionary.Add( groupId, currentAnimationModelList );
				}
				
				//辞書に登録
				currentAnimationModelList.Add( animationModel );
				
				//最大のグループIDを更新
				_lastAnimationGroupId = groupId > _lastAnimationGroupId ? groupId : _lastAnimationGroupId;
			}
			
			//ソートオーダーで並び変える
			List<AbstractScenarioParts> sortedScenarioPartsList = _scenarioPartsDictionary.Values.ToList();
			// Sorting ascending by GetScenarioOrderInLayer and then calling SetAsLastSibling in
			// that order leaves the highest order last among its siblings, e.g. orders 5, -2, 10
			// end up as -2, 5, 10; ties keep no guaranteed order because List.Sort is unstable.
			sortedScenarioPartsList.Sort( ( a, b ) => a.GetScenarioOrderInLayer() - b.GetScenarioOrderInLayer() );
			
			//Hierarchyの順番を変更して並び替える。最後に追加した物を一番下にする
			sortedScenarioPartsList.ForEach( ( parts ) => parts.CachedTransform.SetAsLastSibling() );
		}
		
		/**
		 * シナリオパーツのコールバックを設定
		 */ 
		private void _SetCallbackIfNeeded( AbstractScenarioParts scenarioParts ) {
			// Only window and character parts get callbacks here; other parts types are not given
			// any.
			if (scenarioParts is WindowScenarioParts) {
				//ウィンドウ系コールバック
				scenarioParts.onPlayBefore = ((parts, playCommand) => {
					// Before a Window command plays, unless its start animation is Close, a
					// different window still shown is auto-closed first, so at most one window
					// stays open; the commanded window then becomes current, even for Close.
					if (playCommand.EventType == ScenarioEventType.Window) {
						
						//片付けアニメーション以外は今出ているウィンドウを片付ける
						if (!playCommand.StartAnimationName.Equals(_CLOSE_ANIMATION_NAME)) {
							if (_currentWindowParts != null && _currentWindowParts != parts) {
								_CloseCurrentWindow();
							}
						}
						
						_currentWindowParts = (WindowScenarioParts)parts;
					}
						
				});
				
				scenarioParts.onPlayAfter = ((parts, playCommand) => {
					if( playCommand.EventType == ScenarioEventType.Window ) {
						WindowScenarioParts windowParts = (WindowScenarioParts)parts;
						// After a Remove command the window stops being current only if it still
						// is, so removing a window that was already replaced leaves the newer one
						// current.
						if (playCommand.CommandType == ScenarioCommandType.Remove && _currentWindowParts == windowParts ) {
							_currentWindowParts = null;
						}
					}
				});
			}
			else if (scenarioParts is CharacterScenarioParts) {
				//キャラ系コールバック
				scenarioParts.onPlayBefore = ((parts, playCommand) => {
					// When a character other than the current one starts a non-Close animation,
					// every other staged character moves to the back layer and plays Backward, and
					// the open window is auto-closed; the starting character always moves to the
					// front layer. Example: A and B on stage, A current, B speaks, so A goes back
					// and B goes front.
					if( playCommand.EventType == ScenarioEventType.Character ) {
						// 片付け系以外の場合
						if (!playCommand.StartAnimationName.Equals(_CLOSE_ANIMATION_NAME)) {
							// CurrentCharacterのチェック
							if (_currentCharacterParts != parts) {
								// すでに表示中のキャラの処理
								foreach (CharacterScenarioParts charaParts in _stageCharacterPartsList) {
									if( charaParts != parts) {
										string layerName = AbstractScenarioParts.ScenarioPartsParentType.ScenarioBackCharacter.ToString();
										_SetScenarioPartsLayer(charaParts, layerName);
										charaParts.Play(ScenarioEventType.CharacterAutoBack,
											                _AUTO_CLOSE_CHARACTER_ANIMATION_NAME, 0, null, null,
											                ScenarioCommandType.None, string.Empty, string.Empty,
											                string.Empty);
									}
								}
								_CloseCurrentWindow();
							}
							// 今回起動するキャラをフロントに持ってくる
							string frontLayerName = AbstractScenarioParts.ScenarioPartsParentType.ScenarioFrontCharacter.ToString();
							_SetScenarioPartsLayer(parts, frontLayerName);
						}
						
						_currentCharacterParts = (CharacterScenarioParts)parts;
					}
				});
				
				scenarioParts.onPlayAfter = ((parts, playCommand) => {
					if( playCommand.EventType == ScenarioEventType.Character ) {
						CharacterScenarioParts charaParts = (CharacterScenarioParts)parts;
						
						// Remove takes the character off the stage list and any other command type
						// adds it once, so the list holds characters that have played and not been
						// removed, which decides who is sent back in onPlayBefore.
						switch( playCommand.CommandType ) {
							case ScenarioCommandType.Remove:
								if( _stageCharacterPartsList.Contains( charaParts ) ) {
									_stageCharacterPartsList.Remove( charaParts );	
								}
								break;
							default:
								//追加時にリストに追加
								if( !_stageCharacterPartsList.Contains( charaParts ) ) {
									_stageCharacterPartsList.Add( charaParts );
								}
								break;
						}
					}
				});
			}
		}

		/// <summary>
		/// Plays Hide as a WindowAutoClose event on the current window and clears the reference;
		/// used by both callback sets, and does nothing when no window is current.
		/// </summary>
		private void _CloseCurrentWindow() {
			//今出ているウィンドウを削除
			if( _currentWindowParts != null ) {
				_currentWindowParts.Play( ScenarioEventType.WindowAutoClose, _AUTO_CLOSE_WINDOW_ANIMATION_NAME, 0, null, null,ScenarioCommandType.None, string.Empty, string.Empty, string.Empty );
				_currentWindowParts = null;
			}
		}
		
		/**
		 * シナリオパーツのリセット
		 */ 
		private void _ResetScnearioParts() {
			foreach( AbstractScenarioParts scenarioParts in _scenarioPartsDictionary.Values ) {
				// The shared camera parts are a serialized field and are kept.
				if( scenarioParts == _cameraScenarioParts ) {
					continue;
				}
				Destroy( scenarioParts.CachedGameObject );
			}
			// Clearing the stage list and the current references drops those from the earlier run,
			// whose objects were destroyed above.
			_scenarioPartsDictionary.Clear();
			_animationDictionary.Clear();
			_stageCharacterPartsList.Clear();
			_currentWindowParts = null;
			_currentCharacterParts = null;
		}
		
		/**
		 * シナリオパーツのレイヤー設定
		 */ 
		private void _SetScenarioPartsLayer( AbstractScenarioParts scenarioParts ) {
			// Puts the parts under the layer named by its default parent type at spawn, while
			// character callbacks pick the front or back layer explicitly; layer transforms are
			// matched by GameObject name, the first match wins, and with no match the parent
			// passed is null.
			string layerName = scenarioParts.GetDefaultScenarioPartsParentType().ToString();
			
			_SetScenarioPartsLayer( scenarioParts, layerName );
		}
			
		/**
		 * シナリオパーツのレイヤー設定
		 */ 
		private void _SetScenarioPartsLayer( AbstractScenarioParts scenarioParts, string layerName ) {
			//レイヤーのTransform取得
			Transform layerTransform = _scenarioLayerTransformList.Where( layer => layer.name == layerName ).FirstOrDefault();
			
			//親の設定
			CommonUITools.SetInitProperties( scenarioParts.CachedGameObject, Vector3.zero, Vector3.one, layerTransform, true );
		}
		
		/**
		 * シナリオアニメーショングループの再生
		 */ 
		private void _PlayScenarioAnimationGroup( uint animationGroupId ) {
			//アニメーション情報リストID(=グループID)を指定してアニメーションを再生させる
			if( !_animationDictionary.ContainsKey(animationGroupId) ) {
				//終了
				_EndScenario();
				
				// A group ID with no records ends the scenario, so group IDs must run 1, 2, 3
				// without gaps; with groups 1, 2 and 4, play stops after group 2.
				return;
			}
			
			//配列クリア
			_playingScenarioPartsList.Clear();

			//再生
			_animationDictionary[animationGroupId].ForEach( animationModel => {
				// The playing list is cleared first so Update only waits on parts from this group;
				// records play in list order, and each play method adds its parts to that list.
				_PlayScenarioAnimation( animationModel );
			});
			
			//再生グループ変更
			_SetTouchGroupPlaying( true );
		}

		/**
		 * シナリオ終了
		 */
		private void _EndScenario() {
			//再生中フラグをオフ
			_SetScenarioPlaying( false );
			
			// The flag is turned off before onScenarioEnded runs, so listeners already see the
			// scenario as stopped.
			onScenarioEnded();
		}
		
		/**
		 * プレイヤーのタップでシナリオグループの残りを即時終了
		 */ 
		private void _EndScenarioAnimationGroup( uint animationGroupId ) {
			//アニメーション情報リストID(=グループID)を指定して全てのアニメーションをスキップ状態にする
			if( !_animationDictionary.ContainsKey(animationGroupId) ) {
				// Called with the current group ID; a missing group is ignored here because
				// advancing to it is what ends the scenario.
				return;
			}
			List<ScenarioAnimationModel> targetAnimationModelList = _animationDictionary[animationGroupId];
			
			//終了コマンドリスト
			List<ScenarioPlayCommand> endCommandList = new List<ScenarioPlayCommand>();
			
			foreach( ScenarioAnimationModel animationModel in targetAnimationModelList ) {
				//アニメーション終了
				if( !string.IsNullOrEmpty( animationModel.PrefabName ) && _scenarioPartsDictionary.ContainsKey( animationModel.PrefabName ) ) {
					AbstractScenarioParts scenarioParts = _scenarioPartsDictionary[animationModel.PrefabName];
					// Commands still queued on each parts object of the group are taken out and
					// cleared from the parts, then skipped together; parts shared by several
					// records are visited once per record but yield commands only on the first
					// visit.
					endCommandList.AddRange( scenarioParts.PlayCommandList );
					scenarioParts.PlayCommandList.Clear();
				}
			}
			
			//コマンドIDでソートしておく
			endCommandList.Sort( ( a, b ) => (int)( a.CommandId - b.CommandId ) );
			// Commands are skipped in ascending CommandId; the uint difference wraps and the int
			// cast restores the sign, e.g. 3 - 5 becomes -2, as long as IDs differ by less than
			// 2^31.
			foreach( ScenarioPlayCommand endCommand in endCommandList ) {
				endCommand.Skip();
			}
		}
		
		/**
		 * 個別シナリオアニメーションの再生
		 */ 
		private void _PlayScenarioAnimation( ScenarioAnimationModel animationModel ) {
			//アニメーション情報より再生するアニメーションを選択
			switch( animationModel.EventType ) {
			// Except for BGM, each event type looks up its parts by PrefabName and casts it, so a
			// prefab holding another parts type throws InvalidCastException; event types not
			// listed are ignored and add nothing to the playing list.
			case ScenarioEventType.Character:
				_PlayCharacterAnimation( animationModel );
				break;
				
			case ScenarioEventType.Window:
				_PlayWindowAnimation( animationModel );
				break;
				
			case ScenarioEventType.Other:
				_PlayOtherAnimation( animationModel );
				break;
				
			case ScenarioEventType.CurrentWindowText:
				_SetCurrentWindowText( animationModel );
				break;
			
			case ScenarioEventType.BGM:
				_PlayBGMAnimation( animationModel );
				break;
				
			case ScenarioEventType.ScenarioCamera:
				_PlayCameraAnimation( animationModel );
				break;
			}
		}
		
		/**
		 * キャラアニメーションを再生
		 */ 
		private void _PlayCharacterAnimation( ScenarioAnimationModel animationModel ) {
			//画像取得
			Texture texture = null;
			// EventValue1 holds a decimal texture ID for a large character image; an empty value
			// plays with a null texture, and a parse or load failure is rethrown with the
			// animation ID and value in the message.
			if( !string.IsNullOrEmpty( animationModel.EventValue1 ) ) {
				uint textureId = 0;
				try {
					textureId = UInt32.Parse(animationModel.EventValue1);
					texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterBig, textureId);
				}
				catch( Exception e ) {
					throw new Exception("ScenarioAnimationID:" + animationModel.ID + "のEventValue1: " + animationModel.EventValue1 + " に不正な値が入っている可能性があります", e);
				}
			}
			
			//再生実行
			CharacterScenarioParts charaParts = (CharacterScenarioParts)_scenarioPartsDictionary[ animationModel.PrefabName ];
			charaParts.Play( animationModel, texture );
			_playingScenarioPartsList.Add( charaParts );
		}
		
		/**
		 * ウィンドウアニメーションを再生
		 */
		private void _PlayWindowAnimation( ScenarioAnimationModel animationModel ) {
			//再生実行
			WindowScenarioParts windowParts = (WindowScenarioParts)_scenarioPartsDictionary[ animationModel.PrefabName ];
			windowParts.Play( animationModel );
			_playingScenarioPartsList.Add( windowParts );
		}
		
		/**
		 * その他アニメーションを再生
		 */
		private void _PlayOtherAnimation( ScenarioAnimationModel animationModel ) {
			//再生実行
			OtherScenarioParts otherParts = (OtherScenarioParts)_scenarioPartsDictionary[ animationModel.PrefabName ];
			otherParts.Play( animationModel );
			_playingScenarioPartsList.Add( otherParts );
		}
		
		/**
		 * 音楽再生     
		 */ 
		private void _PlayBGMAnimation( ScenarioAnimationModel animationModel ) {
			// BGM plays through the serialized camera parts, and this call adds nothing to the
			// playing list, so the group's end waits on it only if a camera record in the same
			// group added the camera parts.
			_cameraScenarioParts.Play( animationModel );
		}
		
		/**
		 * カメラアニメーションを再生
		 */ 
		private void _PlayCameraAnimation( ScenarioAnimationModel animationModel ) {
			//再生実行
			CameraScenarioParts cameraParts = (CameraScenarioParts)_scenarioPartsDictionary[ animationModel.PrefabName ];
			cameraParts.Play( animationModel );
			_playingScenarioPartsList.Add( cameraParts );
		}
		
		/**
		 * 現在のウィンドウのテキストを変更する
		 */
		private void _SetCurrentWindowText( ScenarioAnimationModel animationModel ) {
			// Text changes go to the window named by PrefabName, not to _currentWindowParts, as a
			// queued command; the window is then added to the playing list so the group waits for
			// it.
			WindowScenarioParts windowParts = (WindowScenarioParts)_scenarioPartsDictionary[ animationModel.PrefabName ];
			
			//コマンドを作ってセット
			windowParts.SetChangeTextCommand( animationModel.EventType, animationModel.StartFrameNum, animationModel.VoiceFile, animationModel.SoundFile, animationModel.EventValue1, animationModel.EventValue2 );
			
			_playingScenarioPartsList.Add( windowParts );
		}
		
		/**
		 * シナリオ再生中フラグを切り替える
		 */
		private void _SetScenarioPlaying( bool isPlaying ) {
			// Raises onScenarioPlayingChanged only on an actual change, so repeated Skip or end
			// calls notify once.
			if( _isScenarioPlaying != isPlaying ) {
				_isScenarioPlaying = isPlaying;
				onScenarioPlayingChanged( isPlaying );
			}
		}
		
		/**
		 * タッチグループ再生中フラグを切り替える
		 */
		private void _SetTouchGroupPlaying( bool isPlaying ) {
			// The same change-only rule applies to onTouchGroupPlayingChanged, which fires true
			// when a group starts and false when Update sees all its parts stopped.
			if( _isTouchGroupPlaying != isPlaying ) {
				_isTouchGroupPlaying = isPlaying;
				onTouchGroupPlayingChanged( isPlaying );
			}
		}

		/**   
		 * 現在再生中のグループを終了させます。
		 * シナリオじゃない吹きだし表示中は呼ばれた時に何もしない
		 */ 
		public void EndCurrentGroup() {
			if( !_isScenarioPlaying ) {
				return;
			}
			//終了する前に次のタッチグループの再生状況を取っておく
			bool noTouchGroup = !_isTouchGroupPlaying;
			// While the group is still playing, its queued commands are skipped but the group
			// doesn't advance, and a later call after Update clears the flag advances; when the
			// flag is already false, leftover commands are skipped before the next ID plays, and
			// passing the last ID ends the scenario.
			_EndScenarioAnimationGroup( _animationGroupId );
			if( noTouchGroup ){
				//次の再生グループを更新
				_PlayScenarioAnimationGroup( ++_animationGroupId );
			}
		}
		
		/**
		 * シナリオパーツのPrefabを取得する
		 */ 
		private GameObject _LoadScenarioPartsPrefab( string prefabName, ScenarioEventType eventType ) {
			// Prefabs are loaded by name from the ScenarioParts prefab type for every event type.
			return ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.ScenarioParts, prefabName, false);
		}
	}
}
