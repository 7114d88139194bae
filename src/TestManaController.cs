/*
 * Drives a mana controller by hand. Initialization gives it an empty BattleInfo and starts a turn.
 * Two button methods then apply the inspector values for max mana and current mana.
 */
using Mana.GameComponent.Battle.Controller;
using Mana.Model.Battle;
using UnityEngine;

public class TestManaController : global::Mana.Scene.TestSceneRoot {
	[SerializeField]
	private ManaController _manaController;
	[SerializeField]
	private int _setMana = 4;
	[SerializeField]
	private int _setMaxmana = 5;

	protected override void _Initialize ()
	{
		base._Initialize ();
		_manaController.Initialize(new BattleInfo());
		_manaController.TurnStart (true);
	}

	public void SetSelfMaxMana() {
		_manaController.SetSelfMaxMana(_setMaxmana);
	}

	public void SetSelfMana() {
		_manaController.SetSelfMana(_setMana);
	}
}
