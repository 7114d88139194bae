/*
 * Plays a full-screen movie through the movie player plugin between a fade-in and a fade-out.
 * Initialize must set the file name before Play. Play fades in, then starts the movie, naming this
 * GameObject and MovieEndCallback as the receiver of the plugin's end message. Both that message
 * and a screen touch lead to MovieEndCallback, where _isEnding makes the shutdown run only once,
 * and the caller's callback runs after the fade-out.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

using Mana.Library.Animation;
using Mana.Model;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.UGUICustom;

namespace Mana.GameComponent.Common.Movie
{
    public class FullScreenMovie : GameBehaviour
    {
        [SerializeField]
        private ScreenAnimatorHandler _screenAnimatorHandler;

        [SerializeField]
        private UIGameButton _touchHandler;

        [SerializeField]
        private bool _isSkipWhenTouched = true;

        private string _movieFileName;
        private Action _callback;
        private bool _isEnding;

        public bool IsSkipWhenTouched
        {
            get { return _isSkipWhenTouched; }
            set { _isSkipWhenTouched = value; }
        }

        public void Initialize(string movieName)
        {
            _movieFileName = movieName;
        }

        public void Play(Action callback)
        {
            // Touch stays disabled during the fade-in, so a tap cannot end a movie that has not
            // been started yet.
            _touchHandler.interactable = false;
            _callback = callback;
            _isEnding = false;

            _screenAnimatorHandler.PlayFadeInAnimation(null, () =>
            {
                _touchHandler.interactable = true;

                // Every ".bytes" in the name is removed before it is joined to the base path, and
                // the movie plays at the current BGM volume.
                var destPath = Path.Combine(TeldaRel.MoviePlayer.MovieSetting.MovieFileBasePath, _movieFileName.Replace(".bytes", string.Empty));
                var gameAudioVolumeModel = new SoundVolumeModel();
                var volume = gameAudioVolumeModel.BgmCurrent;
                TeldaRel.MoviePlayer.MoviePlayerPlugin.DisplayFullScreenMovie(destPath, CachedGameObject.name, "MovieEndCallback", volume);
            }, false);
        }

        /// <summary>
        /// The plugin calls this by name, so renaming the method or the GameObject breaks the end
        /// notification.
        /// </summary>
        public void MovieEndCallback(string msg)
        {
            if (_isEnding)
            {
                return;
            }
            _isEnding = true;
            _touchHandler.interactable = false;

            TeldaRel.MoviePlayer.MoviePlayerPlugin.RemoveMovie();

            _screenAnimatorHandler.PlayFadeOutAnimation(null, () =>
            {
                _callback();
                CachedGameObject.SetActive(false);
            }, false);
        }

        public void OnTouchScreen()
        {
            if (!_isSkipWhenTouched)
            {
                return;
            }
            MovieEndCallback("Touched");
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                TeldaRel.MoviePlayer.MoviePlayerPlugin.OnPause();
            }
            else
            {
                TeldaRel.MoviePlayer.MoviePlayerPlugin.OnResume();
            }
        }
    }
}
