/*
 * Generic per-type singleton for scene objects. Instance finds the first T in the scene on demand,
 * calls _Initialize on it when caching it, and returns null when none exists. OnDestroy calls
 * Destroy on the cached instance and clears it, so the next access searches the scene again.
 */
using UnityEngine;

namespace Mana.GameComponent.Common
{
	/// <summary>
	/// 非要求状態ではnullを返すがシーンが遷移するタイプのシングルトンクラス。
	/// シーンオブジェクト向き。
	/// </summary>
	public class SceneSingleton<T> : TeldaRel.GameBehaviour where T : SceneSingleton<T>
	{
		private static T _instance;

		/// <summary>
		/// シングルトン
		/// </summary>
		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					// シーン上にない場合はnull返して正常な動作させる 
					_instance = GameObject.FindObjectOfType<T>();

					if (_instance != null)
					{
						_instance._Initialize();
					}
				}
				return _instance;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (_instance != null)
			{
				_instance.Destroy();
			}

			_instance = (T)null;
		}

		protected virtual void _Initialize()
		{
		}

		protected virtual void Destroy()
		{
		}
	}

}
