using System;
using Mana.Model.MasterData;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI
{
	/// <summary>
	/// 誘導モーダル: a window that invites the player elsewhere (rank match, an episode, a web page, the gacha) with
	/// the master data's two texts and a character's or a description's picture. Yes and No are told by events; what
	/// they lead to is the controller's business.
	/// </summary>
	public class InductionModalWindow : ModalWindow
	{
		[SerializeField]
		private Text _mainText;

		[SerializeField]
		private Text _subText;

		[SerializeField]
		private RawImage _characterImage;

		public event Action onYesButtonClicked = () => {};

		public event Action onNoButtonClicked = () => {};

		/// <summary>
		/// The model shown last.
		/// </summary>
		public InductionModalModel InductionModel { get; private set; }

		/// <summary>
		/// Fills the texts and the picture from the model, then opens.
		/// </summary>
		public void Show(InductionModalModel inductionModel)
		{
			InductionModel = inductionModel;
			if (_mainText != null)
			{
				_mainText.text = inductionModel.Text1;
			}
			if (_subText != null)
			{
				_subText.text = inductionModel.Text2;
			}
			if (_characterImage != null && inductionModel.CharacterId != 0)
			{
				_characterImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterStage, inductionModel.CharacterId);
			}
			Show();
		}

		public void ClickYesButton()
		{
			onYesButtonClicked();
		}

		public void ClickNoButton()
		{
			onNoButtonClicked();
		}
	}
}
