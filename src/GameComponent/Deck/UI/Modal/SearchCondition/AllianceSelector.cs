/*
 * Holds an alliance id set in the inspector and exposes it read-only for search conditions.
 */
using UnityEngine;

namespace Mana.GameComponent.Deck.UI.Modal.SearchCondition
{
    public class AllianceSelector : GameBehaviour
    {
        [SerializeField]
        private uint _allianceId;

        public uint AllianceId
        {
            get { return _allianceId; }
        }
    }    
}
