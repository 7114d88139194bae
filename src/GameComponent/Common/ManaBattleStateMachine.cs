using System.Collections.Generic;

namespace Mana.GameComponent.Common
{
    /// <summary>
    /// A state machine that also carries a lookup table from a finished phase name to the phase
    /// that follows it.
    /// </summary>
    public class ManaBattleStateMachine : ManaStateMachine
    {
        /// <summary>
        /// For key to value, Key is previous state name , Value is next state name
        /// </summary>
        public Dictionary<string, string> PreviousPhaseToNextPhaseMap { get; private set; }

        public void Initialize(Dictionary<string, string> previousPhaseToNextPhaseMap)
        {
            // The map is stored before base initialization, so states initialized there can
            // already read it.
            PreviousPhaseToNextPhaseMap = previousPhaseToNextPhaseMap;

            base.Initialize();
        }
    }
}
