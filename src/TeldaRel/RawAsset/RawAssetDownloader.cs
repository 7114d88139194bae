/*
 * Copies the files the index lists from the server folder into the storage. The work runs inside
 * Defer, so nothing is read until subscription, and each subscription runs the whole pass again.
 */
using System;
using System.IO;
using UniRx;

namespace TeldaRel.RawAsset
{
    /// <summary>
    /// Copies every file the index names from the server folder into the storage, skipping files
    /// already stored with the same size.
    /// </summary>
    public class RawAssetDownloader
    {
        private readonly RawAssetIndex _index;
        private readonly RawAssetStorage _storage;

        public RawAssetDownloader(RawAssetIndex index, IRawAssetStorage storage, ICrypter crypter, Uri baseUrl)
        {
            _index = index;
            _storage = storage as RawAssetStorage;
        }

        public IObservable<Unit> DownloadAll()
        {
            return Observable.Defer(() =>
            {
                foreach (string fileName in _index.FileNames)
                {
                    string from = Path.Combine(RawAssetSettings.ServerFolder, fileName);
                    // The first listed file missing from the server ends the run with NotFound.
                    // Files handled before it stay written.
                    if (!File.Exists(from))
                    {
                        return Observable.Throw<Unit>(new TeldaRelException(TeldaRelErrorType.NotFound, "raw asset not on the server: " + fileName));
                    }
                    byte[] data = File.ReadAllBytes(from);
                    // Only byte counts are compared. For example, a stored file of 2048 bytes is
                    // kept when the server copy is also 2048 bytes, whatever its content.
                    if (_storage.Exists(fileName) && _storage.Read(fileName).Length == data.Length)
                    {
                        continue;
                    }
                    _storage.Write(fileName, data);
                }
                return Observable.ReturnUnit();
            });
        }
    }
}
