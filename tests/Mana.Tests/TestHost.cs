using System.Runtime.CompilerServices;

namespace Mana.Tests
{
    /// <summary>
    /// The test runs keep their device data (PlayerPrefs, caches) in a folder of their own, apart from the start's and
    /// from other runs; its temporary cache and the servers' folders lie beside it.
    /// </summary>
    internal static class TestHost
    {
        [ModuleInitializer]
        internal static void Initialize()
        {
            System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mana-tests-" + System.Guid.NewGuid().ToString("N"), "persistent"));
        }
    }
}
