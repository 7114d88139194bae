/*
 * On scene initialization, queues one PVP start analysis log created from null and sends the queue
 * at once.
 */
using UnityEngine;

using Mana;
using Mana.Model.AnalysisLog;
using Mana.Model.Battle;

public class TestAnalysisLog : global::Mana.Scene.SceneRoot
{
	protected override void _Initialize()
	{
		var analysisLog = AnalysisLog_PVP_START.Create(null);
		AnalysisLogManager.Enqueue(analysisLog);
		AnalysisLogManager.SendQueued();
	}
}
