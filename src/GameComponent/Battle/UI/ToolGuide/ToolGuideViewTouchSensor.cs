/*
 * Acts as a game button that refuses uGUI raycasts wherever IgnoreTouchRectTransformRange covers
 * the touch point, so touches there reach whatever lies beneath instead of this button; with no
 * range set, every point counts as a hit.
 */
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.ToolGuide
{
    public class ToolGuideViewTouchSensor : UIGameButton, ICanvasRaycastFilter
    {
        //--------------------------------------------------------------------------
        // PROPERTYS
        //--------------------------------------------------------------------------
        public RectTransform IgnoreTouchRectTransformRange { get; set; }

        /// <summary>
        /// uGUI calls this for each raycast against this graphic; returning false makes the event
        /// system skip this button at that point.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            if (IgnoreTouchRectTransformRange != null)
            {
                var isOpenDetailView = RectTransformUtility.RectangleContainsScreenPoint(IgnoreTouchRectTransformRange, screenPoint, eventCamera);
                return !isOpenDetailView;
            }
            return true;
        }

        public GameObject CachedGameObject {
            get {
                if (this._gameObject == null)
                {
                    this._gameObject = gameObject;
                }
                return this._gameObject;
            }
        }

        private GameObject _gameObject;
    }
}
