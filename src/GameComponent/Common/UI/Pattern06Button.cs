/*
 * PatternButton with four extra animator states for select and remove, each played with no
 * callbacks.
 */
namespace Mana.GameComponent.Common.UI
{
	using TeldaRel;
	using Mana.GameComponent.Common.Sound;
	using UnityEngine;
	using UnityEngine.EventSystems;

	public class Pattern06Button : PatternButton
	{
		/// <summary>
		/// These names are serialized, so inspector values override the defaults. An empty name
		/// makes the matching Goto method do nothing, because PlayButtonAnimation skips it.
		/// </summary>
		[SerializeField]
		private string _selectState = "Select";

		[SerializeField]
		private string _removeState = "Remove";

		[SerializeField]
		private string _selectedState = "Selected";

		[SerializeField]
		private string _removedState = "Removed";

		public void GotoSelectState()
		{
			PlayButtonAnimation(_selectState, null, null);
		}

		public void GotoRemoveState()
		{
			PlayButtonAnimation(_removeState, null, null);
		}

		public void GotoSelectedState()
		{
			PlayButtonAnimation(_selectedState, null, null);
		}

		public void GotoRemovedState()
		{
			PlayButtonAnimation(_removedState, null, null);
		}
	}
}
