/*
 * Starts the battle scene by stopping the current BGM and driving the child ManaBattleStateMachine
 * from "init" with a next-phase map. The normal map runs opening, guardian deployment and the
 * opening hand before dueling. The debug map is chosen when DebugConfig skips the start sequence,
 * and it uses debug phases for those steps instead. Both maps then share the same beginning, main
 * and ending cycle.
 */
using TeldaRel;

namespace Mana.Scene {
    using System.Diagnostics;
    using System.Collections.Generic;

    using Mana.GameComponent.Common;
    using Mana.GameComponent.Common.Sound;
    using Mana.GameComponent.Battle.DebugState;
    using Mana.GameComponent.ManaDebug;

    /// <summary>
    /// バトルシーンのルート
    /// </summary>
    public class BattleRoot : SceneRoot
    {
        /// <summary>
        /// Each key is a phase and its value is the phase entered next. "ending" leads back to
        /// "beginning", so turns repeat and the map has no final phase.
        /// </summary>
        private readonly Dictionary<string, string> _previousPhaseTonextPhaseMap = new Dictionary<string, string> {
            { "init", "opening" },
            { "opening", "deployingGuardians" },
            { "deployingGuardians", "giveOpeningHand" },
            { "giveOpeningHand", "dueling" },
            { "dueling", "beginning" },
            { "beginning", "main" },
            { "main", "ending" },
            { "ending", "beginning" },
        };
        /// <summary>
        /// Same shape as the normal map, but the steps from init up to dueling use debug phase
        /// names. From "beginning" onward it is identical to the normal map.
        /// </summary>
        private readonly Dictionary<string, string> _debugPreviousPhaseTonextPhaseMap = new Dictionary<string, string> {
            { "init", "debugOpening" },
            { "debugOpening", "debugDeployingGuardians" },
            { "debugDeployingGuardians", "debugGiveOpeningHand" },
            { "debugGiveOpeningHand", "debugDueling" },
            { "debugDueling", "beginning" },
            { "beginning", "main" },
            { "main", "ending" },
            { "ending", "beginning" },
        };

        protected override void _EarlyInitialize()
        {
        }

        protected override void _Initialize()
        {
            base._Initialize();

            // バトルの開始直前に BGM 停止
            Singleton<GameAudioManager>.Instance.StopCurrentBGM();

			var battleStateMachine = GetComponentInChildren<ManaBattleStateMachine>();
			// Fails with a message when no child state machine exists, before Initialize or Goto
			// is called on it.
			MANA_ASSERT.IsNotNull(battleStateMachine, "Battle scene state machine component isn't set to BattleControler gameObject.");
            // The same DebugConfig check decides which map is used here and whether the debug
            // state components are added.
            if (DebugConfig.IsSkipBattleStartSequence())
            {
                battleStateMachine.Initialize(_debugPreviousPhaseTonextPhaseMap);
            }
            else
            {
                battleStateMachine.Initialize(_previousPhaseTonextPhaseMap);
            }
			battleStateMachine.Goto("init");
        }

        /// <summary>
        /// The Conditional attributes mean calls to this method are compiled in only when DEBUG or
        /// DEBUG_MENU_ENABLED is defined.
        /// </summary>
        [Conditional("DEBUG")]
        [Conditional("DEBUG_MENU_ENABLED")]
        private void _AddDebugStateComponents()
        {
            if (DebugConfig.IsSkipBattleStartSequence())
            {
	            // Adds the four debug state components whose names match the debug phases in the
	            // debug map.
	            this.gameObject.AddComponent<BattleStateDebugOpening>();
	            this.gameObject.AddComponent<BattleStateDebugDeployingGuardians>();
	            this.gameObject.AddComponent<BattleStateDebugGiveOpeningHand>();
	            this.gameObject.AddComponent<BattleStateDebugDueling>();
            }
        }
    }
}
