/*
 * Credit row component that writes one name into its label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI
{
	public class CreditNameParts : MonoBehaviour
	{
		public void SetName(string nameText)
		{
			this._nameText.text = nameText;
		}

		[SerializeField]
		private Text _nameText;
	}
}
