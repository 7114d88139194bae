/*
 * Starts the deck scene. After base initialization it plays the deck BGM, then initializes the
 * child ManaStateMachine and sends it to "init".
 */
using TeldaRel;

namespace Mana.Scene
{
	using GameComponent.Common;
    using Mana.GameComponent.Common.Sound;

	public class DeckSceneRoot : SceneRoot
	{
		protected override void _Initialize()
		{
			base._Initialize();
            Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_deck");

            var stateMachine = GetComponentInChildren<ManaStateMachine>();
			stateMachine.Initialize();
			stateMachine.Goto("init");
		}
	}
}
