// Stand-in replacement of the DG.Tweening tween library (DOTween) for the engine stand-in. The
// library is outside code that no package registry serves, so this file rewrites the part of it
// that the game calls: shortcut tweens on transforms, UI and the camera, delayed calls, simple
// sequences, eases and callbacks. The engine stand-in runs it once a frame through DOTween.Tick.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// A callback without arguments, as tweens call it.
    /// </summary>
    public delegate void TweenCallback();

    /// <summary>
    /// The easing curves the game uses (standard Penner equations).
    /// </summary>
    public enum Ease
    {
        Linear,
        OutBack,
        InBack,
        OutBounce
    }

    /// <summary>
    /// Base of every tween: delay, ease, time kind, completion and kill.
    /// </summary>
    public abstract class Tween
    {
        // Float sums of frame times land a hair under round values; this closes the gap.
        const float Epsilon = 1e-5f;

        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float delay;
        internal bool unscaled;
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;
        internal Sequence owner;
        float waited;
        bool started, completed, killed;

        internal Tween()
        {
            DOTween.Register(this);
        }

        internal bool Finished => completed || killed;

        // True while the tween is run by the tween list itself, not by a sequence.
        internal bool TopLevel => owner == null && !Finished;

        // A tween whose target was destroyed (or never given) is dropped without a callback.
        bool Dropped => hasTarget && !target;

        /// <summary>
        /// Stops the tween where it is; OnComplete is not called.
        /// </summary>
        public void Kill(bool complete = false)
        {
            killed = true;
        }

        /// <summary>
        /// Advances the tween by dt seconds: waits out the delay, starts, runs and completes.
        /// </summary>
        internal void Step(float dt)
        {
            if (Finished)
            {
                return;
            }
            if (Dropped)
            {
                killed = true;
                return;
            }
            if (!started)
            {
                waited += dt;
                if (waited < delay - Epsilon)
                {
                    return;
                }
                dt = Math.Max(0f, waited - delay);
                started = true;
                Begin();
            }
            if (Advance(dt, Epsilon))
            {
                Finish();
            }
        }

        void Finish()
        {
            completed = true;
            Call(onComplete);
        }

        // As the library's safe mode: an error in a callback is logged and the frame goes on.
        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogWarning("Tween callback error: " + e.Message);
            }
        }

        // Called once, when the delay is over: reads the start values.
        internal abstract void Begin();

        // Runs dt more seconds; returns true once the end is reached.
        internal abstract bool Advance(float dt, float epsilon);

        /// <summary>
        /// The eased progress for a linear progress t between 0 and 1.
        /// </summary>
        internal static float Curve(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f)
                    {
                        return 7.5625f * t * t;
                    }
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// A tween of one value over a duration. Its starter reads the start value and returns the
    /// setter that takes the eased progress (exactly 1 at the end).
    /// </summary>
    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> starter;
        Action<float> setter;
        float elapsed;

        internal Tweener(UnityEngine.Object target, bool hasTarget, float duration, Func<Action<float>> starter)
        {
            this.target = target;
            this.hasTarget = hasTarget;
            this.duration = duration;
            this.starter = starter;
        }

        internal override void Begin()
        {
            setter = starter();
        }

        internal override bool Advance(float dt, float epsilon)
        {
            elapsed += dt;
            if (elapsed >= duration - epsilon)
            {
                setter(1f);
                return true;
            }
            setter(Curve(ease, elapsed / duration));
            return false;
        }
    }

    /// <summary>
    /// Joined tweens run together; the appended callbacks run once all of them are done.
    /// </summary>
    public class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<TweenCallback> callbacks = new List<TweenCallback>();

        internal Sequence()
        {
        }

        /// <summary>
        /// Adds a tween that runs from the start of the sequence, on the sequence's time.
        /// </summary>
        public Sequence Join(Tween tween)
        {
            tween.owner = this;
            children.Add(tween);
            return this;
        }

        /// <summary>
        /// Adds a callback that runs when the joined tweens are done.
        /// </summary>
        public Sequence AppendCallback(TweenCallback callback)
        {
            callbacks.Add(callback);
            return this;
        }

        internal override void Begin()
        {
        }

        internal override bool Advance(float dt, float epsilon)
        {
            foreach (Tween child in children.ToArray())
            {
                child.Step(dt);
            }
            if (children.Exists(child => !child.Finished))
            {
                return false;
            }
            foreach (TweenCallback callback in callbacks.ToArray())
            {
                Call(callback);
            }
            return true;
        }
    }

    /// <summary>
    /// The tween list: creates sequences, runs every live tween once a frame, kills them all.
    /// </summary>
    public static class DOTween
    {
        // Tweens made since the last tick; they start on the next one.
        static readonly List<Tween> born = new List<Tween>();
        static readonly List<Tween> live = new List<Tween>();

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Register(Tween tween)
        {
            born.Add(tween);
        }

        /// <summary>
        /// Called by the engine stand-in once a frame. Unscaled tweens (SetUpdate(true)) run on
        /// unscaledDeltaTime, the others on deltaTime.
        /// </summary>
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            live.AddRange(born);
            born.Clear();
            live.RemoveAll(t => !t.TopLevel);
            // A snapshot: callbacks may create tweens (kept for the next tick) or kill others.
            foreach (Tween tween in live.ToArray())
            {
                if (tween.TopLevel)
                {
                    tween.Step(tween.unscaled ? unscaledDeltaTime : deltaTime);
                }
            }
            live.RemoveAll(t => !t.TopLevel);
        }

        /// <summary>
        /// Called by the engine stand-in on reset: every tween stops without completing.
        /// </summary>
        internal static void KillAll()
        {
            foreach (Tween tween in Alive())
            {
                tween.Kill();
            }
            born.Clear();
            live.Clear();
        }

        // The top-level tweens, running or waiting for their first tick.
        internal static List<Tween> Alive()
        {
            List<Tween> all = new List<Tween>(live);
            all.AddRange(born);
            return all.FindAll(t => t.TopLevel);
        }
    }

    /// <summary>
    /// Calls on a timer, without a target.
    /// </summary>
    public static class DOVirtual
    {
        /// <summary>
        /// Calls callback once after delay seconds of scaled time.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            return new Tweener(null, false, delay, () => p => { }).OnComplete(callback);
        }
    }

    /// <summary>
    /// The fluent settings; each returns the tween it was called on, with its own type.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        /// <summary>
        /// True runs the tween on unscaled time, so it plays while Time.timeScale is 0.
        /// </summary>
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.unscaled = isIndependentUpdate;
            return tween;
        }
    }

    /// <summary>
    /// The DO* shortcuts. Each tween reads its start value when it starts.
    /// </summary>
    public static class ShortcutExtensions
    {
        static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> starter)
        {
            return new Tweener(target, true, duration, starter);
        }

        // Interpolation that gives exactly the end value at p = 1.
        static float L(float a, float b, float p) => p == 1f ? b : Mathf.LerpUnclamped(a, b, p);
        static Vector2 L(Vector2 a, Vector2 b, float p) => p == 1f ? b : Vector2.LerpUnclamped(a, b, p);
        static Vector3 L(Vector3 a, Vector3 b, float p) => p == 1f ? b : Vector3.LerpUnclamped(a, b, p);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            return To(t, duration, () => { Vector3 from = t.position; return p => t.position = L(from, end, p); });
        }

        public static Tweener DOMoveX(this Transform t, float end, float duration)
        {
            return To(t, duration, () => { float from = t.position.x; return p => { Vector3 v = t.position; v.x = L(from, end, p); t.position = v; }; });
        }

        public static Tweener DOMoveY(this Transform t, float end, float duration)
        {
            return To(t, duration, () => { float from = t.position.y; return p => { Vector3 v = t.position; v.y = L(from, end, p); t.position = v; }; });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            return To(t, duration, () => { Vector3 from = t.localPosition; return p => t.localPosition = L(from, end, p); });
        }

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
        {
            return To(t, duration, () => { float from = t.localPosition.x; return p => { Vector3 v = t.localPosition; v.x = L(from, end, p); t.localPosition = v; }; });
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            return To(t, duration, () => { float from = t.localPosition.y; return p => { Vector3 v = t.localPosition; v.y = L(from, end, p); t.localPosition = v; }; });
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return t.DOScale(new Vector3(end, end, end), duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            return To(t, duration, () => { Vector3 from = t.localScale; return p => t.localScale = L(from, end, p); });
        }

        /// <summary>
        /// Rotates to the Euler angles the short way round on each axis.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endEuler, float duration)
        {
            return To(t, duration, () =>
            {
                Vector3 from = t.localRotation.eulerAngles;
                Vector3 change = new Vector3(Shortest(endEuler.x - from.x), Shortest(endEuler.y - from.y), Shortest(endEuler.z - from.z));
                return p => t.localRotation = p == 1f ? Quaternion.Euler(endEuler) : Quaternion.Euler(from + change * p);
            });
        }

        static float Shortest(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
            {
                return degrees - 360f;
            }
            return degrees < -180f ? degrees + 360f : degrees;
        }

        /// <summary>
        /// Kills the tweens whose target is this transform; returns how many.
        /// </summary>
        public static int DOKill(this Transform t, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in DOTween.Alive())
            {
                if (ReferenceEquals(tween.target, t))
                {
                    tween.Kill();
                    count++;
                }
            }
            return count;
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration)
        {
            return To(t, duration, () => { Vector2 from = t.anchoredPosition; return p => t.anchoredPosition = L(from, end, p); });
        }

        public static Tweener DOFade(this CanvasGroup group, float end, float duration)
        {
            return To(group, duration, () => { float from = group.alpha; return p => group.alpha = L(from, end, p); });
        }

        /// <summary>
        /// Fades the image's colour alpha.
        /// </summary>
        public static Tweener DOFade(this Image image, float end, float duration)
        {
            return To(image, duration, () => { float from = image.color.a; return p => { Color c = image.color; c.a = L(from, end, p); image.color = c; }; });
        }

        public static Tweener DOOrthoSize(this Camera camera, float end, float duration)
        {
            return To(camera, duration, () => { float from = camera.orthographicSize; return p => camera.orthographicSize = L(from, end, p); });
        }
    }
}
