using UnityEngine;

namespace Mana.Library
{
	/// <summary>
	/// Keeps a serializable object in PlayerPrefs as its JSON text.
	/// </summary>
	public static class PlayerPrefsUtil
	{
		/// <summary>
		/// The stored object, or null when nothing is stored under the key.
		/// </summary>
		public static T GetObject<T>(string key) where T : class
		{
			if (!PlayerPrefs.HasKey(key))
			{
				return null;
			}
			return JsonUtility.FromJson<T>(PlayerPrefs.GetString(key));
		}

		public static void SetObject<T>(string key, T value)
		{
			PlayerPrefs.SetString(key, JsonUtility.ToJson(value));
			PlayerPrefs.Save();
		}
	}
}
