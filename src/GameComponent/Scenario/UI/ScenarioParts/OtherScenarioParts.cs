/*
 * Scenario part for backgrounds and effects; it overrides only its default parent.
 */
namespace Mana.GameComponent.Scenario.UI.ScenarioParts
{
	/**
	 * 背景やエフェクトなど、キャラとウィンドウ以外の演出。It only plays its animator states.
	 */
	public class OtherScenarioParts : AbstractScenarioParts
	{
		/// <summary>
		/// Background parent, unlike the camera part's ScenarioFront parent.
		/// </summary>
		public override ScenarioPartsParentType GetDefaultScenarioPartsParentType() {
			return ScenarioPartsParentType.ScenarioBackground;
		}
	}
}
