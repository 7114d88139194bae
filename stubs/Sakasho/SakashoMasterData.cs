// Stand-in for the Sakasho game server SDK: the master data the server publishes (its tables and their version), read
// from a folder: one JSON file a table, "<table class full name>.json", holding the list of its rows (each an object of
// field name to value), and "version.txt" holding the version. The folder is the server's setting (Folder, else the
// SAKASHO_MASTER_PATH environment variable); nothing is made up.
using System.Collections.Generic;
using System.IO;

public static class SakashoMasterData
{
    public const string VersionFileName = "version.txt";

    /// <summary>The folder the master data is served from; null when the server has none set.</summary>
    public static string Folder { get; set; } = System.Environment.GetEnvironmentVariable("SAKASHO_MASTER_PATH");

    /// <summary>
    /// Answers {"version": the folder's version (null when it names none), "masters": {name: [rows]}} for the named
    /// tables; a table the folder holds no file of answers no rows. A server with no master folder answers
    /// COMMON_ERROR_BAD_REQUEST.
    /// </summary>
    public static SakashoAPICallContext GetMasters(string[] names, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            if (string.IsNullOrEmpty(Folder) || !Directory.Exists(Folder))
            {
                throw new SakashoServerError(SakashoErrorId.COMMON_ERROR_BAD_REQUEST, "{\"detail\":\"no master data folder\"}");
            }
            var masters = new Dictionary<string, object>();
            foreach (var name in names)
            {
                var file = Path.Combine(Folder, name + ".json");
                masters[name] = File.Exists(file) ? MiniJSON.Json.Deserialize(File.ReadAllText(file)) : new List<object>();
            }
            var versionFile = Path.Combine(Folder, VersionFileName);
            return new Dictionary<string, object>
            {
                ["version"] = File.Exists(versionFile) ? File.ReadAllText(versionFile).Trim() : null,
                ["masters"] = masters,
            };
        }, onSuccess, onError);
    }
}
