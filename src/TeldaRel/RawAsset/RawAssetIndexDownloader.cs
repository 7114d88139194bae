/*
 * Reads the index file from the server folder, unscrambles it with the crypter and parses it as a
 * JSON object. Each entry becomes a key-to-file-name pair in a new RawAssetIndex. The work runs in
 * Defer, so each subscription reads the file again. A missing file gives NotFound, and JSON that
 * is not an object gives ResponseError.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UniRx;

namespace TeldaRel.RawAsset
{
    /// <summary>
    /// Fetches the raw asset index (a scrambled JSON object of key, RawAssetIndex.Key, to file name) from
    /// the server folder.
    /// </summary>
    public class RawAssetIndexDownloader
    {
        public class Result
        {
            public RawAssetIndex RawAssetIndex { get; internal set; }
            public string BaseUrl { get; internal set; }
        }

        private readonly string _indexName;
        private readonly ICrypter _crypter;

        public RawAssetIndexDownloader(string indexName, string versionJsonName, ICrypter crypter)
        {
            _indexName = indexName;
            _crypter = crypter;
        }

        public IObservable<Result> Download()
        {
            return Observable.Defer(() =>
            {
                string indexPath = Path.Combine(RawAssetSettings.ServerFolder, _indexName);
                if (!File.Exists(indexPath))
                {
                    return Observable.Throw<Result>(new TeldaRelException(TeldaRelErrorType.NotFound, "raw asset index not on the server: " + _indexName));
                }
                // The crypter must hold the key the file was scrambled with. The unscrambled bytes
                // are decoded as UTF-8 before parsing.
                string json = Encoding.UTF8.GetString(_crypter.Decrypt(File.ReadAllBytes(indexPath)));
                IDictionary parsed = MiniJSON.Json.Deserialize(json) as IDictionary;
                if (parsed == null)
                {
                    return Observable.Throw<Result>(new TeldaRelException(TeldaRelErrorType.ResponseError, "raw asset index is not a JSON object"));
                }
                Dictionary<string, string> fileNames = new Dictionary<string, string>();
                foreach (DictionaryEntry e in parsed)
                {
                    // Keys and values become strings through ToString, so a numeric value such as
                    // 12 becomes the file name "12".
                    fileNames[e.Key.ToString()] = e.Value.ToString();
                }
                return Observable.Return(new Result { RawAssetIndex = new RawAssetIndex(fileNames) });
            });
        }
    }
}
