// Replacement for DOTween: tweens, sequences, eases, relative values and loops, advanced by a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;
using N = System.Numerics;

namespace DG.Tweening {
    public enum Ease { OutQuad, Linear, OutCirc, InOutSine }
    public enum LoopType { Restart, Yoyo }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public delegate void TweenCallback();

    public class Tween {
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal object id;
        internal bool relative, started, killed;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;

        internal float Total => duration * Math.Max(1, loops);

        // Shows the tween at time t of all its loops; true once the last loop is done.
        internal bool Goto(float t) {
            if (!started) { started = true; begin?.Invoke(); }
            bool end = loops > 0 && t >= Total;
            float p = end ? (loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1) : t / duration % 1;
            if (!end && loopType == LoopType.Yoyo && (int)(t / duration) % 2 == 1) p = 1 - p;
            apply(ease switch {
                Ease.Linear => p,
                Ease.OutCirc => MathF.Sqrt(1 - (p - 1) * (p - 1)),
                Ease.InOutSine => -(MathF.Cos(MathF.PI * p) - 1) / 2,
                _ => 1 - (1 - p) * (1 - p)
            });
            return end;
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween {
        List<(float at, Tween tween)> items = new();
        float last;

        internal Sequence() {
            ease = Ease.Linear;
            apply = p => {
                foreach (var (at, t) in items)
                    if (t.started || p * duration >= at) t.Goto(Math.Clamp(p * duration - at, 0, t.Total));
            };
        }

        public Sequence Insert(float atPosition, Tween t) {
            DOTween.running.Remove(t);
            items.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.Total);
            return this;
        }

        public Sequence Append(Tween t) { last = duration; return Insert(duration, t); }
        public Sequence Join(Tween t) => Insert(last, t);
        public float Duration() => duration;
    }

    public static class DOTween {
        internal static List<Tween> running = new();
        static GameObject host;

        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly) {
            if (host != null) return;
            host = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(host);
            host.AddComponent<Updater>();
        }

        // The start value is read when the tween starts, as DOTween does.
        public static Tweener To<T>(Func<T> getter, Action<T> setter, T endValue, float duration) {
            var t = new Tweener { duration = duration };
            t.begin = () => {
                dynamic a = getter(), b = t.relative ? a + (dynamic)endValue : endValue;
                t.apply = p => setter((T)(a + (b - a) * p));
            };
            return Add(t);
        }

        internal static T Add<T>(T t) where T : Tween { Init(); running.Add(t); return t; }
        public static Sequence Sequence() => Add(new Sequence());
        public static void Kill(object id) { foreach (var t in running) if (Equals(t.id, id)) t.killed = true; }

        class Updater : MonoBehaviour {
            void Update() {
                foreach (var t in running.ToArray()) {
                    if (t.killed) continue;
                    t.elapsed += Time.deltaTime;
                    if (t.Goto(t.elapsed)) { t.killed = true; t.onComplete?.Invoke(); }
                }
                running.RemoveAll(t => t.killed);
            }
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => DOTween.To(() => t.position, x => t.position = x, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) => DOTween.To(() => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => DOTween.To(() => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) => DOTween.To(() => t.localScale.y, y => t.localScale.y = y, endValue, duration);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) {
            var tw = new Tweener { duration = duration };
            tw.begin = () => {
                N.Quaternion a = t.localRotation.q, b = Quaternion.Euler(endValue.x, endValue.y, endValue.z).q;
                tw.apply = p => t.localRotation = new Quaternion { q = N.Quaternion.Slerp(a, b, p) };
            };
            return DOTween.Add(tw);
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
