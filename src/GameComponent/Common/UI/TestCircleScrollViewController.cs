/*
 * Start initializes the inspector-assigned circle scroll view, passing null for both of its
 * Initialize arguments.
 */
using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Common.UI {
	public class TestCircleScrollViewController : GameBehaviour {
		public CircleScrollView circleScrollView;
		// Use this for initialization
		void Start () {
			circleScrollView.Initialize (null, null);
		}
	}
}
