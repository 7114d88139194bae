/*
 * Plays the gacha result card animation three times, waiting for a skip click between plays. Play
 * starts the coroutine by its string name. Each round plays the container's animation, then yields
 * frames until the skip handler sets the local flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mana;
using Mana.Framework.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Gacha.UI;

namespace Mana.Scene {
	public class TestGachaRoot : TestSceneRoot {

		public int CardRarity { get; set; }
		public bool RankupEffect { get; set; }

		[SerializeField] private GachaMovieSkip					_gachaMovieSkip;
		[SerializeField] private GachaMovieResultCardDetailContainer _gachaMovieResultCardDetailContainer;

		public void Play() {
			StartCoroutine("StartGachaResultAnimation");
		}

		public IEnumerator StartGachaResultAnimation( )
		{
			// The card and its alliance are spawned before the first opening plays.
			_gachaMovieResultCardDetailContainer.Initialize();
			bool touch = false;
			_gachaMovieSkip.onClick = delegate() {
				touch = true;
			};
			for ( int i = 0; i < 3; ++i )
			{
				// CardRarity is shifted down by one, so a rarity of 3 is passed as 2.
				_gachaMovieResultCardDetailContainer.Play( CardRarity-1, true );
				while ( !touch )
				{
					yield return null;
				}
				touch = false;
			}
		}
	}
}
