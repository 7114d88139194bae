/*
 * Raises onPointerUp when a pointer is released over this object.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.Chat
{
    public class ChatCloseTouchHandler : GameBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        public event Action onPointerUp = () => { };

        public void OnPointerUp(PointerEventData eventData)
		{
			onPointerUp();
		}

		/// <summary>
		/// This handler is kept because Unity's event system sends pointer-up only to objects that
		/// also handle pointer-down.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			//PointerUp時のみ対応なのでDown時はスルー
		}
    }
}
