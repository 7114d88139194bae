/*
 * Character portrait part: it puts in the texture handed to Play and tracks from the commands it
 * runs whether the character is on stage.
 */
using Mana.Model.MasterData;
using Mana.Model.Scenario;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Scenario.UI.ScenarioParts
{
	/**
	 * 立ち絵のキャラ。The texture given with Play is shown when the command starts; a Remove
	 * command hides the character when it finishes.
	 */
	public class CharacterScenarioParts : AbstractScenarioParts
	{
		[SerializeField]
		private RawImage _characterImage;

		public Texture CurrentTexture { get; private set; }

		public bool IsOnStage { get; private set; }

		public override ScenarioPartsParentType GetDefaultScenarioPartsParentType() {
			return ScenarioPartsParentType.ScenarioBackCharacter;
		}

		public void Play( ScenarioAnimationModel animationModel, Texture texture ) {
			// A null texture keeps the current one, so a command can move or animate the character
			// without changing its picture.
			if( texture != null ) {
				CurrentTexture = texture;
				if( _characterImage != null ) {
					_characterImage.texture = texture;
				}
			}
			Play( animationModel );
		}

		protected override void _OnCommandStarted( ScenarioPlayCommand command ) {
			if( command.EventType == ScenarioEventType.Character && command.CommandType != ScenarioCommandType.Remove ) {
				IsOnStage = true;
			}
		}

		/// <summary>
		/// IsOnStage turns false only when a Remove command finishes, so the character still counts
		/// as on stage through its exit animation.
		/// </summary>
		protected override void _OnCommandFinished( ScenarioPlayCommand command ) {
			if( command.CommandType == ScenarioCommandType.Remove ) {
				IsOnStage = false;
			}
		}
	}
}
