using System;
using System.Collections.Generic;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using Mana.Model.MasterData;
using Mana.Model.Scenario;
using UnityEngine;

namespace Mana.GameComponent.Scenario.UI.ScenarioParts
{
	/**
	 * シナリオの演出パーツの基底。
	 * Play queues a command; each frame the queued commands count down their start frames and
	 * start. Starting calls onPlayBefore, plays the sound and voice, and plays the named state on
	 * the part's animator; the command finishes when the state has run (at once when the part has
	 * no animator), and finishing calls onPlayAfter. A part is playing while any command it queued
	 * is unfinished.
	 */
	public abstract class AbstractScenarioParts : GameBehaviour
	{
		/**
		 * パーツを置くレイヤー。名前はScenarioMainContainerのレイヤーTransformの名前と同じ。
		 */
		public enum ScenarioPartsParentType
		{
			ScenarioBackground,
			ScenarioBackCharacter,
			ScenarioFrontCharacter,
			ScenarioWindow,
			ScenarioFront,
		}

		[SerializeField]
		protected AnimatorHandler _animatorHandler;

		[SerializeField]
		private int _orderInLayer = 0;

		public Action<AbstractScenarioParts, ScenarioPlayCommand> onPlayBefore = ( parts, command ) => {};

		public Action<AbstractScenarioParts, ScenarioPlayCommand> onPlayAfter = ( parts, command ) => {};

		private readonly List<ScenarioPlayCommand> _playCommandList = new List<ScenarioPlayCommand>();

		private readonly List<ScenarioPlayCommand> _runningCommandList = new List<ScenarioPlayCommand>();

		/**
		 * まだ終わっていない命令。ScenarioMainContainer takes them out to skip them.
		 */
		public List<ScenarioPlayCommand> PlayCommandList {
			get { return _playCommandList; }
		}

		public bool IsPlaying {
			get { return _runningCommandList.Exists( command => !command.IsFinished ); }
		}

		public virtual void Initialize() {
		}

		public int GetScenarioOrderInLayer() {
			return _orderInLayer;
		}

		public abstract ScenarioPartsParentType GetDefaultScenarioPartsParentType();

		public void Play( ScenarioAnimationModel animationModel ) {
			Play( animationModel.EventType, animationModel.AnimationName, animationModel.StartFrameNum, animationModel.VoiceFile, animationModel.SoundFile,
				animationModel.CommandType, animationModel.EventValue1, animationModel.EventValue2, animationModel.EventValue3 );
		}

		public ScenarioPlayCommand Play( ScenarioEventType eventType, string animationName, int startFrameNum, string voiceFile, string soundFile,
			ScenarioCommandType commandType, string eventValue1, string eventValue2, string eventValue3 ) {
			var command = new ScenarioPlayCommand( eventType, animationName, startFrameNum, voiceFile, soundFile, commandType,
				eventValue1, eventValue2, eventValue3, _StartCommand, _FinishCommand );
			_playCommandList.Add( command );
			_runningCommandList.Add( command );
			// A command due now starts in this frame, before the container checks IsPlaying.
			command.Tick();
			return command;
		}

		protected virtual void Update() {
			foreach( ScenarioPlayCommand command in _runningCommandList.ToArray() ) {
				command.Tick();
			}
			_runningCommandList.RemoveAll( command => command.IsFinished );
		}

		private void _StartCommand( ScenarioPlayCommand command ) {
			onPlayBefore( this, command );
			_OnCommandStarted( command );
			if( !string.IsNullOrEmpty( command.SoundFile ) ) {
				GameAudioManager.Instance.PlaySE( GameAudioManager.BankType.SE_Common, command.SoundFile );
			}
			if( !string.IsNullOrEmpty( command.VoiceFile ) ) {
				GameAudioManager.Instance.PlayVoice( GameAudioManager.BankType.SE_Common, command.VoiceFile );
			}
			if( _animatorHandler == null || string.IsNullOrEmpty( command.StartAnimationName ) ) {
				command.Finish();
				return;
			}
			_animatorHandler.Play( command.StartAnimationName, command.Finish, true );
		}

		private void _FinishCommand( ScenarioPlayCommand command ) {
			_playCommandList.Remove( command );
			_OnCommandFinished( command );
			onPlayAfter( this, command );
		}

		/**
		 * 命令開始時のパーツ固有の処理（テキスト、画像など）。
		 */
		protected virtual void _OnCommandStarted( ScenarioPlayCommand command ) {
		}

		/**
		 * 命令終了時のパーツ固有の処理。
		 */
		protected virtual void _OnCommandFinished( ScenarioPlayCommand command ) {
		}
	}
}
