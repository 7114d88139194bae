/*
 * Start creates a record keeper from an empty string and puts three actions into it in order: a
 * mulligan, an attack and a card draw.
 */
using UnityEngine;
using Mana.GameComponent.Battle.Record;

public class TestRecordKeeper : MonoBehaviour
{
	RecordKeeper _rk;

	// Use this for initialization
	void Start ()
	{
		_rk = new RecordKeeper(string.Empty);

		_rk.Put(RecordKeeper.ActionType.DoMulligan, 1);
		_rk.Put(RecordKeeper.ActionType.Attack, 1, 2, 3, new Mana.Model.Battle.BattleTargetInfo());
		_rk.Put(RecordKeeper.ActionType.DrawCard, 1, 2);
	}
}
