using UnityEngine;

namespace Mana
{
    /// <summary>
    /// The subsystems a debug log line is tagged with.
    /// </summary>
    public enum LogTags
    {
        AssetBundle,
        AssetBundleCommon,
        AssetBundleLoader
    }

    /// <summary>
    /// Tagged debug log; lines go to the engine's log in debug builds.
    /// </summary>
    public static class Log
    {
        public static void Debug(LogTags tag, object message)
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                UnityEngine.Debug.Log("[" + tag + "] " + message);
            }
        }
    }
}
