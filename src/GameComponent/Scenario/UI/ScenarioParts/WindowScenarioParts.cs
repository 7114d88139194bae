/*
 * Dialogue window part that keeps the speaker name and the line in CurrentName and CurrentMessage,
 * and copies them into its two texts when a command starts. Starting window or text commands set
 * IsOpened; it is cleared when an auto-close or Remove command finishes.
 */
using Mana.Model.Scenario;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Scenario.UI.ScenarioParts
{
	/**
	 * 台詞ウィンドウ。EventValue1 is the speaker's name and EventValue2 the line; a window
	 * command sets both when it starts, a text change command (SetChangeTextCommand) only those
	 * it is given. The auto-close command closes the window.
	 */
	public class WindowScenarioParts : AbstractScenarioParts
	{
		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _messageText;

		public string CurrentName { get; private set; }

		public string CurrentMessage { get; private set; }

		public bool IsOpened { get; private set; }

		public override ScenarioPartsParentType GetDefaultScenarioPartsParentType() {
			return ScenarioPartsParentType.ScenarioWindow;
		}

		public void SetChangeTextCommand( ScenarioEventType eventType, int startFrameNum, string voiceFile, string soundFile, string eventValue1, string eventValue2 ) {
			// No animation name is given, so the base part finishes the command as soon as it
			// starts.
			Play( eventType, string.Empty, startFrameNum, voiceFile, soundFile, ScenarioCommandType.None, eventValue1, eventValue2, string.Empty );
		}

		protected override void _OnCommandStarted( ScenarioPlayCommand command ) {
			switch( command.EventType ) {
			case ScenarioEventType.Window:
			case ScenarioEventType.CurrentWindowText:
				if( command.CommandType == ScenarioCommandType.Remove ) {
					break;
				}
				IsOpened = true;
				// A null or empty name keeps the previous speaker, so a text change can pass only
				// a new line.
				if( !string.IsNullOrEmpty( command.EventValue1 ) ) {
					CurrentName = command.EventValue1;
				}
				// A null line keeps the previous one, but an empty string clears the message.
				if( command.EventValue2 != null ) {
					CurrentMessage = command.EventValue2;
				}
				if( _nameText != null ) {
					_nameText.text = CurrentName;
				}
				if( _messageText != null ) {
					_messageText.text = CurrentMessage;
				}
				break;
			}
		}

		protected override void _OnCommandFinished( ScenarioPlayCommand command ) {
			if( command.EventType == ScenarioEventType.WindowAutoClose || command.CommandType == ScenarioCommandType.Remove ) {
				IsOpened = false;
			}
		}
	}
}
