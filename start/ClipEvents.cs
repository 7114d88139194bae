// The clips' animation events, as a scene's animations fire them (the engine stand-in plays no clips): each scene's
// layout installs the table of its clips.
using System.Collections.Generic;
using UnityEngine;

namespace Mana.Start
{
    /// <summary>
    /// When a state of the installed tables is played, its events are fired in order on that frame: to the handler that
    /// played it with an event callback (the event's name), or as the functions its clip calls on the animator's object.
    /// </summary>
    public static class ClipEvents
    {
        /// <summary>The animation events of the states a handler plays with an event callback, in order.</summary>
        private static Dictionary<string, string[]> s_clipEvents;

        /// <summary>The functions the clips of the states played on an Animator call on its object, in order.</summary>
        private static Dictionary<string, string[]> s_clipFunctions;

        private static readonly Dictionary<Mana.Library.Animation.AnimatorHandler, int> s_played = new Dictionary<Mana.Library.Animation.AnimatorHandler, int>();

        private static readonly Dictionary<Animator, int> s_animatorPlayed = new Dictionary<Animator, int>();

        /// <summary>The scene's clips, in place of those installed before.</summary>
        public static void Install(Dictionary<string, string[]> clipEvents, Dictionary<string, string[]> clipFunctions = null)
        {
            s_clipEvents = clipEvents;
            s_clipFunctions = clipFunctions;
            s_played.Clear();
            s_animatorPlayed.Clear();
            EngineLoop.EndOfFrame -= _FireClipEvents;
            EngineLoop.EndOfFrame += _FireClipEvents;
        }

        private static void _FireClipEvents()
        {
            foreach (var handler in UnityEngine.Object.FindObjectsOfType<Mana.Library.Animation.AnimatorHandler>())
            {
                int played;
                s_played.TryGetValue(handler, out played);
                if (handler.EventPlayCount == played)
                {
                    continue;
                }
                s_played[handler] = handler.EventPlayCount;
                string[] events;
                if (handler.EventStateName != null && s_clipEvents.TryGetValue(handler.EventStateName, out events))
                {
                    foreach (var e in events)
                    {
                        handler.OnAnimationEvent(e);
                    }
                }
            }
            if (s_clipFunctions == null)
            {
                return;
            }
            foreach (var animator in UnityEngine.Object.FindObjectsOfType<Animator>())
            {
                int played;
                s_animatorPlayed.TryGetValue(animator, out played);
                if (animator.PlayCount == played)
                {
                    continue;
                }
                s_animatorPlayed[animator] = animator.PlayCount;
                string[] functions;
                if (animator.CurrentStateName != null && s_clipFunctions.TryGetValue(animator.CurrentStateName, out functions))
                {
                    foreach (var function in functions)
                    {
                        animator.gameObject.SendMessage(function, null, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
}
