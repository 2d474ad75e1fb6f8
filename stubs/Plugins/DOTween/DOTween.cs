// Replacement for DOTween (DG.Tweening): eased tweens stepped each frame by a hidden runner, with completion callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases are defined here; DOTween's Ease has many more, such as Linear and InOutSine.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        OutBounce
    }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1f / d)
                        return n * t * t;
                    if (t < 2f / d)
                        return n * (t -= 1.5f / d) * t + 0.75f;
                    if (t < 2.5f / d)
                        return n * (t -= 2.25f / d) * t + 0.9375f;
                    return n * (t -= 2.625f / d) * t + 0.984375f;
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// Empty here; DOTween's Tweener also offers methods such as ChangeEndValue.
    /// </summary>
    public class Tweener : Tween
    {
    }

    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static T Run<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed = Math.Min(tween.elapsed + Time.deltaTime, tween.duration);
                tween.apply(tween.duration > 0f ? Tween.Evaluate(tween.ease, tween.elapsed / tween.duration) : 1f);
                if (tween.elapsed >= tween.duration)
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.localPosition;
            return TweenRunner.Run(new Tweener
            {
                target = target,
                duration = duration,
                apply = t =>
                {
                    Vector3 v = start + (endValue - start) * t;
                    target.localPosition = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
                }
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
