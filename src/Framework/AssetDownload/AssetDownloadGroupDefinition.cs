namespace Mana.Framework.AssetDownload
{
    /// <summary>
    /// The asset groups the title downloads, as the patterns that match their bundle paths.
    /// </summary>
    public static class AssetDownloadGroupDefinition
    {
        public enum AssetGroups
        {
            All,
            OpeningMovie,
            PreTutorial
        }

        public static string[] GetAssetGroupStrings(AssetGroups group)
        {
            switch (group)
            {
                case AssetGroups.OpeningMovie:
                    return new[] { "^Movie/Opening" };
                case AssetGroups.PreTutorial:
                    return new[] { "^Common/", "^Tutorial/", "^Sound/" };
                default:
                    return new[] { ".*" };
            }
        }
    }
}
