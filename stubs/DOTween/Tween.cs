// Stand-in for DOTween (DG.Tweening, not rebuilt): tweens, sequences and eases; running tweens step on the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InBack,
        OutBack,
        InOutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public abstract class Tween
    {
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool relative;
        internal bool started;
        internal bool killed;
        internal bool playing = true;
        internal int completedLoops;
        internal float elapsed;
        internal object target;

        public TweenCallback onComplete;
        public TweenCallback onStart;
        public TweenCallback onUpdate;
        public TweenCallback onKill;

        internal Tween()
        {
            DOTween.Add(this);
        }

        /// <summary>Seconds one loop lasts.</summary>
        public abstract float Duration();

        /// <summary>Applies the state at t seconds into the current loop (0..Duration).</summary>
        internal abstract void Apply(float t, bool forward);

        /// <summary>Called when a loop starts over, for incremental loops to shift their values.</summary>
        internal virtual void OnLoopRestart()
        {
        }

        internal virtual void OnFirstStart()
        {
        }

        public bool IsActive()
        {
            return !killed;
        }

        public bool IsPlaying()
        {
            return !killed && playing;
        }

        public void Play()
        {
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }

        internal void KillTween(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                Complete();
                if (killed)
                {
                    return;
                }
            }
            killed = true;
            if (onKill != null)
            {
                onKill();
            }
        }

        /// <summary>Back to the start values, paused.</summary>
        public void Rewind()
        {
            if (started)
            {
                Apply(0f, true);
            }
            // The delay is not restored: Step counts it down to zero, so after Rewind and Play the
            // tween starts at once, while DOTween's Rewind includes the delay by default.
            elapsed = 0f;
            completedLoops = 0;
            playing = false;
        }

        /// <summary>Jumps to the end (a looping-forever tween to the end of its loop) and fires OnComplete.</summary>
        public void Complete()
        {
            if (killed)
            {
                return;
            }
            EnsureStarted();
            Apply(Duration(), loopType != LoopType.Yoyo || loops < 0 || loops % 2 == 1);
            Finish();
        }

        private void EnsureStarted()
        {
            if (!started)
            {
                started = true;
                OnFirstStart();
                if (onStart != null)
                {
                    onStart();
                }
            }
        }

        private void Finish()
        {
            killed = true;
            if (onComplete != null)
            {
                onComplete();
            }
            if (onKill != null)
            {
                onKill();
            }
        }

        /// <summary>Advances by dt seconds; returns false once the tween is over.</summary>
        internal bool Step(float dt)
        {
            if (killed)
            {
                return false;
            }
            if (!playing)
            {
                return true;
            }
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f)
                {
                    return true;
                }
                dt = -delay;
                delay = 0f;
            }
            EnsureStarted();
            float duration = Duration();
            elapsed += dt;
            while (!killed)
            {
                bool forward = loopType != LoopType.Yoyo || completedLoops % 2 == 0;
                if (elapsed < duration)
                {
                    Apply(elapsed, forward);
                    if (onUpdate != null)
                    {
                        onUpdate();
                    }
                    return true;
                }
                Apply(duration, forward);
                if (onUpdate != null)
                {
                    onUpdate();
                }
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Finish();
                    return false;
                }
                elapsed -= duration;
                if (duration <= 0f)
                {
                    elapsed = 0f;
                }
                OnLoopRestart();
                if (duration <= 0f)
                {
                    return true;
                }
            }
            return false;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    return t < 0.5f
                        ? 0.5f * (2f * t) * (2f * t) * ((s * 1.525f + 1f) * 2f * t - s * 1.525f)
                        : 0.5f * ((2f * t - 2f) * (2f * t - 2f) * ((s * 1.525f + 1f) * (2f * t - 2f) + s * 1.525f) + 2f);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    /// <summary>Drives one value from its start to an end value through a getter and a setter.</summary>
    public class Tweener : Tween
    {
        private readonly float _duration;
        private readonly System.Action<float> _apply;

        internal Tweener(float duration, System.Action<float> applyEased)
        {
            _duration = duration;
            _apply = applyEased;
        }

        internal System.Action firstStart;
        internal System.Action loopRestart;

        public override float Duration()
        {
            return _duration;
        }

        internal override void OnFirstStart()
        {
            if (firstStart != null)
            {
                firstStart();
            }
        }

        internal override void OnLoopRestart()
        {
            if (loopRestart != null)
            {
                loopRestart();
            }
        }

        internal override void Apply(float t, bool forward)
        {
            float p = _duration <= 0f ? 1f : Mathf.Clamp01(t / _duration);
            if (!forward)
            {
                p = 1f - p;
            }
            _apply(Evaluate(ease, p));
        }
    }

    /// <summary>A timeline of tweens and callbacks; the tweens in it are stepped by the sequence only.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _end;
        private float _lastAppendStart;
        private float _position;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public override float Duration()
        {
            return _end;
        }

        internal void Put(float at, Tween tween)
        {
            DOTween.Remove(tween);
            _items.Add(new Item { at = at, tween = tween });
            _end = Mathf.Max(_end, at + tween.delay + TotalOf(tween));
        }

        internal void PutCallback(float at, TweenCallback callback)
        {
            _items.Add(new Item { at = at, callback = callback });
            _end = Mathf.Max(_end, at);
        }

        internal float End { get { return _end; } set { _end = value; } }
        internal float LastAppendStart { get { return _lastAppendStart; } set { _lastAppendStart = value; } }

        private static float TotalOf(Tween tween)
        {
            return tween.loops < 0 ? tween.Duration() : tween.Duration() * tween.loops;
        }

        internal override void OnLoopRestart()
        {
            _position = 0f;
            foreach (Item item in _items)
            {
                item.fired = false;
                if (item.tween != null)
                {
                    item.tween.Rewind();
                    item.tween.killed = false;
                    item.tween.playing = true;
                    item.tween.started = false;
                }
            }
        }

        /// <summary>
        /// forward is not used, so a Yoyo sequence plays forward again on its backward loops, while
        /// DOTween plays those loops in reverse.
        /// </summary>
        internal override void Apply(float t, bool forward)
        {
            float dt = t - _position;
            _position = t;
            foreach (Item item in _items)
            {
                if (t < item.at)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    if (!item.fired)
                    {
                        item.fired = true;
                        item.callback();
                    }
                    continue;
                }
                // A step back in time, such as the one Rewind gives, steps nested tweens by zero
                // and leaves fired callbacks marked, so nothing returns to its start; DOTween
                // rewinds the nested tweens too.
                float local = Mathf.Min(dt, t - item.at);
                item.tween.Step(Mathf.Max(local, 0f));
                item.fired = true;
            }
        }
    }
}
