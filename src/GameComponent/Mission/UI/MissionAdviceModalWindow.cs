/*
 * Shows a mission advice popup with a comment and a character texture loaded by id. The _active
 * flag makes both Show and Hide idempotent.
 */
using UnityEngine;
using Mana.Model;
using Mana.GameComponent.Common.UI;
using UnityEngine.UI;
using Mana.Resource;
using MIDEFEN.Repository;

namespace Mana.GameComponent.Mission.UI
{
	public class MissionAdviceModalWindow : ModalWindow
	{
		[SerializeField] RawImage _characterImage;
		[SerializeField] Text _commentText;

		bool _active;

		/// <summary>
		/// アドバイスを見るモーダルを表示する
		/// </summary>
		/// <param name="comment">表示するアドバイス</param>
		/// <param name="characterId">表示するキャラID</param>
		public new void Show(string comment, uint characterId)
		{
			// 2重表示を防ぐ
			if(_active)
			{
				return;
			}
			_active = true;

			// 概要文
			_commentText.text = comment;

			// キャラ画像
			var texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterStage, characterId);
			_characterImage.texture = texture;

			base.Show();
		}

		/// <summary>
		/// モーダルを非表示にする
		/// </summary>
		public override void Hide()
		{
			if(!_active)
			{
				return;
			}
			_active = false;

			base.Hide();
		}
	}
}
