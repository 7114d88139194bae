/*
 * Modal announcing a newly released world: the caller sets the world name, which is inserted into
 * a localized message, and the next button closes the modal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Mana.GameComponent.Common.UI;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Story.UI.Modal
{
    /// <summary>
    /// ワールド解放時にメッセージを表示するモーダル.
    /// </summary>
    public class ReleaseWorldModalWindow : ModalWindow
    {
        [SerializeField]
        Text _messageText;
            
        #region Public Functions

        public void SetReleaseWorldName(string releaseWorldName)
        {
            var message = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_STORY_WORLD_RELEASED", releaseWorldName);
            _messageText.text = message;
        }
        
        #endregion

        public void ClickNextButton()
        {
            // Hide comes from the ModalWindow base.
            Hide();
        }
    }
}
