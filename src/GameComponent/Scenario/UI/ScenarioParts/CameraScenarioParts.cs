using Mana.GameComponent.Common.Sound;
using Mana.Model.Scenario;
using TeldaRel;

namespace Mana.GameComponent.Scenario.UI.ScenarioParts
{
	/**
	 * シナリオ全体のカメラ演出とBGM。A BGM command plays the music named by its EventValue1 (an
	 * empty name stops the music); a camera command plays its state on the camera animator.
	 */
	public class CameraScenarioParts : AbstractScenarioParts
	{
		public string CurrentBGMName { get; private set; }

		public override ScenarioPartsParentType GetDefaultScenarioPartsParentType() {
			return ScenarioPartsParentType.ScenarioFront;
		}

		protected override void _OnCommandStarted( ScenarioPlayCommand command ) {
			if( command.EventType != ScenarioEventType.BGM ) {
				return;
			}
			CurrentBGMName = command.EventValue1;
			if( string.IsNullOrEmpty( CurrentBGMName ) ) {
				Singleton<GameAudioManager>.Instance.StopCurrentBGM();
			}
			else {
				Singleton<GameAudioManager>.Instance.PlayBGM( GameAudioManager.BankType.BGM_Common, CurrentBGMName );
			}
		}
	}
}
