/*
 * Two data holders for the arena screens, each with readonly fields set once in its constructor
 * and no logic of its own. The landing view's parameters hand the back-button action to the base
 * class and keep the point transition and the footer's show trigger. The reward info describes one
 * arena reward.
 */
using System;
using UnityEngine;
using DG.Tweening;

using Mana.Framework;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.Modal;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.Arena;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.GameComponent.Arena.Controller.ViewController
{
	public class ArenaLandingViewControllerParam : ArenaViewControllerParamBase
	{
		public readonly ArenaPointTransition pointTransition;
		public readonly ArenaMainFooter.AnimationTrigger footerShowTrigger;

		/// <summary>
		/// onBackButtonClicked goes to the base class unchanged, and no argument is checked for
		/// null.
		/// </summary>
		public ArenaLandingViewControllerParam(ArenaPointTransition pointTransition,
												ArenaMainFooter.AnimationTrigger footerShowTrigger,
												Action onBackButtonClicked)
											: base(onBackButtonClicked)
		{
			this.pointTransition = pointTransition;
			this.footerShowTrigger = footerShowTrigger;
		}
	}

	/// <summary>
	/// One arena reward as type, id and count, plus card info and a new flag; nothing here checks
	/// these against each other.
	/// </summary>
	public class ArenaRewardInfo
	{
		public readonly RewardType rewardType;
		public readonly uint id;
		public readonly int num;

		public readonly CardInfo cardInfo;
		public readonly bool isNew;

		public ArenaRewardInfo(RewardType rewardType, uint id, int num, CardInfo cardInfo, bool isNew)
		{
			this.rewardType = rewardType;
			this.id = id;
			this.num = num;
			this.cardInfo = cardInfo;
			this.isNew = isNew;
		}
	}
}
