// Stand-in for DOTween (DG.Tweening), a small working replacement: each DO... call makes a tween that
// takes its value from where it is to the end value over its duration, after its delay, along its ease,
// driven by the engine's frames through an object kept across scenes. A shake or punch ends where it started.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public delegate void TweenCallback();

    public enum Ease { OutQuad, Linear, InCubic, OutBack, InBack, OutBounce }
    public enum RotateMode { Fast }

    public class Tween {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Func<Action<float>> begin;
        Action<float> apply;

        // A tween whose target is destroyed ends without calling its OnComplete.
        internal bool Lost() { return target is UnityEngine.Object obj && obj == null; }

        // Runs the tween for dt seconds; true once it has ended.
        internal virtual bool Step(float dt) {
            if (Lost()) return true;
            elapsed += dt;
            if (elapsed < delay) return false;
            if (apply == null) apply = begin();
            float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            apply(Evaluate(ease, t));
            if (t < 1) return false;
            if (onComplete != null) onComplete();
            return true;
        }

        static float Evaluate(Ease ease, float t) {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease) {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutBack: return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween {
        internal readonly List<Tween> tweens = new List<Tween>();

        internal override bool Step(float dt) {
            while (tweens.Count > 0) {
                if (tweens[0].Lost()) return true;
                if (!tweens[0].Step(dt)) return false;
                tweens.RemoveAt(0);
                dt = 0;
            }
            if (onComplete != null) onComplete();
            return true;
        }
    }

    public static class DOTween {
        public static Sequence Sequence() { return TweenRunner.Add(new Sequence()); }
        public static int Kill(object target) { return TweenRunner.Kill(target); }
    }

    // The object kept across scenes whose frames run the tweens.
    public class TweenRunner : MonoBehaviour {
        static TweenRunner runner;
        readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween {
            if (runner == null) {
                GameObject holder = new GameObject("[DOTween]");
                DontDestroyOnLoad(holder);
                runner = holder.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) { if (runner != null) runner.tweens.Remove(tween); }

        internal static int Kill(object target) {
            return runner == null ? 0 : runner.tweens.RemoveAll(t => ReferenceEquals(t.target, target));
        }

        void Update() {
            foreach (Tween tween in tweens.ToList()) {
                if (!tweens.Contains(tween)) continue;
                bool ended = true;
                Engine.Guard(() => ended = tween.Step(Time.deltaTime));
                if (ended) tweens.Remove(tween);
            }
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) {
            TweenRunner.Remove(t);
            s.tweens.Add(t);
            return s;
        }
    }

    public static class ShortcutExtensions {
        static Tweener To(object target, float duration, Func<Action<float>> begin) {
            return TweenRunner.Add(new Tweener { target = target, duration = duration, begin = begin });
        }

        /// <summary>
        /// The snapping argument, here and in DOLocalMoveX and DOLocalMoveY, is ignored in this
        /// stub, while DOTween rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) {
            return To(t, duration, () => {
                Vector3 from = t.localPosition;
                return p => t.localPosition = Vector3.LerpUnclamped(from, endValue, p);
            });
        }

        // The one-axis moves leave the other axes as they are at each step.
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) {
            return To(t, duration, () => {
                float from = t.localPosition.x;
                return p => t.localPosition.x = from + (endValue - from) * p;
            });
        }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) {
            return To(t, duration, () => {
                float from = t.localPosition.y;
                return p => t.localPosition.y = from + (endValue - from) * p;
            });
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) {
            return To(t, duration, () => {
                Vector3 from = t.position;
                return p => t.position = Vector3.LerpUnclamped(from, endValue, p);
            });
        }

        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration) {
            return To(t, duration, () => {
                Vector3 from = t.localPosition;
                return p => t.localPosition = Vector3.LerpUnclamped(from, endValue, p)
                    + new Vector3(0, jumpPower * Math.Abs(Mathf.Sin(p * (float)Math.PI * numJumps)));
            });
        }

        static Tweener Scale(Transform t, float duration, Func<Vector3, Vector3> end) {
            return To(t, duration, () => {
                Vector3 from = t.localScale, to = end(from);
                return p => t.localScale = Vector3.LerpUnclamped(from, to, p);
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) { return Scale(t, duration, from => endValue); }
        public static Tweener DOScale(this Transform t, float endValue, float duration) { return Scale(t, duration, from => Vector3.one * endValue); }
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) {
            return Scale(t, duration, from => new Vector3(endValue, from.y, from.z));
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            return To(t, duration, () => {
                Vector3 from = t.localRotation.eulerAngles;
                return p => t.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(from, endValue, p));
            });
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration) {
            return To(t, duration, () => {
                Vector3 from = t.sizeDelta;
                return p => t.sizeDelta = Vector3.LerpUnclamped(from, endValue, p);
            });
        }

        static Tweener Offset(Transform t, float duration, Func<float, Vector3> offset) {
            return To(t, duration, () => {
                Vector3 from = t.localPosition;
                return p => t.localPosition = from + offset(p);
            });
        }

        /// <summary>
        /// This stub ignores vibrato, randomness and snapping: each step takes a fresh random X and
        /// Y offset that shrinks by 1 - p. In DOTween, vibrato sets how much the shake vibrates and
        /// randomness sets how widely its directions vary.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false) {
            return Offset(t, duration, p => p >= 1 ? Vector3.zero
                : new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * (strength * (1 - p)));
        }

        /// <summary>
        /// elasticity is ignored here and in DOPunchScale. The offset swings along a sine of
        /// vibrato half-waves that fades to zero, while in DOTween elasticity sets how far the
        /// bounce back goes past the start.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) {
            return Offset(t, duration, p => punch * (Mathf.Sin(p * (float)Math.PI * vibrato) * (1 - p)));
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) {
            return To(t, duration, () => {
                Vector3 from = t.localScale;
                return p => t.localScale = from + punch * (Mathf.Sin(p * (float)Math.PI * vibrato) * (1 - p));
            });
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) {
            return To(g, duration, () => {
                Color from = g.color;
                return p => g.color = Color.Lerp(from, endValue, p);
            });
        }
    }
}
