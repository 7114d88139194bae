/*
 * A reward popup that shows the gem or dust thumbnail and name together with the reward count, and
 * hides itself on Next. SetRewardModel first hides every optional object, so when the window is
 * reused only the pieces for the current reward type are visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.Reward;
using Mana.Resource;
using Mana.Library;

namespace Mana.GameComponent.Common.UI.Reward
{
    public class GetItemRewardModalWindow : ModalWindow
    {
        [SerializeField] private GameObject _gemThumbImageObject = null;
        [SerializeField] private GameObject _dustThumbImageObject = null;

        [SerializeField] private GameObject _gemItemNameTextObject = null;
        [SerializeField] private GameObject _dustItemNameTextObject = null;

        [SerializeField] private GameObject _presentBoxTextObject = null;
        [SerializeField] private Text _itemNumText = null;


        public GetItemRewardModalWindow() : base()
        {
        }

        public void SetRewardModel(RewardModel rewardModel)
        {
            _HideAllItems();

            // Only Gem shows the present box text. A type other than Gem or Dust leaves every
            // picture and name hidden and shows only the count.
            switch(rewardModel.Type)
            {
                case RewardType.Gem:
                    _gemThumbImageObject.SetActive(true);
                    _gemItemNameTextObject.SetActive(true);
                    _presentBoxTextObject.SetActive(true);
                    break;
                
                case RewardType.Dust:
                    _dustThumbImageObject.SetActive(true);
                    _dustItemNameTextObject.SetActive(true);
                    break;
            }

            // Adds an "x" prefix to the count, so a RewardNum of 50 displays "x50".
            _itemNumText.text = string.Format("x{0}", rewardModel.RewardNum);
        }

        private void _HideAllItems()
        {
            _gemThumbImageObject.SetActive(false);
            _dustThumbImageObject.SetActive(false);

            _gemItemNameTextObject.SetActive(false);
            _dustItemNameTextObject.SetActive(false);
            _presentBoxTextObject.SetActive(false);
        }

        /// <summary>
        /// Only hides the window; no event is raised.
        /// </summary>
        public void ClickNextButton()
        {
            Hide();
        }
    }
}
