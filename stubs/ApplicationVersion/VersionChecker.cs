// Stand-in for the ApplicationVersion plugin: tells whether the app's version changed since it was last recorded in the preferences.
namespace ApplicationVersion
{
    public interface IVersionAccessor
    {
        /// <summary>The running app's version.</summary>
        string CurrentVersion { get; }
    }

    /// <summary>The running app's version as the engine reports it.</summary>
    public class VersionAccessor : IVersionAccessor
    {
        public string CurrentVersion
        {
            get { return UnityEngine.Application.version; }
        }
    }

    public class VersionChecker
    {
        private const string Key = "ApplicationVersion.RecordedVersion";

        private readonly IVersionAccessor _accessor;
        private readonly PreferenceAccessor.IPreferenceAccessor _preferences;

        public VersionChecker(IVersionAccessor accessor, PreferenceAccessor.IPreferenceAccessor preferences)
        {
            _accessor = accessor;
            _preferences = preferences;
        }

        /// <summary>Whether the recorded version differs from the running one (true when none was recorded).</summary>
        public bool IsChanged
        {
            get { return _preferences.GetString(Key, null) != _accessor.CurrentVersion; }
        }

        /// <summary>Records the running version.</summary>
        public void Updated()
        {
            _preferences.SetString(Key, _accessor.CurrentVersion);
            _preferences.Save();
        }

        /// <summary>Forgets the recorded version, so the next check reports a change.</summary>
        public void Clear()
        {
            _preferences.DeleteKey(Key);
            _preferences.Save();
        }
    }
}
