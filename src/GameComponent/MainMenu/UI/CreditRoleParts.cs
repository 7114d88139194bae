/*
 * Credit role block: SetRole fills in its heading, and each AddName call spawns a new name row
 * under _baseTransform, so the names appear in the order they were added.
 */
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI
{
	public class CreditRoleParts : MonoBehaviour
	{
		public void SetRole(string roleText)
		{
			this._roleText.text = roleText;
		}

		public void AddName(string nameText)
		{
			CreditNameParts creditNameParts = CommonUITools.SpawnPrefab<CreditNameParts>(this._namePartsPrefab, this._baseTransform, true);
			creditNameParts.SetName(nameText);
		}

		[SerializeField]
		private Text _roleText;

		[SerializeField]
		private GameObject _namePartsPrefab;

		[SerializeField]
		private Transform _baseTransform;
	}
}
