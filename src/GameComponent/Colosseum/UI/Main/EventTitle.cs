/*
 * Component holding serialized text fields for an event's name, rank name, term and term suffix,
 * with a SetData entry taking a user event match record.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.Colosseum.EventMatch;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Main
{
	public class EventTitle : GameBehaviour
	{
		[SerializeField]
		private Text _eventNameText;

		[SerializeField]
		private Text _rankNameText;

		[SerializeField]
		private Text _termText;

		[SerializeField]
		private Text _termSuffixText;

		public void SetData(UserEventMatch userEventMatch)
		{
		}
	}
}
