// Stand-in for DOTween's path, shake and goto members (DG.Tweening, not rebuilt): paths run through their waypoints (straight or Catmull-Rom), a shake jitters around the start point.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathMode
    {
        Full3D
    }

    public static class PathShortcutExtensions
    {
        internal sealed class PathOptions
        {
            public bool closePath;
            public Vector3? lookAt;
        }

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Tween, PathOptions> s_options =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Tween, PathOptions>();

        internal static PathOptions Options(Tween tween)
        {
            return s_options.GetOrCreateValue(tween);
        }

        /// <summary>Moves through the waypoints from the current position to the last one.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return _ToPath(() => target.position, v => target.position = v, path, duration, pathType, target);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return _ToPath(() => target.localPosition, v => target.localPosition = v, path, duration, pathType, target);
        }

        /// <summary>Jitters the position around where it started, weaker toward the end, and puts it back.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 origin = Vector3.zero;
            var random = new System.Random();
            Tweener tw = new Tweener(duration, p =>
            {
                if (p >= 1f)
                {
                    target.localPosition = origin;
                    return;
                }
                float power = strength * (fadeOut ? 1f - p : 1f);
                var offset = new Vector3((float)(random.NextDouble() * 2 - 1), (float)(random.NextDouble() * 2 - 1), 0f) * power;
                target.localPosition = origin + offset;
            });
            tw.target = target;
            tw.ease = Ease.Linear;
            tw.firstStart = () => origin = target.localPosition;
            return tw;
        }

        private static Tweener _ToPath(System.Func<Vector3> getter, System.Action<Vector3> setter, Vector3[] path, float duration, PathType pathType, object target)
        {
            var points = new List<Vector3>();
            Tweener tw = new Tweener(duration, p => setter(_Evaluate(points, pathType, p)));
            tw.target = target;
            tw.firstStart = () =>
            {
                points.Clear();
                Vector3 start = getter();
                points.Add(start);
                foreach (Vector3 waypoint in path)
                {
                    points.Add(tw.relative ? start + waypoint : waypoint);
                }
                if (Options(tw).closePath)
                {
                    points.Add(points[0]);
                }
            };
            return tw;
        }

        private static Vector3 _Evaluate(List<Vector3> points, PathType pathType, float p)
        {
            if (points.Count == 0)
            {
                return Vector3.zero;
            }
            if (points.Count == 1 || p <= 0f)
            {
                return points[0];
            }
            if (p >= 1f)
            {
                return points[points.Count - 1];
            }
            int segments = points.Count - 1;
            float scaled = p * segments;
            int i = Mathf.Min((int)scaled, segments - 1);
            float t = scaled - i;
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];
            if (pathType == PathType.Linear)
            {
                return Vector3.LerpUnclamped(p1, p2, t);
            }
            Vector3 p0 = i > 0 ? points[i - 1] : p1;
            Vector3 p3 = i + 2 < points.Count ? points[i + 2] : p2;
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }

    public static class TweenGotoExtensions
    {
        /// <summary>Seconds played in the current loop, or over all loops with includeLoops.</summary>
        public static float Elapsed(this Tween tween, bool includeLoops = true)
        {
            return includeLoops ? tween.completedLoops * tween.Duration() + tween.elapsed : tween.elapsed;
        }

        /// <summary>Jumps to the given second of the tween (over its loops) and plays on from there when andPlay.</summary>
        public static void Goto(this Tween tween, float to, bool andPlay = false)
        {
            if (!tween.IsActive())
            {
                return;
            }
            float duration = tween.Duration();
            tween.elapsed = 0f;
            tween.completedLoops = 0;
            tween.playing = true;
            tween.Step(to);
            tween.playing = andPlay;
        }
    }
}

namespace DG.Tweening
{
    public static class PathTweenOptionsExtensions
    {
        /// <summary>Where the moving target faces; the host draws nothing, so the facing is held, not applied.</summary>
        public static T SetLookAt<T>(this T t, Vector3 lookAtPosition, Vector3? forwardDirection = null, Vector3? up = null) where T : Tween
        {
            PathShortcutExtensions.Options(t).lookAt = lookAtPosition;
            return t;
        }

        /// <summary>Whether the end values are taken relative to the start values.</summary>
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            t.relative = isRelative;
            return t;
        }

        /// <summary>Path options: a closed path goes back to its first point at the end.</summary>
        public static T SetOptions<T>(this T t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None) where T : Tween
        {
            PathShortcutExtensions.Options(t).closePath = closePath;
            return t;
        }
    }

    public enum AxisConstraint
    {
        None = 0
    }
}
