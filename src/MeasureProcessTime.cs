/*
 * Times 1000 prefab instantiations by reading the real-time clock around a loop in a coroutine
 * that ends without yielding, so all calls run within Start's frame.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Instantiate prefabの調査
/// </summary>
public class MeasureProcessTime : MonoBehaviour {

	public GameObject prefab;
	private readonly int _loopCount = 1000;

	// Use this for initialization
	private void Start () {
		GameObject _go = null;
		
		StartCoroutine(Measure(() => {
			// The captured instance is destroyed before each new one, so only the latest copy
			// stays alive.
			if(_go != null) {
				GameObject.Destroy(_go);
				_go = null;
			}
			_go = Instantiate(prefab);
		}));
	}

	private IEnumerator Measure(System.Action method) {
		float check_time = Time.realtimeSinceStartup;
		
		for(int i = 0 ; i < _loopCount ; ++i) {
			method();
		}
		
		// Elapsed seconds for all iterations.
		check_time = Time.realtimeSinceStartup - check_time;
		
		yield break;
	}
}
