/*
 * Mirrors the device battery on a fill bar and a charging marker. It syncs once at Start and then
 * every three seconds until this component is destroyed.
 */
using System;
using Mana.Library;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.Battery
{
	public class BatteryDisplayer : GameBehaviour {

		[SerializeField]
		Image _barImage;

		[SerializeField]
		GameObject _chargingObject;

		void Start () {
		    _SyncBatteryLevel();
			Observable.Interval(TimeSpan.FromSeconds(3))
				.Subscribe(_ =>
				{
					_SyncBatteryLevel();
				})
				.AddTo(this);
		}

		void _SyncBatteryLevel()
		{
			var batteryLevel = BatteryManager.GetBatteryLevel();
			// The level is read as a 0 to 100 percentage, so a level of 50 gives a fillAmount of
			// 0.5.
			_barImage.fillAmount = batteryLevel / 100.0f;

			var status = BatteryManager.GetBatteryStatus();
			_chargingObject.SetActive(status == BatteryManager.State.Charging);
		}


	}
}
