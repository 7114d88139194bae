// Stand-in for DOTween's DOTween class, settings and shortcut extensions (DG.Tweening, not rebuilt): a hidden host object steps the running tweens each frame.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> s_running = new List<Tween>();
        private static DOTweenHost s_host;

        internal static void Add(Tween tween)
        {
            if (s_host == null)
            {
                // No host yet, or the engine's reset destroyed it: tweens left from that world are dropped.
                s_running.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                s_host = go.AddComponent<DOTweenHost>();
            }
            s_running.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            s_running.Remove(tween);
        }

        /// <summary>
        /// Steps each running tween; as DOTween's safe mode does, a tween whose target is gone (destroyed, or
        /// null when its setter runs) is killed with a warning instead of failing the frame.
        /// </summary>
        internal static void StepAll(float dt)
        {
            foreach (Tween t in s_running.ToArray())
            {
                bool targetDestroyed = t.target is Object && (Object)t.target == null;
                bool alive;
                try
                {
                    alive = !targetDestroyed && t.Step(dt);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning("DOTween safe mode: a tween failed and was killed (" + e.GetType().Name + ": " + e.Message + ")");
                    alive = false;
                }
                if (!alive)
                {
                    s_running.Remove(t);
                }
            }
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Builds a tween that moves a value from its value at start to end through getter and setter.</summary>
        internal static Tweener To<T>(System.Func<T> getter, System.Action<T> setter, T endValue, float duration,
            System.Func<T, T, float, T> lerp, System.Func<T, T, T> add, System.Func<T, T, T> sub, object target)
        {
            T from = default(T);
            T to = endValue;
            Tweener tw = null;
            tw = new Tweener(duration, p => setter(lerp(from, to, p)));
            tw.target = target;
            tw.firstStart = () =>
            {
                from = getter();
                if (tw.relative)
                {
                    to = add(from, endValue);
                }
            };
            tw.loopRestart = () =>
            {
                if (tw.loopType == LoopType.Incremental)
                {
                    T diff = sub(to, from);
                    from = to;
                    to = add(to, diff);
                }
            };
            return tw;
        }

        internal static Tweener ToFloat(System.Func<float> getter, System.Action<float> setter, float endValue, float duration, object target)
        {
            return To(getter, setter, endValue, duration, Mathf.LerpUnclamped, (a, b) => a + b, (a, b) => a - b, target);
        }

        internal static Tweener ToVector3(System.Func<Vector3> getter, System.Action<Vector3> setter, Vector3 endValue, float duration, object target)
        {
            return To(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b, (a, b) => a - b, target);
        }

        internal static Tweener ToVector2(System.Func<Vector2> getter, System.Action<Vector2> setter, Vector2 endValue, float duration, object target)
        {
            return To(getter, setter, endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b, (a, b) => a - b, target);
        }
    }

    /// <summary>Steps the running tweens in Update, with the frame's scaled delta time.</summary>
    internal sealed class DOTweenHost : MonoBehaviour
    {
        private void Update()
        {
            DOTween.StepAll(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// On a Sequence the ease is stored but never read, because Sequence.Apply does not use it;
        /// DOTween eases a sequence's whole timeline with it.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.LastAppendStart = s.End;
            s.Put(s.End, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.Put(atPosition, t);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.PutCallback(atPosition, callback);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.ToFloat(() => target.alpha, v => target.alpha = v, endValue, duration, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.ToFloat(() => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration, target);
        }

        /// <summary>
        /// snapping is ignored here and in the other shortcuts that take it; DOTween rounds the
        /// tweened values to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.ToVector3(() => target.position, v => target.position = v, endValue, duration, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.ToVector3(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.ToFloat(() => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.ToVector3(() => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        /// <summary>
        /// mode is ignored and the Euler angles are lerped one component at a time, so going from
        /// 350 to 10 degrees sweeps back through 180; DOTween's Fast mode takes the shorter way
        /// round, and LocalAxisAdd adds the angles to the current rotation.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.ToVector3(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, target);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.ToVector3(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, target);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.ToVector2(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, target);
        }
    }
}
