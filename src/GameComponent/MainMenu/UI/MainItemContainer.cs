using Mana.Framework.GameComponent;
using UnityEngine;

namespace Mana.GameComponent.MainMenu.UI
{
	/// <summary>
	/// The main items of the main menu (story, casual, colosseum, arena) with their sub items; the
	/// story item leads to the event episode set in the scene, if any.
	/// </summary>
	public class MainItemContainer : GameBehaviour
	{
		[SerializeField] private uint _storyEpisodeId;

		private SubItem[] _subItems = new SubItem[0];

		/// <summary>
		/// The story episode the story item opens; 0 opens the story scene's top.
		/// </summary>
		public uint StoryEpisodeId
		{
			get { return _storyEpisodeId; }
		}

		public void Initilize()
		{
			_subItems = GetComponentsInChildren<SubItem>(true);
		}

		/// <summary>
		/// Folds every opened sub item back.
		/// </summary>
		public void RestoreAnimation()
		{
			foreach (var subItem in _subItems)
			{
				subItem.OnToggle(false);
			}
		}
	}
}
