// Stand-in for the PreferenceAccessor plugin (typed player preferences): a thin layer over UnityEngine.PlayerPrefs.
namespace PreferenceAccessor
{
    public interface IPreferenceAccessor
    {
        bool HasKey(string key);
        bool GetBool(string key, bool defaultValue = false);
        void SetBool(string key, bool value);
        int GetInt(string key, int defaultValue = 0);
        void SetInt(string key, int value);
        float GetFloat(string key, float defaultValue = 0f);
        void SetFloat(string key, float value);
        string GetString(string key, string defaultValue = "");
        void SetString(string key, string value);
        void DeleteKey(string key);
        void Delete(string key);
        void DeleteAll();
        void Save();
    }

    public class PreferenceAccessor : IPreferenceAccessor
    {
        private static readonly PreferenceAccessor s_instance = new PreferenceAccessor();

        public static PreferenceAccessor Instance
        {
            get { return s_instance; }
        }

        public bool HasKey(string key)
        {
            return UnityEngine.PlayerPrefs.HasKey(key);
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            return UnityEngine.PlayerPrefs.HasKey(key) ? UnityEngine.PlayerPrefs.GetInt(key) != 0 : defaultValue;
        }

        public void SetBool(string key, bool value)
        {
            UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            UnityEngine.PlayerPrefs.SetInt(key, value);
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            return UnityEngine.PlayerPrefs.GetFloat(key, defaultValue);
        }

        public void SetFloat(string key, float value)
        {
            UnityEngine.PlayerPrefs.SetFloat(key, value);
        }

        public string GetString(string key, string defaultValue = "")
        {
            return UnityEngine.PlayerPrefs.GetString(key, defaultValue);
        }

        public void SetString(string key, string value)
        {
            UnityEngine.PlayerPrefs.SetString(key, value);
        }

        public void DeleteKey(string key)
        {
            UnityEngine.PlayerPrefs.DeleteKey(key);
        }

        public void Delete(string key)
        {
            UnityEngine.PlayerPrefs.DeleteKey(key);
        }

        public void DeleteAll()
        {
            UnityEngine.PlayerPrefs.DeleteAll();
        }

        public void Save()
        {
            UnityEngine.PlayerPrefs.Save();
        }
    }
}
