/*
 * Runs the asset download screen: it shows rotating tips and a progress bar while asset bundles
 * download, then raises onDownloadCompleted. Initialize must run before Show, because Show and the
 * progress updates use the cached bar transform and the initialized tips. Show first asks for the
 * total download size, then runs one of two download chains: a plain group download when the
 * tutorial is done, or an opening-movie download, movie playback and pre-tutorial download
 * otherwise. The byte fields carry progress across every download run, so the bar keeps climbing
 * when one chain runs several downloads. Completion waits on two flags, movie finished and
 * download finished, and only the later of the two raises the event.
 */
using System;
using System.Runtime.CompilerServices;
using TeldaRel;
using Mana.Framework.AssetDownload;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Common.Movie;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.Sound;
using Mana.Model.AnalysisLog;
using Mana.Setting;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Model;
using Mana.Service;
namespace Mana.GameComponent.Title.Container
{
	public class AssetDownloadContainer : GameBehaviour
	{
		private const string _MOVIE_TOUCH_GUARD_KEY = "MOVIE";
		private const string _MOVIE_WATCHED_FLAG_KEY = "HAS_MOVIE_WATCHED";
		[SerializeField]
		private Text _downloadedPercentageText;
		[SerializeField]
		private Text _downloadedProgressBytesText;
		[SerializeField]
		private Image _progressBarImage;
		[SerializeField]
		private TipsContainer _tipsContainer;
		[SerializeField]
		private GameObject _fullScreenMoviePrefab;
		private CompositeDisposable _subscriptions = new CompositeDisposable();
		private RectTransform _progressBarRectTransform;
		public event Action onDownloadCompleted = delegate
		{
		};
		private bool _isFinishedMovie;
		private bool _isDownloadCompleted;
		/// <summary>
		/// Bytes from download runs that have already completed; the current run's bytes are added
		/// on top so the bar does not drop back when a new run starts.
		/// </summary>
		private ulong _allAssetTotalDownloadedBytes;
		/// <summary>
		/// Set once the size check returns; until then it is 0, which _UpdateProgress shows as 0%.
		/// </summary>
		private ulong _allAssetTotalBytes;
		private bool _isTutorialCompleted;
		public void Initialize(bool isTutorialCompleted)
		{
			this._progressBarRectTransform = this._progressBarImage.rectTransform;
			this._tipsContainer.Initialize();
			this._isTutorialCompleted = isTutorialCompleted;
		}
		public void Show(string[] assetGroupStrings)
		{
			AnalysisLogManager.Enqueue<AnalysisLog_ASSET_DL>(AnalysisLog_ASSET_DL.Create(AnalysisLog_ASSET_DL.ProgressType.START));
			AnalysisLogManager.SendQueued();
			base.CachedGameObject.SetActive(true);
			this._tipsContainer.Show();
			IObservable<Unit> assetDownloadObservable;
			if (this._isTutorialCompleted)
			{
				assetDownloadObservable = this._AssetDownload(assetGroupStrings);
			}
			else
			{
				assetDownloadObservable = this._PreTutorialAssetDownload();
			}
			// With the tutorial done no movie plays, so the movie gate starts open; otherwise
			// _PlayOpeningMovie opens it later.
			this._isFinishedMovie = this._isTutorialCompleted;
			// Shows completed runs plus the current run, and folds the run in when it completes;
			// e.g. a first run finishing at 30 MB makes the total 30, and a second run reporting 5
			// MB then shows 35 MB.
			this._subscriptions.Add(GameSingleton<AssetDownloadManager>.Instance.ConditionAsObservable.DistinctUntilChanged<AssetDownloadManager.DownloadCondition>().Subscribe(delegate(AssetDownloadManager.DownloadCondition progress)
			{
				this._UpdateProgress(this._allAssetTotalBytes, this._allAssetTotalDownloadedBytes + progress.TotalDownloadedAssetBundleBytes);
				if (progress.Completed)
				{
					this._allAssetTotalDownloadedBytes += progress.TotalDownloadedAssetBundleBytes;
				}
			}));
			// The download observable built above only starts through SelectMany, so no download
			// begins before the total size has been stored.
			this._subscriptions.Add(new CheckDownloadSizeService(assetGroupStrings).Execute().RethrowIfSakashoException<ulong>().ShowDialogIfGameException(ExceptionDialogType.Retry).Do(delegate(ulong size)
			{
				this._allAssetTotalBytes = size;
			}).SelectMany((ulong _) => assetDownloadObservable).Subscribe(delegate(Unit _)
			{
				// The flag must be set before the call, since _OnDownloadCompleted returns early
				// unless both flags are true.
				this._isDownloadCompleted = true;
				this._OnDownloadCompleted();
			}));
		}
		public void Hide()
		{
			this._subscriptions.Dispose();
			base.CachedGameObject.SetActive(false);
		}
		private void OnDestroy()
		{
			this._subscriptions.Dispose();
		}
		/// <summary>
		/// Called both when the download ends and when the movie ends; only the second caller
		/// passes both checks and finishes the screen.
		/// </summary>
		private void _OnDownloadCompleted()
		{
			if (!this._isFinishedMovie)
			{
				return;
			}
			if (!this._isDownloadCompleted)
			{
				return;
			}
			AnalysisLogManager.Enqueue<AnalysisLog_ASSET_DL>(AnalysisLog_ASSET_DL.Create(AnalysisLog_ASSET_DL.ProgressType.DONE));
			AnalysisLogManager.SendQueued();
			this._tipsContainer.StopAutoSwipe();
			this.onDownloadCompleted();
		}
		/// <summary>
		/// Downloads only the opening-movie group, saves the movie file under the connecting
		/// overlay, starts the movie and then chains the pre-tutorial download; the movie's end is
		/// tracked separately through onEndMovie.
		/// </summary>
		private IObservable<Unit> _PreTutorialAssetDownload()
		{
			string[] preTutorialAssetGroupStrings = AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.OpeningMovie);
			return GameSingleton<AssetDownloadManager>.Instance.StartDownload(preTutorialAssetGroupStrings).OnErrorRetry(delegate(GameFatalDiskFullException ex)
			{
			}, Config.ASSET_BUNDLE_DOWNLOAD_RETRY_NUM).ShowDialogIfGameException(ExceptionDialogType.Retry).ShowDialogIfGameFatalException(ExceptionDialogType.Quit).UsingConnectingOverlayWith<Unit, Unit>((Unit _) => GameSingleton<AssetDownloadManager>.Instance.SaveMovieFileFromAssetBundle()).Do(delegate(Unit _)
			{
				this._PlayOpeningMovie();
			}).SelectMany((Unit _) => this._AssetDownload(AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.PreTutorial)));
		}
		/// <summary>
		/// A size-capped retry handles disk-full errors on the download itself, and the bar is
		/// forced to 100% before the save step. The later retry on GameException re-subscribes the
		/// whole chain above it, so a failed save repeats the download too.
		/// </summary>
		private IObservable<Unit> _AssetDownload(string[] assetGroupStrings)
		{
			return GameSingleton<AssetDownloadManager>.Instance.StartDownload(assetGroupStrings).RethrowIfSakashoException<Unit>().OnErrorRetry(delegate(GameFatalDiskFullException ex)
			{
			}, Config.ASSET_BUNDLE_DOWNLOAD_RETRY_NUM).ShowDialogIfGameException(ExceptionDialogType.Retry).ShowDialogIfGameFatalException(ExceptionDialogType.Quit).DoOnCompleted(new Action(this._CompleteProgress)).UsingConnectingOverlayWith<Unit, Unit>((Unit _) => this._SaveAudioAndMovieFiles()).RethrowIfSakashoException<Unit>().OnErrorRetry(delegate(GameException ex)
			{
			}, Config.ASSET_BUNDLE_DOWNLOAD_RETRY_NUM).ShowDialogIfGameException(ExceptionDialogType.Retry).ShowDialogIfGameFatalException(ExceptionDialogType.Quit);
		}
		private IObservable<Unit> _SaveAudioAndMovieFiles()
		{
			// Saves the audio file first, then the movie file, one after the other.
			return Observable.ReturnUnit().SelectMany(GameSingleton<AssetDownloadManager>.Instance.SaveAudioFileFromAssetBundle()).SelectMany((Unit _) => GameSingleton<AssetDownloadManager>.Instance.SaveMovieFileFromAssetBundle());
		}
		private void _PlayOpeningMovie()
		{
			AnalysisLogManager.Enqueue<AnalysisLog_ASSET_DL>(AnalysisLog_ASSET_DL.Create(AnalysisLog_ASSET_DL.ProgressType.MOVIE));
			AnalysisLogManager.SendQueued();
			Action onEndMovie = delegate
			{
				this._isFinishedMovie = true;
				this._OnDownloadCompleted();
			};
			// A movie watched on an earlier run is skipped, and the gate opens at once.
			if (PreferenceAccessor.PreferenceAccessor.Instance.HasKey("HAS_MOVIE_WATCHED"))
			{
				onEndMovie();
			}
			else
			{
				// Music, touch effects and touch input are suspended for playback; the end
				// callback undoes each one, releasing the guard with the same "MOVIE" key.
				GameAudioManager.Instance.StopCurrentBGM();
				GameSingleton<TouchEffectManager>.Instance.enabled = false;
				GameSingleton<TouchGuardManager>.Instance.Guard("MOVIE");
				FullScreenMovie fullScreenMovie = CommonUITools.SpawnPrefab<FullScreenMovie>(this._fullScreenMoviePrefab, this.CachedTransform, true);
				// The folder depends on the language, e.g. a language string "en" would give
				// "Movie_en/OpeningMovie.mp4".
				string text = "Movie_" + GameSingleton<LocalizationManager>.Instance.GetCurrentLanguageString();
				fullScreenMovie.Initialize(text + "/OpeningMovie.mp4");
				fullScreenMovie.Play(delegate
				{
					GameAudioManager.Instance.PlayBGM(GameAudioManager.BankType.BGM_Bundle, "bgm_maintitle", null, true);
					GameSingleton<TouchEffectManager>.Instance.enabled = true;
					GameSingleton<TouchGuardManager>.Instance.Clear("MOVIE");
					// Stored so later runs take the skip branch above.
					PreferenceAccessor.PreferenceAccessor.Instance.SetBool("HAS_MOVIE_WATCHED", true);
					onEndMovie();
				});
			}
		}
		/// <summary>
		/// Clamps downloaded bytes to the total and uses 0 when the total is 0. For example,
		/// 3,000,000 of 12,000,000 bytes gives 0.25: the text shows 25, the KB label "2,929/11,718"
		/// (each floored after dividing by 1024), and the bar's x scale is 0.25.
		/// </summary>
		private void _UpdateProgress(ulong totalAssetBundleBytes, ulong totalDownloadedAssetBundleBytes)
		{
			if (totalDownloadedAssetBundleBytes > totalAssetBundleBytes)
			{
				totalDownloadedAssetBundleBytes = totalAssetBundleBytes;
			}
			float num = (totalAssetBundleBytes != 0uL) ? ((float)totalDownloadedAssetBundleBytes / (float)totalAssetBundleBytes) : 0f;
			this._downloadedPercentageText.text = GameSingleton<LocalizationManager>.Instance.GetText("TITLE_ASSET_DOWNLOAD_DOWNLOAD_PARCENTAGE_TEXT", new object[]
			{
				Math.Floor((double)(num * 100f))
			});
			this._downloadedProgressBytesText.text = string.Format("{0:#,0}/{1:#,0}", Math.Floor((double)((float)totalDownloadedAssetBundleBytes / 1024f)), Math.Floor((double)((float)totalAssetBundleBytes / 1024f)));
			this._progressBarRectTransform.localScale = new Vector2(num, this._progressBarRectTransform.localScale.y);
		}
		/// <summary>
		/// Fills the bar to 100% even if the reported bytes fell short of the total.
		/// </summary>
		private void _CompleteProgress()
		{
			this._UpdateProgress(this._allAssetTotalBytes, this._allAssetTotalBytes);
		}
	}
}
