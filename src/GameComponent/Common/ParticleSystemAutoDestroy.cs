/*
 * Destroys its GameObject on the first Update in which every child ParticleSystem is stopped; if
 * none were found, All returns true and this happens at once. Subscribers to onDestroy are
 * notified from OnDestroy.
 */
using System.Linq;
using UnityEngine;
using System;

namespace Mana.GameComponent.Common
{
	public class ParticleSystemAutoDestroy : MonoBehaviour
	{
		private ParticleSystem[] _particleSystems;

		public event Action onDestroy;

		void Start()
		{
			_particleSystems = GetComponentsInChildren<ParticleSystem>();
		}

		void Update()
		{
			var isParticleSystemAlive = _particleSystems.All(ps => ps.isStopped);
			if(isParticleSystemAlive)
			{
				Destroy(gameObject);
			}
		}

		void OnDestroy()
		{
			if(onDestroy != null)
			{
				onDestroy();
			}
		}
	}
}
