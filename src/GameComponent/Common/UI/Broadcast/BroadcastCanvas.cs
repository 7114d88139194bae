/*
 * Exposes the broadcast menu button and modal window assigned in the inspector as read-only
 * properties, so other code reaches both through this one component.
 */
using Mana.GameComponent.Common.UI.Modal;
using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;

namespace Mana.GameComponent.Common.UI.Broadcast
{
    public class BroadcastCanvas : GameBehaviour
    {
        [SerializeField]
        private BroadcastMenuButton _broadcastMenuButton;
        [SerializeField]
        private BroadcastMenuModalWindow _broadcastMenuModalWindow;

        #region Properties

        public BroadcastMenuButton MenuButton
        { get { return _broadcastMenuButton; } }

        public BroadcastMenuModalWindow MenuModalWindow
        { get { return _broadcastMenuModalWindow; } }
        #endregion
    }
}
