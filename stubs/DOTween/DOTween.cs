// Replacement of DOTween (DG.Tweening): tweens and sequences that move values over time in the stand-in's frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Grouped In/Out/InOut per curve, so Tween.Eval can read the curve and the kind from the value.
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked) { hooked = true; Scenes.Updating += Update; }
            running.Add(t);
        }
        internal static void Remove(Tween t) { running.Remove(t); }

        // Once a frame, after Update and the coroutines: every playing top-level tween moves on by the scaled frame time.
        static void Update()
        {
            foreach (Tween t in running.ToArray())
            {
                if (!t.active || !t.playing || t.owner != null) continue;
                try { t.Advance(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static bool Matches(Tween t, object targetOrId)
        {
            return t.active && targetOrId != null && (ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId)));
        }

        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>Kills the top-level tweens with this target or id (tweens inside a sequence are the sequence's).</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in running.ToArray()) if (Matches(t, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        /// <summary>
        /// This stub keeps DOTween.Pause internal, so game code cannot call it; DOTween's own
        /// DOTween.Pause(object) is public.
        /// </summary>
        internal static int Pause(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in running.ToArray()) if (Matches(t, targetOrId) && t.playing) { t.playing = false; n++; }
            return n;
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Tweener.Alpha(null, () => getter(), c => setter(c), endValue, duration);
        }
    }

    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delay, elapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Ease ease;
        internal bool active = true, playing = true, autoKill = true, started, completed;
        internal TweenCallback onComplete, onStart, onUpdate, onKill, onStepComplete;
        internal Sequence owner;

        internal Tween(object target, float duration, Ease ease)
        {
            this.target = target;
            this.duration = duration;
            this.ease = ease;
            DOTween.Add(this);
        }

        internal Tween Root { get { Tween t = this; while (t.owner != null) t = t.owner; return t; } }
        internal bool Dead { get { return !Root.active; } }
        /// <summary>Time it takes inside a sequence: delay plus every loop (an endless one counts once).</summary>
        internal float Span { get { return delay + duration * Math.Max(loops, 1); } }

        internal static void Call(TweenCallback c)
        {
            if (c == null) return;
            try { c(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal void Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return;
            GoTo(elapsed - delay);
            if (active && completed && autoKill) Kill();
        }

        /// <summary>Shows the tween at 'pos' seconds after its delay (loops included), firing the callbacks passed on the way.
        /// A tween whose target was destroyed stops its whole top-level tween quietly.</summary>
        internal void GoTo(float pos)
        {
            if (target is Object o && !o) { Root.QuietKill(); return; }
            if (!started) { started = true; Startup(); Call(onStart); if (Dead) return; }
            int total = loops < 0 ? int.MaxValue : Math.Max(loops, 1);
            int loop; float f; bool done = false;
            if (duration <= 0f || (loops >= 0 && pos >= duration * total)) { loop = loops < 0 ? loopsDone : total - 1; f = 1f; done = loops >= 0; }
            else { loop = (int)(pos / duration); f = pos / duration - loop; }
            while (loopsDone < loop)
            {
                Render(loopsDone, 1f);
                if (Dead) return;
                loopsDone++;
                Call(onStepComplete);
                if (Dead) return;
            }
            Render(loop, f);
            if (Dead) return;
            Call(onUpdate);
            if (done && !completed) { completed = true; Call(onStepComplete); Call(onComplete); }
        }

        void Render(int loop, float f)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
            Apply(Eval(ease, f), loopType == LoopType.Incremental ? loop : 0, loop);
        }

        internal abstract void Startup();
        /// <summary>Sets the value at eased progress e (plus whole increments for incremental loops).</summary>
        internal abstract void Apply(float e, int increments, int loop);

        /// <summary>Back to the start values, as before the first play (start values read at startup are kept).</summary>
        internal virtual void Reset()
        {
            if (started) Render(0, 0f);
            ClearState();
        }
        internal void ClearState() { loopsDone = 0; completed = false; elapsed = 0f; }

        internal void QuietKill() { active = false; DOTween.Remove(this); }

        public void Kill(bool complete = false)
        {
            if (!active || owner != null) return;
            if (complete) Complete();
            if (!active) return;
            QuietKill();
            Call(onKill);
        }
        public void Complete()
        {
            if (!active || owner != null || loops < 0) return;
            GoTo(duration * Math.Max(loops, 1));
            if (active && autoKill) Kill();
        }
        public void Restart() { if (active && owner == null) { Reset(); playing = true; } }
        public void Rewind() { if (active && owner == null) { Reset(); playing = false; } }
        public bool IsActive() { return active; }
        public bool IsPlaying() { return active && playing && !completed; }

        internal static float Eval(Ease ease, float t)
        {
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            // Flash, InFlash, OutFlash and InOutFlash fall into this early return, so in this stub
            // they move linearly; in DOTween they flash back and forth.
            if (ease < Ease.InSine || ease >= Ease.Flash) return t;
            int i = ease - Ease.InSine, curve = i / 3, kind = i % 3;
            if (kind == 0) return In(curve, t);
            if (kind == 1) return 1f - In(curve, 1f - t);
            return t < 0.5f ? In(curve, 2f * t) / 2f : 1f - In(curve, 2f - 2f * t) / 2f;
        }
        static float In(int curve, float t)
        {
            switch (curve)
            {
                case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case 1: return t * t;
                case 2: return t * t * t;
                case 3: return t * t * t * t;
                case 4: return t * t * t * t * t;
                case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case 7: return t <= 0f || t >= 1f ? t : -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1f - OutBounce(1f - t);
            }
        }
        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    /// <summary>One value moved from its start (read when the tween starts) by a setter: the core of every shortcut.</summary>
    public class Tweener : Tween
    {
        Action startup;
        Action<float> apply;

        internal Tweener(object target, float duration) : base(target, duration, Ease.OutQuad) { }

        internal override void Startup() { startup?.Invoke(); }
        internal override void Apply(float e, int increments, int loop) { apply(e + increments); }

        internal static Tweener Custom(object target, float duration, Action startup, Action<float> apply)
        {
            return new Tweener(target, duration) { startup = startup, apply = apply };
        }
        /// <summary>From the getter's value at startup towards 'to'; lerp(from, to, v) must give 'from' at 0 and 'to' at 1.</summary>
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T to, float duration, Func<T, T, float, T> lerp)
        {
            T from = default(T);
            return Custom(target, duration, () => from = get(), v => set(lerp(from, to, v)));
        }
        internal static Tweener Float(object target, Func<float> get, Action<float> set, float to, float duration)
        {
            return Make(target, get, set, to, duration, (a, b, v) => a + (b - a) * v);
        }
        internal static Tweener Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
        {
            return Make(target, get, set, to, duration, (a, b, v) => a + (b - a) * v);
        }
        internal static Tweener Vec2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 to, float duration)
        {
            return Make(target, get, set, to, duration, (a, b, v) => a + (b - a) * v);
        }
        internal static Tweener Col(object target, Func<Color> get, Action<Color> set, Color to, float duration)
        {
            return Make(target, get, set, to, duration,
                (a, b, v) => new Color(a.r + (b.r - a.r) * v, a.g + (b.g - a.g) * v, a.b + (b.b - a.b) * v, a.a + (b.a - a.a) * v));
        }
        internal static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float to, float duration)
        {
            return Float(target, () => get().a, a => { Color c = get(); c.a = a; set(c); }, to, duration);
        }
    }

    /// <summary>Tweens and callbacks placed on one timeline, played as a single tween.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
        readonly List<Item> items = new List<Item>();
        float lastInsert, lastT;
        int curLoop;

        internal Sequence() : base(null, 0f, Ease.Linear) { }

        void Add(Item it)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > it.at) i--;
            items.Insert(i, it);
        }

        public Sequence Append(Tween t) { return Insert(duration, t); }
        public Sequence Join(Tween t) { return Insert(lastInsert, t); }
        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.owner != null || t == this) return this;
            DOTween.Remove(t);
            t.owner = this;
            lastInsert = atPosition;
            Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.Span);
            return this;
        }
        public Sequence AppendCallback(TweenCallback callback) { Add(new Item { at = duration, callback = callback }); return this; }
        public Sequence AppendInterval(float interval) { lastInsert = duration; duration += interval; return this; }

        internal override void Startup() { }

        internal override void Apply(float e, int increments, int loop)
        {
            float t = e * duration;
            if (loop != curLoop)
            {
                curLoop = loop;
                foreach (Item it in items) it.fired = false;
                if (loopType != LoopType.Yoyo) { ResetChildren(); lastT = 0f; }
                if (Dead) return;
            }
            if (t >= lastT)
            {
                foreach (Item it in items.ToArray())
                {
                    if (it.at > t) break;
                    if (it.callback != null)
                    {
                        if (!it.fired) { it.fired = true; Call(it.callback); }
                    }
                    else
                    {
                        Tween c = it.tween;
                        if (c.completed && lastT >= it.at + c.Span) continue;
                        if (t - it.at < c.delay) continue;
                        c.GoTo(t - it.at - c.delay);
                    }
                    if (Dead) return;
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Tween c = items[i].tween;
                    if (c == null || !c.started || items[i].at >= lastT) continue;
                    c.GoTo(Math.Max(0f, t - items[i].at - c.delay));
                    if (Dead) return;
                }
            }
            lastT = t;
        }

        void ResetChildren()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].fired = false;
                items[i].tween?.Reset();
                if (Dead) return;
            }
        }

        internal override void Reset()
        {
            ResetChildren();
            lastT = 0f;
            curLoop = 0;
            ClearState();
        }
    }

    /// <summary>The chainable settings; each returns the tween it was called on.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { t.autoKill = autoKill; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t.active) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t.active) t.playing = false; return t; }
    }
}
