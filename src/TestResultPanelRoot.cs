/*
 * Scene root whose two handlers each just increment a stage id that starts at 10001.
 */
using Mana.Resource;
using Mana.Scene;
using Mana.GameComponent.ManaDebug.DebugMenu;

public class TestResultPanelRoot : SceneRoot {
	uint stageId = 10001;

	public void ShowMainReward()
	{
		stageId++;
	}

	public void ShowGemReward()
	{
		stageId++;
	}
}
