// Small working replacement for DOTween (not DOTween itself), with only the members that the game
// calls. Tweens advance on the engine's frames through a component that the replacement makes for
// itself in the scene, in the order they were made, and stop with the scene that made them. Each
// takes its start value when its delay ends and ends exactly on its end value.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        /// <summary>
        /// Only two eases here, where DOTween has many more; OutQuad is DOTween's default as well.
        /// </summary>
        OutQuad, OutBounce
    }

    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        // Takes the start value and gives what applies an eased progress from 0 to 1.
        internal Func<Action<float>> begin;
        private Action<float> apply;

        // True once the tween has reached its end.
        internal bool Advance(float seconds)
        {
            elapsed += seconds;
            if (elapsed < delay)
                return false;
            apply ??= begin();
            float t = duration > 0 ? (elapsed - delay) / duration : 1;
            apply(t >= 1 ? 1 : ease == Ease.OutQuad ? t * (2 - t) : Bounce(t));
            return t >= 1;
        }

        private static float Bounce(float t)
        {
            if (t < 1 / 2.75f)
                return 7.5625f * t * t;
            if (t < 2 / 2.75f)
                return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f)
                return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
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
    }

    public static class DOTween
    {
        private static Runner runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(), null, duration, () =>
            {
                float from = getter();
                return e => setter(Lerp(from, endValue, e));
            });
        }

        internal static float Lerp(float from, float to, float e) => e == 1 ? to : from + (to - from) * e;

        internal static T Add<T>(T tween, object target, float duration, Func<Action<float>> begin) where T : Tween
        {
            // Unlike DOTween, whose own object is kept across scene loads, this runner is an
            // ordinary scene object: a scene load destroys it with its list of tweens, the field
            // then compares equal to null, and the next tween made creates a fresh runner.
            if (runner == null)
                runner = new GameObject("[DOTween]").AddComponent<Runner>();
            tween.target = target;
            tween.duration = duration;
            tween.begin = begin;
            runner.tweens.Add(tween);
            return tween;
        }

        // Ends the target's tweens at their end values and runs their callbacks.
        internal static void Complete(object target)
        {
            if (runner)
                runner.Run(t => t == target, float.PositiveInfinity);
        }

        private class Runner : MonoBehaviour
        {
            internal readonly List<Tween> tweens = new List<Tween>();

            private void Update()
            {
                Run(t => true, Time.deltaTime);
            }

            internal void Run(Predicate<object> ofTarget, float seconds)
            {
                foreach (Tween tween in tweens.ToArray())
                    if (tweens.Contains(tween) && ofTarget(tween.target) && tween.Advance(seconds))
                    {
                        tweens.Remove(tween);
                        tween.onComplete?.Invoke();
                    }
            }
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Move(Transform t, bool local, int axis, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(), t, duration, () =>
            {
                float from = (local ? t.localPosition : t.position)[axis];
                return e =>
                {
                    Vector3 p = local ? t.localPosition : t.position;
                    p[axis] = DOTween.Lerp(from, endValue, e);
                    if (local)
                        t.localPosition = p;
                    else
                        t.position = p;
                };
            });
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) => Move(t, false, 0, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => Move(t, false, 1, endValue, duration);
        public static Tweener DOMoveZ(this Transform t, float endValue, float duration) => Move(t, false, 2, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) => Move(t, true, 0, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => Move(t, true, 1, endValue, duration);

        private static Tweener Rotate(Transform t, bool local, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(), t, duration, () =>
            {
                Quaternion from = local ? t.localRotation : t.rotation, to = Quaternion.Euler(endValue);
                return e =>
                {
                    Quaternion q = e == 1 ? to : Quaternion.Slerp(from, to, e);
                    if (local)
                        t.localRotation = q;
                    else
                        t.rotation = q;
                };
            });
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) => Rotate(t, false, endValue, duration);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) => Rotate(t, true, endValue, duration);

        // Turns by its share of the rotation each frame, so that it adds to the others running.
        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 byValue, float duration)
        {
            return DOTween.Add(new Tweener(), t, duration, () =>
            {
                float done = 0;
                return e =>
                {
                    t.localRotation = t.localRotation * Quaternion.Euler(byValue * (e - done));
                    done = e;
                };
            });
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Color, Color, ColorOptions>(), target, duration, () =>
            {
                float from = target.color.a;
                return e =>
                {
                    Color c = target.color;
                    c.a = DOTween.Lerp(from, endValue, e);
                    target.color = c;
                };
            });
        }

        public static void DOComplete(this Component target) => DOTween.Complete(target);
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct ColorOptions
    {
    }
}
