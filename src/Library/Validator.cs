/*
 * Guard checks that throw MissingComponentException, naming the GameObject and the required type,
 * when no component of type T is found in the searched scope; on success they return nothing.
 */
using UnityEngine;

namespace Mana.Library
{
	public class Validator
	{
		public Validator()
		{
		}

		public static void HasComponent<T>(GameObject gameObject) where T : Component
		{
			if (gameObject.GetComponent<T>() == null) {
				throw new MissingComponentException(gameObject.name + " requires component: " + typeof(T).Name + "!");
			}
		}

		public static void HasComponentInChildren<T>(GameObject gameObject) where T : Component
		{
			if (gameObject.GetComponentInChildren<T>() == null) {
				throw new MissingComponentException(gameObject.name + " requires component: " + typeof(T).Name + " at least one in its children!");
			}
		}

		/// <summary>
		/// Only direct children count here, because iterating a Transform yields its immediate
		/// children, so unlike GetComponentInChildren the object itself and deeper descendants are
		/// skipped.
		/// </summary>
		public static void HasComponentInItsOwnChildren<T>(GameObject gameObject) where T : Component
		{
			foreach (Transform trans in gameObject.transform) {
				if (trans.gameObject.GetComponent<T>() != null) {
					return;
				}
			}
			throw new MissingComponentException(gameObject.name + " requires component: " + typeof(T).Name + " at least one in its own children!");
		}
	}
}
