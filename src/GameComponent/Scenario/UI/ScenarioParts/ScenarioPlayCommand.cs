using System;
using Mana.Model.Scenario;

namespace Mana.GameComponent.Scenario.UI.ScenarioParts
{
	/**
	 * 一つのシナリオパーツに積まれる再生命令。
	 * It waits StartFrameNum frames, then starts; it finishes when its part reports the animation
	 * ended. Skip starts it at once (if it had not started) and finishes it, so its end state is
	 * applied either way. Each command starts and finishes once.
	 */
	public class ScenarioPlayCommand
	{
		private static uint _lastCommandId = 0;

		private readonly Action<ScenarioPlayCommand> _start;
		private readonly Action<ScenarioPlayCommand> _finish;
		private int _waitFrameNum;

		public uint CommandId { get; private set; }
		public ScenarioEventType EventType { get; private set; }
		public string StartAnimationName { get; private set; }
		public ScenarioCommandType CommandType { get; private set; }
		public string VoiceFile { get; private set; }
		public string SoundFile { get; private set; }
		public string EventValue1 { get; private set; }
		public string EventValue2 { get; private set; }
		public string EventValue3 { get; private set; }
		public bool IsStarted { get; private set; }
		public bool IsFinished { get; private set; }

		public ScenarioPlayCommand( ScenarioEventType eventType, string startAnimationName, int startFrameNum, string voiceFile, string soundFile,
			ScenarioCommandType commandType, string eventValue1, string eventValue2, string eventValue3,
			Action<ScenarioPlayCommand> start, Action<ScenarioPlayCommand> finish ) {
			CommandId = ++_lastCommandId;
			EventType = eventType;
			StartAnimationName = startAnimationName ?? string.Empty;
			_waitFrameNum = startFrameNum;
			VoiceFile = voiceFile;
			SoundFile = soundFile;
			CommandType = commandType;
			EventValue1 = eventValue1;
			EventValue2 = eventValue2;
			EventValue3 = eventValue3;
			_start = start;
			_finish = finish;
		}

		/**
		 * 1フレーム進める。待ちフレームが尽きたら開始する。
		 */
		public void Tick() {
			if( IsStarted ) {
				return;
			}
			if( _waitFrameNum > 0 ) {
				--_waitFrameNum;
				return;
			}
			Start();
		}

		public void Start() {
			if( IsStarted ) {
				return;
			}
			IsStarted = true;
			_start( this );
		}

		public void Finish() {
			if( IsFinished ) {
				return;
			}
			IsFinished = true;
			_finish( this );
		}

		/**
		 * 即時終了。
		 */
		public void Skip() {
			Start();
			Finish();
		}
	}
}
