/*
 * OnSend builds a minimal rank battle from two placeholder users and passes it to the result
 * sender created in _Initialize, so initialization must run first.
 */
using UnityEngine;
using Mana.Model.Battle;

public class TestDelayResult : global::Mana.Scene.SceneRoot
{
	private BattleResultSender sender;
	protected override void _Initialize()
	{
		sender = new BattleResultSender();
	}

	public void OnSend()
	{
		var self = BattleUser.Create(0, new Side(0, 0), null, null);
		// Only the self user is given a guardian, built from an empty master model.
		self.SetGuardian(new Guardian(new Mana.Model.MasterData.GuardianModel(), null, null));

		var op = BattleUser.Create(1, new Side(1, 1), null, null);
		var init = BattleInitParam.CreateBattleInitParam(
			self
			, op
			, self.Side
			, BattleType.RankBattle
			, 0
			, string.Empty
			, string.Empty
			, 0
			, string.Empty
			, AILogicType.Manual
			, 0
			, null
			, null
			, null
			, false);
		var battle = new BattleInfo();
		battle.InitializeBattleDataByBattleInitParam(init, null);

		sender.StartResultSeq (battle, true, System.DateTime.Now);
	}
}
