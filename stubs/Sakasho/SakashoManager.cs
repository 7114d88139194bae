// Stand-in for the Sakasho game server SDK: SakashoManager, the SDK's host object in the scene. The in-memory server answers on the engine loop's frames with or without it.
using UnityEngine;

public class SakashoManager : MonoBehaviour
{
    public static SakashoManager Instance { get; private set; }

    /// <summary>Creates the host object once (kept across scenes) and returns it.</summary>
    public static SakashoManager CreateInstance()
    {
        if (Instance == null)
        {
            var host = new GameObject("SakashoManager");
            DontDestroyOnLoad(host);
            Instance = host.AddComponent<SakashoManager>();
        }
        return Instance;
    }
}
