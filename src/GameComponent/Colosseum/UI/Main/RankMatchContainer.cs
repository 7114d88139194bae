/*
 * Fills the rank match panel from a model, rank order, rate text and optional banner, and switches
 * between open and coming-soon views. SetData hides either the rank container (ELO-rate matches)
 * or the rate text and reward button (other matches), and never reactivates them. SetStarCount
 * re-shows the rank container. SwitchToOpen plays FadeIn on the AnimatorHandler cached in Start,
 * so it must not run before Start.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using Mana.Model.MasterData;
using Mana.Resource;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Main
{
	public class RankMatchContainer : GameBehaviour
	{
		/// <summary>
		/// FadeIn's name is the trigger string SwitchToOpen plays.
		/// </summary>
		private enum AnimTrigger
		{
			FadeIn,
			Disabled
		}

		[SerializeField]
		private GameObject _contentsContainer;

		[SerializeField]
		private GameObject _commingSoonContainer;

		[SerializeField]
		private GameObject _termBg;

		[SerializeField]
		private TextLocalization _descriptionText;

		[SerializeField]
		private TextLocalization _ruleText;

		[SerializeField]
		private TextLocalization _rankingCountText;

		[SerializeField]
		private TextLocalization _rateCountText;

		[SerializeField]
		private GameObject _rankCountContainer;

		[SerializeField]
		private GameObject _rateNumTextContainer;

		[SerializeField]
		private TextLocalization _starCountText;

		[SerializeField]
		private GameObject _rankMatchRewardButton;

		[SerializeField]
		private GameObject _bannerButton;

		[SerializeField]
		private RawImage _bannerImage;

		private AnimatorHandler _animatorHandler;

		private void Start()
		{
			this._animatorHandler = base.GetComponent<AnimatorHandler>();
		}

		public void SetData(RankMatchModel rankMatchModel, string rankOrder, string ratePt, BannerModel bannerModel)
		{
			this._descriptionText.SetValue(new string[]
			{
				rankMatchModel.Description
			});
			this._ruleText.SetValue(new string[]
			{
				rankMatchModel.Rule
			});
			this._rankingCountText.SetValue(new string[]
			{
				rankOrder
			});
			this._rateCountText.SetValue(new string[]
			{
				ratePt
			});
			// A null banner hides the banner button. Otherwise the localized texture at the
			// banner's ImagePath is loaded into it.
			if (bannerModel == null)
			{
				this._bannerButton.SetActive(false);
			}
			else
			{
				this._bannerButton.SetActive(true);
				this._bannerImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadLocalizedTexture<Texture>(ResourceManager.TextureType.Banner, bannerModel.ImagePath);
			}
			if (rankMatchModel.IsELORateRankMatch())
			{
				this._rankCountContainer.SetActive(false);
			}
			else
			{
				this._rateNumTextContainer.SetActive(false);
				this._rankMatchRewardButton.SetActive(false);
			}
		}

		/// <summary>
		/// Activates the rank container unconditionally, so calling it after SetData for an ELO
		/// match reverses SetData's hiding.
		/// </summary>
		public void SetStarCount(uint numStar)
		{
			this._rankCountContainer.SetActive(true);
			this._starCountText.SetValue(new string[]
			{
				numStar.ToString()
			});
		}

		public void SwitchToOpen()
		{
			this._animatorHandler.Play(RankMatchContainer.AnimTrigger.FadeIn.ToString(), false);
		}

		/// <summary>
		/// Toggles objects directly with no animation.
		/// </summary>
		public void SwitchToCommingSoon()
		{
			this._contentsContainer.SetActive(false);
			this._termBg.SetActive(false);
			this._commingSoonContainer.SetActive(true);
		}
	}
}
