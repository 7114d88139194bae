/*
 * Wraps the DeAL audio project as a singleton that caches channels by name and reference-counts
 * banks by name. LoadBank registers a bank on its first request, starts a coroutine that waits for
 * it to load, and counts every request. UnloadBank undoes one request and unloads the bank when
 * none remain. GetBank, IsBankLoaded and Play see only banks registered through LoadBank, so a
 * bank that exists in the project but was never requested is treated as absent. LoadBankAsync
 * offers the same load as an observable that emits the bank once it is available.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;

using TeldaRel;
using TeldaRel.DeAL;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Common.Sound
{
    public class DeALAudio : Singleton<DeALAudio>
    {
        /// <summary>
        /// Holds registered banks by name. An entry exists from the first LoadBank until its count
        /// falls to zero or UnloadAllBank runs.
        /// </summary>
        private Dictionary<string, AudioBankInfo> banksAlreadyLoaded
        = new Dictionary<string, AudioBankInfo>();

        private Dictionary<string, DeALAudioChannel> channelDictionary = new Dictionary<string, DeALAudioChannel>();

        #region プロパティ

        /// <summary>
        /// Bank情報
        /// </summary>
        private class AudioBankInfo
        {
            /// <summary>
            /// 管理名.
            /// </summary>
            public string Name = string.Empty;

            /// <summary>
            /// Load 数 オーバー呼び出し対策.
            /// </summary>
            public int LoadCount = 0;

            /// <summary>
            /// 実BANK.
            /// </summary>
            public AudioBank Bank { get { return TeldaRel.DeAL.AudioControlManager.AudioProject.GetBank(Name); } }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// 指定したチャンネルを取得.
        /// </summary>
        /// <param name="channelName">指定するチャンネルのpath.</param>
        /// <returns>指定するチャンネル.</returns>
        public DeALAudioChannel GetChannel(string channelName)
        {
            DeALAudioChannel ret = null;
            // Each channel name is created and initialized once, and later requests for that name
            // get the cached channel.
            if( !channelDictionary.TryGetValue( channelName, out ret ) )
            {
                ret = new DeALAudioChannel(channelName);
                ret.Initialized();
                channelDictionary[channelName] = ret;
            }
            return ret;
        }

        /// <summary>
        /// BGM Channel 取得.
        /// </summary>
        /// <returns>BGM Channel.</returns>
        public DeALAudioChannel GetBGMChannel()
        {
            return GetChannel( "BGM" );
        }

        /// <summary>
        /// SE Channel 取得.
        /// </summary>
        /// <returns>SE Channel.</returns>
        public DeALAudioChannel GetSEChannel()
        {
            return GetChannel( "SE" );
        }

        /// <summary>
        /// Polls once per frame with no timeout, so the enumerator never finishes if the bank never
        /// becomes available.
        /// </summary>
        private IEnumerator WaitForLoadBank( string bankName )
        {
            while( !IsBankLoaded( bankName ) )
            {
                yield return null;
            }
        }

        /// <summary>
        /// Loads bank with callback.
        /// </summary>
        /// <returns>The bank with callback.</returns>
        /// <param name="bankName">Bank name.</param>
        public IObservable<AudioBank> LoadBankAsync( string bankName )
        {
            // LoadBank runs at call time, so every call adds a load count that needs a matching
            // UnloadBank, even when the bank is already available.
            var bank = LoadBank( bankName );
            if( IsBankLoaded( bankName ) )
            {
                return Observable.Return( bank );
            }
            // The bank is not yet available, so completion waits for the polling enumerator, then
            // the bank is looked up again by name and emitted.
            return Observable.ToObservable(WaitForLoadBank( bankName ))
                .Select(_ => GetBank( bankName ));
        }

        private IEnumerator InternalLoadBankTask( string bankName )
        {
            AudioBank bank = AudioControlManager.AudioProject.GetBank(bankName);
            // Waiting happens only when the bank starts in the Null status; in any other status
            // the coroutine ends at once.
            if( bank.Status == AudioPartStatus.Null )
            {
                while( bank.Status != AudioPartStatus.Loaded )
                {
                    yield return null;
                }
                AudioControlManager.AudioProject.GetBank(bankName);
            }
            yield break;
        }

        /// <summary>
        /// 指定するバンクを取得.
        /// </summary>
        /// <returns>The bank.</returns>
        /// <param name="bankName">指定するバンクのpath.</param>
        public AudioBank LoadBank( string bankName )
        {
            if( string.IsNullOrEmpty( bankName ) )
            {
                return null;
            }

            if( !AudioControlManager.IsAudioProjectAvailable )
            {
                return null;
            }

            AudioBankInfo info = new AudioBankInfo();
            // TryGetValue sets info to null for an unregistered name, and the check below uses
            // that to detect a first request.
            banksAlreadyLoaded.TryGetValue( bankName, out info );
            if( info == null )
            {
                info = new AudioBankInfo();
                info.Name = bankName;
                // Registration happens before loading finishes, so GetBank can already return a
                // bank whose IsAvailable is still false.
                banksAlreadyLoaded.Add( bankName, info );

                // ロードの実行および非同期ロードの完了を待つ.
                StartCoroutine( InternalLoadBankTask( bankName ) );
            }

            // ロード回数をカウント.
            ++info.LoadCount;
            return info.Bank;
        }

        /// <summary>
        /// Unloads bank by name.
        /// </summary>
        /// <param name="bankName">Bank name.</param>
        public void UnloadBank( string bankName )
        {
            if( string.IsNullOrEmpty( bankName ) )
            {
                return;
            }

            // Unregistered names are ignored, so extra UnloadBank calls do nothing once the entry
            // has been removed.
            if( banksAlreadyLoaded.ContainsKey( bankName ) )
            {
                AudioBankInfo info = banksAlreadyLoaded[bankName];
                // Example: two LoadBank calls followed by one UnloadBank leave LoadCount at 1 and
                // the bank still loaded.
                --info.LoadCount;

                if( info.LoadCount <= 0 )
                {
                    info.Bank.Unload();
                    banksAlreadyLoaded.Remove( bankName );
                }
            }
        }

        /// <summary>
        /// Voiceのバンクをアンロードします.
        /// </summary>
        /// <param name="charaId">キャラID.</param>
        public void UnloadVoiceBank( int charaId )
        {
            // GetVoiceBankName returns null for every id, so UnloadBank returns at its empty-name
            // check.
            string bankName = GetVoiceBankName(charaId);
            UnloadBank(bankName);
        }

        /// <summary>
        /// 読み込んだ全てのbankをアンロードします.
        /// </summary>
        public void UnloadAllBank()
        {
            // Unloads every registered bank whatever its remaining count, so later UnloadBank
            // calls for those names are ignored.
            foreach( AudioBankInfo bankInfo in banksAlreadyLoaded.Values )
            {
                bankInfo.Bank.Unload();
            }
            banksAlreadyLoaded.Clear();
        }

        /// <summary>
        /// ロード済みのバンクを取得する.
        /// </summary>
        /// <returns>ロード済みの場合バンクが返る/未ロードやロードエラーの場合nullが返る.</returns>
        /// <param name="bankName">取得したいバンク名.</param>
        public AudioBank GetBank( string bankName )
        {
            AudioBankInfo info = null;
            banksAlreadyLoaded.TryGetValue( bankName, out info );
            // The bank is fetched from the project through AudioBankInfo.Bank on each call, not
            // cached.
            return (info != null) ? info.Bank : null;
        }

        /// <summary>
        /// 指定したバンクがロードされているかどうか.
        /// </summary>
        /// <returns><c>true</c>, if bank loaded was ised, <c>false</c> otherwise.</returns>
        /// <param name="bankName">指定したバンクのパス.</param>
        public bool IsBankLoaded( string bankName )
        {
            AudioBank bank = GetBank( bankName );
            return (bank != null) ? bank.IsAvailable : false;
        }

        /// <summary>
        /// デバッグ用 文字列出力.
        /// </summary>
        public void Dump()
        {
            // dump
            string dump = string.Empty;

            // Builds a listing of the number of registered banks and each name, one per line.
            dump += "----------";
    		dump += "---------------------------------------\n";
            dump += "total " + banksAlreadyLoaded.Count + " banks loaded.\n";
            foreach( AudioBankInfo info in banksAlreadyLoaded.Values )
            {
                dump += info.Name + "\n";
            }
            dump += "---------------------------------------\n";
        }

        /// <summary>
        /// 指定するサウンドイベントを再生.
        /// </summary>
        /// <param name="bankName">指定するバンクのpath.</param>
        /// <param name="soundEventName">サウンドイベント名.</param>
        /// <param name="finishCallback">再生完了Handler.</param>
        public AudioEvent Play( string bankName, string soundEventName, Action<PlayCompletedAudioNotice> finishCallback = null )
        {
            // Returns null for an empty name, an unregistered bank or a bank not yet available.
            // The coroutines in GameAudioManager wait on IsBankLoaded before calling this.
            if( string.IsNullOrEmpty( bankName ) || string.IsNullOrEmpty( soundEventName ) )
            {
                return null;
            }

            // バンクチェック.
            AudioBank bank = GetBank( bankName );
            if( bank == null )
            {
                return null;
            }

            // イベントチェック使用可能な状態ではないので再生できない.
            if( !bank.IsAvailable )
            {
                return null;
            }

            return bank.PlayEvent(soundEventName, finishCallback);
        }

        /// <summary>
        /// 指定するセリフを再生.
        /// </summary>
        /// <param name="situationId">指定場面のID.</param>
        /// <param name="charaId">指定キャラID.</param>
        /// <param name="finishCallback">再生完了Handler.</param>
        public AudioEvent PlayVoice( int situationId, int charaId, Action<PlayCompletedAudioNotice> finishCallback = null )
        {
            //PRで声が出ないキャラがでるため、セリフ再生は行わない

            return null;
        }

        /// <summary>
        /// Gets the name of the voice bank.
        /// </summary>
        /// <returns>The voice bank name.</returns>
        /// <param name="charaId">キャラID.</param>
        public string GetVoiceBankName( int charaId )
        {
            return null;
        }
        #endregion メソッド
    }
}
