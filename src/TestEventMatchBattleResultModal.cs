/*
 * DebugShow and DebugShowDown each create an event match battle result modal from the prefab under
 * baseTransform. Their bodies are identical, and DebugShowUpTripleElimination is empty.
 */
using Mana.GameComponent.Battle.UI.Result;
using Mana.GameComponent.Common.UI;
using UnityEngine;

public class TestEventMatchBattleResultModal : global::Mana.Scene.SceneRoot
{
	public GameObject prefab;
	public Transform baseTransform;

	public void DebugShow()
	{
		var result =
			ModalWindow.CreateModal<EventMatchBattleResultModal>
			(
				prefab,
				baseTransform
			);
		var f = result;
	}

	public void DebugShowDown()
	{
		var result =
			ModalWindow.CreateModal<EventMatchBattleResultModal>
			(
				prefab,
				baseTransform
			);
		var f = result;
	}

	public void DebugShowUpTripleElimination()
	{
	}
}
