/*
 * Adds a debug menu to the scenario scene for launching any scenario animation or scenario story
 * stage directly. SetupDebugData loads both lists and turns them into item strings. The two
 * buttons set _debugState, and _DrawDebugMenuOnGUI then draws the matching scroll list. Picking an
 * item switches to the Scenario scene with a ScenarioSceneParam, and back returns to the inherited
 * menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common;
using Mana.Model.SceneParameter;
using Mana.Repository.MasterData;
using Mana.Service.Story;
using Mana.Model.MasterData;
using Mana.Model.Story;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
	public class ScenarioSceneDebug : CommonSceneDebug
	{
		enum ScenarioDebugState
		{
			None,
			Scenario,
			Story,
		}
		
		private ScenarioDebugState _debugState;

		private List<ScenarioAnimationModel> _scenarioAnimationList;
		/// <summary>
		/// Holds one entry per distinct AnimationId as its string form; it stays empty until
		/// SetupDebugData runs.
		/// </summary>
		private string[] _scenarioAnmationItemArray = new string[]{};
		private List<StoryStage> _scenarioStageList;
		private string[] _scenarioStageItemArray = new string[]{};
		
		/// <summary>
		/// Widens buttons by ten percent, so a base width of 100 gives 110.
		/// </summary>
		protected override float _GetButtonW()
		{
			return base._GetButtonW() * 1.1f;
		}

		protected override void SetupDebugMenu()
		{
			base.SetupDebugMenu();
			AddLabel("Scenario Menu");
			AddButton("Select\nScenario", ()=>
			{
				_debugState = ScenarioDebugState.Scenario;
			});
			AddButton("Select\nStory", ()=>
			{
				_debugState = ScenarioDebugState.Story;
			});
		}
		
		protected override SceneDebug.Alignment _GetDebugButtonAlignment()
		{
			return SceneDebug.Alignment.TopRight;
		}
		
		protected override void SetupDebugData()
		{
			base.SetupDebugData();
			var scenarioAnimationRepository = new ScenarioAnimationRepository(MasterContextMap.Default);
			_scenarioAnimationList = scenarioAnimationRepository.CreateAll();
			// Grouping collapses rows that share an AnimationId, so each ID is listed once.
			_scenarioAnmationItemArray = _scenarioAnimationList.GroupBy(scenario => scenario.AnimationId).Select(group => group.Key.ToString()).ToArray();
			var storyListService = new StoryListService ();
			_scenarioStageList = storyListService.CreateStageList (StageType.Scenario);
			// Built from the same list in the same order, so item i always names stage i.
			_scenarioStageItemArray = _scenarioStageList.Select (stage => _CreateScenarioStageItem (stage)).ToArray();
		}

		private string _CreateScenarioStageItem(StoryStage storyStage)
		{
			// For example, a cleared stage with ID 12 and name Forest gives "12:Forest [Cleared]".
			var str = storyStage.StageModel.ID + ":" + storyStage.StageModel.Name;
			if (storyStage.IsCleared ()) {
				str += " [Cleared]";
			}
			return str;
		}

		protected override void _DrawDebugMenuOnGUI()
		{
			switch (_debugState)
			{
			case ScenarioDebugState.Scenario:
				_DrawScenarioAnimationList(() =>
					{
						_debugState = ScenarioDebugState.None;
					});
				break;
			case ScenarioDebugState.Story:
				_DrawScenarioStageList(() =>
					{
						_debugState = ScenarioDebugState.None;
					});
				break;
			default:
				base._DrawDebugMenuOnGUI();
				break;
			}
		}
		
		private void _DrawScenarioAnimationList(System.Action backCallback)
		{
			_DrawScrollView(_scenarioAnmationItemArray, (index)=>
			{
				SwitchDebugWindow(false);
				
				if(index >= 0 && index < _scenarioAnmationItemArray.Length)
				{
					// The item text came from AnimationId.ToString, so parsing it recovers the ID;
					// an animation launch passes no stage.
					var id = uint.Parse (_scenarioAnmationItemArray[index]);
					var param = new ScenarioSceneParam(id, null);
					SceneSwitcher.SwitchScene(Scenes.Scenario, param);
				}
			}, backCallback);
		}

		private void _DrawScenarioStageList(System.Action backCallback)
		{
			_DrawScrollView(_scenarioStageItemArray, (index)=>
				{
					SwitchDebugWindow(false);
					
					// The bound is checked against the stage list, which lines up one-to-one with
					// the item array; the stage itself is passed along with its ID.
					if(index >= 0 && index < _scenarioStageList.Count)
					{
						var stage = _scenarioStageList[index];
						var param = new ScenarioSceneParam(stage.StageModel.ID, stage);
						SceneSwitcher.SwitchScene(Scenes.Scenario, param);
					}
				}, backCallback);
		}
	}
}
