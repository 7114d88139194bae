/*
 * Destroys its GameObject once the scaled frame time added up since Start exceeds _lifeTimeSec,
 * which defaults to 1.2 seconds.
 */
using UnityEngine;

namespace Mana.GameComponent.Common
{
	public class KillObjectAfterTime : GameBehaviour 
	{
		private float _elapsedTime;

		[SerializeField]
		public float _lifeTimeSec = 1.2f;

		void Start () 
		{
			_elapsedTime = 0;
		}

		void Update () 
		{
			_elapsedTime += Time.deltaTime;

			// 規定時間が経過したら消える
			if (_elapsedTime > _lifeTimeSec) {
				Destroy(gameObject);
			}
		}
	}
}
