/*
 * Retire choice dialog that shows an egg picture for the current win count and a fixed character
 * picture. It re-enables the retire button before opening. DisableRetireButton lets the caller
 * block repeated presses.
 */
using Mana.Model.PlayerData;
using Mana.Resource;
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Modal
{
    /// <inheritdoc />
    /// <summary>
    /// アリーナの優勝写真モーダルで「おやすみする」ボタンを押したときに登場するモーダル
    /// </summary>
    public class ArenaRetireSelectModalWindow : YesOrNoModalWindow
    {
        [SerializeField] private RawImage _eggImage;
        [SerializeField] private RawImage _characterImage;
        [SerializeField] private PatternButton _retireButton;

        /// <summary>
        /// Same texture ID for the character image on every Show, whatever the challenge is.
        /// </summary>
        private static readonly uint _CHARACTER_IMAGE_ID = 991001;
        
        public void Show(UserArenaChallengeModel userArenaChallengeModel)
        {
            // Enabled again on each Show, so a lock from an earlier DisableRetireButton is
            // cleared.
            _retireButton.SetButtonEnabled(true);

            // The win count is cast to uint and used as the egg texture ID, e.g. 5 wins loads
            // ArenaEgg texture 5.
            _eggImage.texture = ResourceManager.Instance.LoadTexture<Texture>(
                ResourceManager.TextureType.ArenaEgg,
                (uint)userArenaChallengeModel.WinCount);

            _characterImage.texture = ResourceManager.Instance.LoadTexture<Texture>(
                ResourceManager.TextureType.CharacterMedium,
                _CHARACTER_IMAGE_ID);
            
            base.Show();
        }

        /// <summary>
        /// 連打防止
        /// </summary>
        public void DisableRetireButton()
        {
            _retireButton.SetButtonEnabled(false);
        }
    }
}
