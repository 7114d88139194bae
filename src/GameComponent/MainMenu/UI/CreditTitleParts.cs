/*
 * Credit section heading component that writes the title text into its label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI
{
	public class CreditTitleParts : MonoBehaviour
	{
		public void SetTitle(string titleText)
		{
			this._titleText.text = titleText;
		}

		[SerializeField]
		private Text _titleText;
	}
}
