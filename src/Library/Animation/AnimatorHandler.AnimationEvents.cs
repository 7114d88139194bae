using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.Library.Animation
{
    /// <summary>
    /// The members the battle screens call: animation events forwarded to the caller by name, the
    /// static play on a bare Animator, and the "Key:Value,Key:Value" parameter parser of the event
    /// handlers.
    /// </summary>
    public partial class AnimatorHandler
    {
        private Action<string> _eventCallback;

        /// <summary>
        /// The state last played with an event callback, and how many such plays there have been.
        /// Where no clip runs (the engine stand-in plays none), the host reads these to fire the
        /// state's events through OnAnimationEvent.
        /// </summary>
        public string EventStateName { get; private set; }

        public int EventPlayCount { get; private set; }

        /// <summary>
        /// Plays the state and hands every animation event it fires to eventCallback (the event's
        /// string parameter is its name), then calls endCallback as Play does.
        /// </summary>
        public void PlayWithEvents(string animationName, Action<string> eventCallback, Action endCallback, bool isCheckAnimationFinished)
        {
            Play(animationName, null, endCallback, isCheckAnimationFinished);
            // Play replaces the running state, so the callback is set after it.
            _eventCallback = eventCallback;
            EventStateName = animationName;
            EventPlayCount++;
        }

        /// <summary>
        /// Receiver of the clips' animation events: forwards the event name to the callback of the
        /// state now playing.
        /// </summary>
        public void OnAnimationEvent(string eventName)
        {
            if (_eventCallback != null)
            {
                _eventCallback(eventName);
            }
        }

        /// <summary>
        /// Splits an animation event's string parameter "Key:Value,Key:Value" into its pairs; a
        /// part without exactly one ':' is skipped.
        /// </summary>
        protected Dictionary<string, string> _ParseStringParameter(string str)
        {
            var parameters = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(str))
            {
                return parameters;
            }
            foreach (var part in str.Split(','))
            {
                var keyAndValue = part.Split(':');
                if (keyAndValue.Length != 2)
                {
                    continue;
                }
                parameters[keyAndValue[0].Trim()] = keyAndValue[1].Trim();
            }
            return parameters;
        }
    }
}
