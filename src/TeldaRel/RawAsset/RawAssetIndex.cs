using System.Collections.Generic;

namespace TeldaRel.RawAsset
{
	/// <summary>
	/// The list of raw assets: each asset name (with its language variant, if it has one) and the file it is
	/// stored in.
	/// </summary>
	public class RawAssetIndex
	{
		private readonly Dictionary<string, string> fileNames;

		public RawAssetIndex(IDictionary<string, string> fileNames)
		{
			this.fileNames = new Dictionary<string, string>(fileNames);
		}

		public IEnumerable<string> FileNames
		{
			get { return fileNames.Values; }
		}

		public static string Key(string assetName, string variant)
		{
			return string.IsNullOrEmpty(variant) ? assetName : assetName + "." + variant;
		}

		public string GetFileName(string assetName, string variant)
		{
			string fileName;
			return fileNames.TryGetValue(Key(assetName, variant), out fileName) ? fileName : null;
		}
	}
}
