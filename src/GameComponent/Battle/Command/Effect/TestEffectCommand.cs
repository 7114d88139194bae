/*
 * A battle view command whose coroutine only waits. ViewExecute starts a one-shot timer through
 * WaitForTime, then yields once per frame until the timer's Elapsed handler sets isFinished.
 */
using System.Collections;
using Mana.GameComponent.Battle;
using Mana.Model.Battle.Command;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.Effect
{
	public class TestEffectCommand : Mana.GameComponent.Battle.Command.ViewCommandBase
	{
		bool isFinished = false;

		public TestEffectCommand(
			LogicResultDataBase resultData,
			BattleUI battleUI
		) : base(resultData, battleUI) {
		}

		public void WaitForTime(double time)
		{
			var dontDestroyTimer = new System.Timers.Timer(time);
			dontDestroyTimer.Elapsed += (object source, System.Timers.ElapsedEventArgs e) => {
				isFinished = true;
			};
			// With AutoReset false the timer fires once, after an interval in milliseconds, so the
			// 2000 passed below means two seconds.
			dontDestroyTimer.AutoReset = false;
			dontDestroyTimer.Enabled = true;
			dontDestroyTimer.Start();
		}

		public override IEnumerator ViewExecute()
		{
			WaitForTime(2000);

			while (isFinished == false)
			{
				yield return null;
			}

			yield break;
		}
	}
}
