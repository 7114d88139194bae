using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Modal
{
	/// <summary>
	/// Explains one thing with a title, a body text and an image; the close button hides it.
	/// </summary>
	public class CommonDescriptionModalWindow : ModalWindow
	{
		[SerializeField]
		private Text _titleText;

		[SerializeField]
		private Text _bodyText;

		[SerializeField]
		private RawImage _image;

		[SerializeField]
		private Button _closeButton;

		public override void Initialize()
		{
			base.Initialize();
			_closeButton.onClick.AddListener(Hide);
		}

		public void Show(string title, string body, Texture image)
		{
			_titleText.text = title;
			_bodyText.text = body;
			_image.texture = image;
			base.Show();
		}
	}
}
