using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using UnityEngine;

/// <summary>
/// Holder scene for the colosseum main contents, which needs only the touch guard.
/// </summary>
public class TestColosseumMainContentsContainer : MonoBehaviour
{
	void Awake()
	{
		// Created in Awake so the manager exists before any other object's Start runs.
		TouchGuardManager.CreateInstance();
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
