/*
 * Creates a view command invoker on start, queues one test effect command with an empty callback,
 * and advances the invoker every frame.
 */
using UnityEngine;

using Mana.Model.Battle.Command;
using Mana.GameComponent.Battle.Command.Effect;

public class TestViewCommandInvoker : MonoBehaviour
{
	ViewCommandInvoker _invoker;

	public void Start()
	{
		_invoker = new ViewCommandInvoker();

		AddCommand();
	}

	public void Update()
	{
		_invoker.Update();
	}

	public void AddCommand()
	{
		var command = new TestEffectCommand(null, null);
		_invoker.AddCommand(command, () => { });
	}
}
