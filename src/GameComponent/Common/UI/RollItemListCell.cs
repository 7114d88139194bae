/*
 * One selectable row of a pull-down list, holding an id and its display text. OnClick raises
 * onClick with the cell itself, which the pull-down window stores as its pending choice.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI
{
	public class RollItemListCell : GameBehaviour, IRollItemListCell
	{
		[SerializeField] Text _itemCellName;


		public event System.Action<IRollItemListCell> onClick = a => { };


		public uint Id { get; private set; }

		public string Text { get { return _itemCellName.text; } }
		

		public void Initialize(uint id, string text)
		{
			Id = id;
			_itemCellName.text = text;
		}

		public void OnClick()
		{
            onClick( this );
		}

	}
}
