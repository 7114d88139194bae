/*
 * Replays the guardian death effect on demand in a debug scene. Update starts debug mode only on
 * the first frame, guarded by _isStarted. The Play button replaces any earlier frame with a fresh
 * one and sets its artwork. Two seconds later it chains the HP gauge's Dead animation, the frame's
 * GuardianDead animation and an explosion effect. A ZoomBlur event from the frame animation turns
 * on the camera base animator and plays SelfZoomBlur.
 */
using System;
using UniRx;
using UnityEngine;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.Library.Animation;
using Mana.Resource;
using TeldaRel;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
	public class BattleGuardianDeadSceneDebug : SceneDebug
	{
		// for kill guardian
		[SerializeField] private GameObject _selfFrameContainerPrefab = null;
		[SerializeField] private Transform _selfFrameContainerParentTransform = null;
		[SerializeField] private GameObject _explosionPrefab = null;
		[SerializeField] private AnimatorHandler _cameraAnimator = null;
		[SerializeField] private AnimatorHandler _cameraAnimationBaseAnimatorHandler = null;
		/// <summary>
		/// Holds the frame spawned by the last Play so the next press can destroy it before
		/// spawning another.
		/// </summary>
		private GameObject _selfFrameContainer = null;

		// ---------------
		// MonoBehaviour
		// ---------------
		// Update is called once per frame
		private bool _isStarted = false;

		private void Update()
		{
			if( _isStarted )
			{
				return;
			}

			_isStarted = true;
			
			// デバック開始
			StartDebugMode();
		}

		// -----------------
		// Implementation
		// -----------------
		protected override void SetupDebugData()
		{
		}

		protected override void SetupDebugMenu()
		{
			AddLabel("メニュー");
			
			AddButton("Play", () =>
			{
				if( _selfFrameContainer != null )
				{
					// DestroyImmediate also removes the explosion from the previous run, since
					// that effect is spawned under this frame's transform.
					UnityEngine.Object.DestroyImmediate( _selfFrameContainer.gameObject );
				}
				
				_selfFrameContainer = CommonUITools.SpawnPrefab( _selfFrameContainerPrefab, _selfFrameContainerParentTransform );
				_selfFrameContainer.GetComponent<AnimatorHandler>().Play( "Start", false );
				_selfFrameContainer.transform.localPosition = new Vector3( 0, -350.0f, 0.0f );
				
				// ガーディアンのアートワークをセットする
				FieldGuardian frameIdentifier = _selfFrameContainer.GetComponentInChildren<FieldGuardian>();
				frameIdentifier.GetComponent<UnityEngine.UI.RawImage>().texture = ResourceManager.Instance.LoadTexture<Texture>( ResourceManager.TextureType.CharacterMedium, (uint) 101001 );

				// フレームの中のガーディアンHP表示ロジック担当
				GuardianLifeContainer guardianLifeContainer = _selfFrameContainer.GetComponentInChildren<GuardianLifeContainer>();
				guardianLifeContainer.GetComponent<AnimatorHandler>().Play( "Start", false );
					
				// The timer runs on its own; the debug window closes at once, before any of the
				// chained effects start.
				Observable.Timer( TimeSpan.FromSeconds( 2.0 ) ).Subscribe( _ =>
				{
					// ガーディアンのHPゲージをアニメーション演出
					guardianLifeContainer.GetComponent<AnimatorHandler>().Play( "Dead", () =>
					{
						// フレーム全体の演出
						_selfFrameContainer.GetComponent<AnimatorHandler>().Play( "GuardianDead", ( string eventName ) =>
						{
							// イベントの種類
							if( eventName == "ZoomBlur" )
							{
								// The animator is enabled before Play is called on it.
								_cameraAnimationBaseAnimatorHandler.EnableAnimator( true );
								_cameraAnimationBaseAnimatorHandler.Play( "SelfZoomBlur", false );
							}
						}, () =>
						{
						}, false );
					
						// エフェクトを再生する
						AnimatorHandler effectExplosion = CommonUITools.SpawnPrefab<AnimatorHandler>( _explosionPrefab, _selfFrameContainer.transform, true );
						effectExplosion.Play( "EffectExplosion", ( string eventName ) => 
						{
						}, () =>
						{
						}, false);
					}, false );
				});
				
				SwitchDebugWindow( false );
			});
		}
	}
}
