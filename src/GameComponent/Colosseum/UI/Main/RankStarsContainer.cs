/*
 * Lays out a row of rank stars. Indices below numStars are lit, indices from numStars up to
 * maxStars are unlit, and indices at or beyond maxStars are hidden.
 */
using Mana.GameComponent.Colosseum.Helper;
using Mana.GameComponent.Common.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Colosseum.UI.Main
{
	public class RankStarsContainer : GameBehaviour
	{
		[SerializeField]
		private List<RankStar> _rankStarsList;

		/// <summary>
		/// Example with five stars, numStars 2 and maxStars 4: on, on, off, off, hidden. Since the
		/// lit check comes first, a numStars above maxStars lights stars past maxStars.
		/// </summary>
		public void SetData(uint numStars, uint maxStars)
		{
			for (int i = 0; i < this._rankStarsList.Count; i++)
			{
				RankStar rankStar = this._rankStarsList[i];
				if (i < numStars)
				{
					rankStar.TurnOn();
				}
				else
				{
					if (i >= maxStars)
					{
						rankStar.Hide();
					}
					else
					{
						rankStar.TurnOff();
					}
				}
			}
		}
	}
}
