/*
 * Domain event that carries a gem count; the constructor sets the value, and it is read-only
 * outside the class.
 */
using MIDEFEN.DomainEvents;
using UnityEngine;

namespace Mana.GameComponent.Common
{
    /// <summary>
    /// ジェム数変化時に通知されるイベント
    /// </summary>
    public class GemChangedEvent : IDomainEvent
    {
        public GemChangedEvent(int gemNum)
        {
            GemNum = gemNum;
        }

        public int GemNum { get; private set; }
    }
}
