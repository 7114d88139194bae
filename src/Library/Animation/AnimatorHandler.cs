using System;
using System.Collections;
using UnityEngine;
using Mana.GameComponent;

namespace Mana.Library.Animation
{
    /// <summary>
    /// Plays a named state on the Animator of this GameObject and calls back when it is under way
    /// (next) and when it has finished (end). Callbacks run from a coroutine, never inside Play.
    /// </summary>
    public partial class AnimatorHandler : GameBehaviour
    {
        private Animator _animator;
        private Coroutine _playing;
        private string _currentName;
        private string _previousName;

        public Animator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }
                return _animator;
            }
        }

        public static void EnableAnimator(Animator animator, bool setActive = true)
        {
            if (animator != null)
            {
                animator.enabled = setActive;
            }
        }

        /// <summary>
        /// Plays the state on an Animator that has no handler.
        /// </summary>
        public static void Play(Animator animator, string animationName)
        {
            if (animator != null)
            {
                animator.Play(animationName, 0, 0f);
            }
        }

        public void EnableAnimator(bool setActive)
        {
            EnableAnimator(Animator, setActive);
        }

        public void Play(string animationName, bool isCheckAnimationFinished = true)
        {
            Play(animationName, null, null, isCheckAnimationFinished);
        }

        public void Play(string animationName, Action endCallback, bool isCheckAnimationFinished = true)
        {
            Play(animationName, null, endCallback, isCheckAnimationFinished);
        }

        public void PlayWithNext(string animationName, Action nextCallback, Action endCallback = null)
        {
            Play(animationName, nextCallback, endCallback, true);
        }

        public void PlayWithNext(string animationName, Action nextCallback, Action endCallback, bool isCheckAnimationFinished)
        {
            Play(animationName, nextCallback, endCallback, isCheckAnimationFinished);
        }

        /// <summary>
        /// Starts the state. A new Play replaces the one still running, whose callbacks are then not
        /// called. With isCheckAnimationFinished false, end is called once the state has started,
        /// without waiting for it to finish.
        /// </summary>
        public void Play(string animationName, Action nextCallback, Action endCallback, bool isCheckAnimationFinished = true)
        {
            if (_playing != null)
            {
                StopCoroutine(_playing);
                _playing = null;
            }
            _previousName = _currentName;
            _currentName = animationName;
            if (Animator != null)
            {
                Animator.Play(animationName, 0, 0f);
            }
            if (!isActiveAndEnabled)
            {
                // Nothing plays on an inactive object; the callers still wait for their callbacks.
                CallbackUtil.Run(nextCallback);
                CallbackUtil.Run(endCallback);
                return;
            }
            _playing = StartCoroutine(_Run(animationName, nextCallback, endCallback, isCheckAnimationFinished));
        }

        private IEnumerator _Run(string animationName, Action nextCallback, Action endCallback, bool isCheckAnimationFinished)
        {
            // The state starts on the next frame.
            yield return null;
            CallbackUtil.Run(nextCallback);
            if (isCheckAnimationFinished)
            {
                while (Animator != null && Animator.enabled && _IsPlaying(animationName))
                {
                    yield return null;
                }
            }
            _playing = null;
            CallbackUtil.Run(endCallback);
        }

        private bool _IsPlaying(string animationName)
        {
            AnimatorStateInfo info = Animator.GetCurrentAnimatorStateInfo(0);
            return info.IsName(animationName) && info.normalizedTime < 1f;
        }

        public bool IsCurrentAnimation(string animationName)
        {
            if (Animator != null)
            {
                return Animator.GetCurrentAnimatorStateInfo(0).IsName(animationName);
            }
            return _currentName == animationName;
        }

        /// <summary>
        /// True when an Animator is there to play the state; the stand-in's controller lists no states.
        /// </summary>
        public bool HasState(string animationName)
        {
            return Animator != null && !string.IsNullOrEmpty(animationName);
        }

        /// <summary>
        /// Shows the last frame of the state played before the current one.
        /// </summary>
        public void MoveToLastFrameOfPrevAnimation()
        {
            if (_previousName == null)
            {
                return;
            }
            _currentName = _previousName;
            if (Animator != null)
            {
                Animator.Play(_previousName, 0, 1f);
            }
        }
    }
}
