// Replacement for the DOTween tween library (DG.Tweening): tweens, sequences and the runner that the frame loop drives.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutSine,
        OutBounce
    }

    public abstract class Tween
    {
        internal float delay;
        internal int loops = 1;
        internal bool unscaled;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool nested;

        // Moves the tween on by dt seconds; true once it has ended.
        internal abstract bool Advance(float dt);
    }

    // One value moving from where it stands when the tween starts to its end value.
    public sealed class Tweener : Tween
    {
        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Action begin;
        private readonly Action<float> apply;
        private float elapsed;
        private bool started;

        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        internal float Span
        {
            get { return delay + (loops < 0 ? float.PositiveInfinity : duration * loops); }
        }

        // A started tween that does not move in time leaves its value alone.
        internal override bool Advance(float dt)
        {
            if (dt <= 0f && started)
            {
                return false;
            }
            elapsed += dt;
            return Render(elapsed);
        }

        // Shows the tween as it stands t seconds after it was placed; true once it has ended or its target is gone.
        internal bool Render(float t)
        {
            if (target == null)
            {
                killed = true;
                return true;
            }
            if (t < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                begin();
            }
            float run = t - delay;
            if (duration <= 0f || (loops >= 0 && run >= duration * loops))
            {
                apply(1f);
                return true;
            }
            apply(TweenRunner.Evaluate(ease, run % duration / duration));
            return false;
        }
    }

    // Tweens played one after another, with intervals and callbacks at set times.
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tweener tween)> tweens = new List<(float at, Tweener tween)>();
        private readonly List<(float at, TweenCallback call)> callbacks = new List<(float at, TweenCallback call)>();
        private float duration;
        private float elapsed;
        private float position;
        private bool fresh = true;
        private int done;

        internal Sequence()
        {
            TweenRunner.Add(this);
        }

        public Sequence Append(Tweener tween)
        {
            tween.nested = true;
            tweens.Add((duration, tween));
            duration += tween.Span;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            callbacks.Add((atPosition, callback));
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override bool Advance(float dt)
        {
            if (dt <= 0f && !fresh)
            {
                return false;
            }
            elapsed += dt;
            if (elapsed < delay)
            {
                return false;
            }
            float left = Math.Min(dt, elapsed - delay);
            while (!killed)
            {
                float to = Math.Min(position + left, duration);
                left -= to - position;
                Render(to);
                position = to;
                fresh = false;
                if (to < duration)
                {
                    return false;
                }
                done++;
                if (duration <= 0f || (loops >= 0 && done >= loops))
                {
                    return true;
                }
                position = 0f;
                fresh = true;
            }
            return true;
        }

        // Plays the part of the current loop from position to the given time.
        private void Render(float to)
        {
            foreach ((float at, Tweener tween) in tweens)
            {
                if (to >= at && (fresh || position < at + tween.Span))
                {
                    tween.Render(to - at);
                }
            }
            foreach ((float at, TweenCallback call) in callbacks)
            {
                if (at <= to && (fresh ? at >= position : at > position) && !killed)
                {
                    call();
                }
            }
        }
    }

    /// <summary>
    /// Tweens here move only when TweenRunner.Update is called with the frame's scaled and unscaled
    /// times, while DOTween updates its tweens itself from its own component each frame.
    /// </summary>
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static void KillAll(bool complete = false)
        {
            TweenRunner.KillAll(complete);
        }
    }

    internal static class TweenRunner
    {
        private static readonly List<Tween> active = new List<Tween>();

        internal static void Add(Tween tween)
        {
            active.Add(tween);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in active.ToArray())
            {
                Step(tween, tween.unscaled ? unscaledDeltaTime : deltaTime);
            }
            active.RemoveAll(t => t.killed || t.nested);
        }

        internal static void Reset()
        {
            KillAll(false);
        }

        internal static void KillAll(bool complete)
        {
            foreach (Tween tween in active.ToArray())
            {
                if (complete && tween.loops >= 0)
                {
                    Step(tween, float.MaxValue);
                }
                tween.killed = true;
            }
            active.Clear();
        }

        private static void Step(Tween tween, float dt)
        {
            if (tween.killed || tween.nested || !tween.Advance(dt))
            {
                return;
            }
            bool completed = !tween.killed;
            tween.killed = true;
            if (completed && tween.onComplete != null)
            {
                tween.onComplete();
            }
        }

        internal static float Evaluate(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return x;
                case Ease.OutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case Ease.OutBounce:
                    return Bounce(x);
                default:
                    return 1f - (1f - x) * (1f - x);
            }
        }

        private static float Bounce(float x)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (x < 1f / d)
            {
                return n * x * x;
            }
            if (x < 2f / d)
            {
                x -= 1.5f / d;
                return n * x * x + 0.75f;
            }
            if (x < 2.5f / d)
            {
                x -= 2.25f / d;
                return n * x * x + 0.9375f;
            }
            x -= 2.625f / d;
            return n * x * x + 0.984375f;
        }

        internal static float Lerp(float from, float to, float t)
        {
            return t >= 1f ? to : from + (to - from) * t;
        }
    }
}
