/*
 * Shows a store-review prompt and keeps in player preferences whether the user has reviewed and
 * which review conditions have already been used. The modal window is created on its first show
 * and then reused. Its review button marks the user as reviewed and opens the store URL from the
 * review service. Its feedback button also marks the user as reviewed and opens the opinion page
 * in a web view. ChangeAndSaveReviewDialogOpen compares the user profile flags with the stored
 * flags to tell whether a new condition has been met.
 */
using UnityEngine;
using Mana.GameComponent.Common.UI;
using System;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Service;
using UniRx;
using Mana.GameComponent.Common;

namespace Mana.GameComponent.MainMenu.Controller
{
    public class ReviewInductionController : GameBehaviour
    {
        /// <summary>
        /// モーダルウィンドウ表示位置
        /// </summary>
        [SerializeField]
        private Transform _modalBaseTransform;

        /// <summary>
        /// レビュー誘導モーダルウィンドウプレハブ
        /// </summary>
        [SerializeField]
        private GameObject _reviewInductionModalWindowPrefab;

        /// <summary>
        /// Created lazily by ShowReviewWindow and then kept, so the button handlers are attached
        /// only once.
        /// </summary>
        private ReviewInductionModalWindow _reviewInductionModalWindow;

        private SakashoWebView _webView = new SakashoWebView();

        public void Initialize()
        {

        }

        public void ShowReviewWindow()
        {
            if (_reviewInductionModalWindow == null)
            {
                _reviewInductionModalWindow = _CreateReviewModalWindow();
            }

            _reviewInductionModalWindow.Show();
        }

        public ReviewInductionModalWindow _CreateReviewModalWindow()
        {
            ReviewInductionModalWindow win =
                CommonUITools.SpawnPrefab<ReviewInductionModalWindow>(_reviewInductionModalWindowPrefab, _modalBaseTransform, true);

            // Handlers are attached before Initialize runs.
            win.onReviewClicked += GoToReview;
            win.onFeedbackClicked += GoToOpinion;
            win.Initialize();
            return win;
        }

        /// <summary>
        /// レビューへ
        /// </summary>
        public void GoToReview()
        {
            SetReviewed();
            OpenStorePage();
        }

        /// <summary>
        /// ご意見箱へ
        /// </summary>
        public void GoToOpinion()
        {
            // Sending feedback also counts as reviewed, so ChangeAndSaveReviewDialogOpen returns
            // false from then on.
            SetReviewed();
            _OpenWebView(SakashoGetSupportSiteUrlProcess.Target.Opinion);
        }

        public void OpenStorePage()
        {
            var reviewService = SceneSingleton<MainMenuSceneController>.Instance.ServiceManager.ReviewService;
            string url = reviewService.GetStoreUrl();
            Application.OpenURL(url);
        }

        /// <summary>
        /// Records each story, card or rank-up flag that is set in the user profile but not yet
        /// stored, and returns true if it recorded any. Example: story set and not stored, card set
        /// but already stored, rank-up unset; only story is recorded and the result is true, and a
        /// second call returns false.
        /// </summary>
        public bool ChangeAndSaveReviewDialogOpen()
        {
            if(HasReviewed())
            {
                return false;
            }

            bool changed = false;

            var userProfileService = SceneSingleton<MainMenuSceneController>.Instance.ServiceManager.UserProfileService;
            var userProfile = userProfileService.CreateCurrentUserProfile();

            if (!HasReviewDialogOpened(PlayerPreferenceKey.StoryConditionReviewOpened) && userProfile.UserProfileModel.ReviewStoryConditionFlg)
            {
                changed = true;
                SetReviewDialogOpened(PlayerPreferenceKey.StoryConditionReviewOpened);
            }
            if (!HasReviewDialogOpened(PlayerPreferenceKey.CardConditionReviewOpened) && userProfile.UserProfileModel.ReviewCardConditionFlg)
            {
                changed = true;
                SetReviewDialogOpened(PlayerPreferenceKey.CardConditionReviewOpened);
            }
            if (!HasReviewDialogOpened(PlayerPreferenceKey.RankupConditionReviewOpened) && userProfile.UserProfileModel.ReviewRankupConditionFlg)
            {
                changed = true;
                SetReviewDialogOpened(PlayerPreferenceKey.RankupConditionReviewOpened);
            }
            return changed;
        }

        /// <summary>
        /// Only the three condition keys are stored, each under its enum member name; any other key
        /// reads as false.
        /// </summary>
        public bool HasReviewDialogOpened(PlayerPreferenceKey key)
        {
            if (key == PlayerPreferenceKey.StoryConditionReviewOpened ||
                key == PlayerPreferenceKey.CardConditionReviewOpened ||
                key == PlayerPreferenceKey.RankupConditionReviewOpened)
            {
                var accessor = PreferenceAccessor.PreferenceAccessor.Instance;
                return accessor.GetBool(key.ToString(), false);
            }
            return false;
        }

        public bool HasReviewed()
        {
            var accessor = PreferenceAccessor.PreferenceAccessor.Instance;
            return accessor.GetBool(PlayerPreferenceKey.StoreReviewed.ToString(), false);
        }

        /// <summary>
        /// The subscription is disposed together with this component through AddTo.
        /// </summary>
        private void _OpenWebView(SakashoGetSupportSiteUrlProcess.Target target)
        {
            Observable.ReturnUnit()
                .SelectMany(_ => _webView.Open(target, string.Empty))
                .Subscribe()
                .AddTo(this);
        }

        /// <summary>
        /// Saved at once, so the choice persists even if the app exits right after.
        /// </summary>
        public void SetReviewed(bool isReviewed = true)
        {
            var accessor = PreferenceAccessor.PreferenceAccessor.Instance;
            accessor.SetBool(PlayerPreferenceKey.StoreReviewed.ToString(), isReviewed);
            accessor.Save();
        }

        /// <summary>
        /// Ignores any key other than the three condition keys, so nothing else is written.
        /// </summary>
        public void SetReviewDialogOpened(PlayerPreferenceKey key, bool isOpenend = true)
        {
            if(key == PlayerPreferenceKey.StoryConditionReviewOpened ||
                key == PlayerPreferenceKey.CardConditionReviewOpened ||
                key == PlayerPreferenceKey.RankupConditionReviewOpened)
            {
                var accessor = PreferenceAccessor.PreferenceAccessor.Instance;
                accessor.SetBool(key.ToString(), isOpenend);
                accessor.Save();
            }
        }
    }
}
