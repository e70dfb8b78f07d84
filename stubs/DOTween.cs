// Small replacement for the DOTween package, written for this project from its callers: the value
// moves frame by frame over the duration, then OnComplete runs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();
        private readonly float duration;
        private readonly Action<float> apply;
        private float elapsed;
        private Action onComplete;

        internal Tween(float duration, Action<float> apply)
        {
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        internal static void Advance(float deltaTime)
        {
            foreach (Tween tween in running.ToArray())
            {
                tween.elapsed += deltaTime;
                float progress = Math.Min(1, tween.elapsed / tween.duration);
                tween.apply(progress);
                if (progress >= 1)
                {
                    running.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    public static class TweenShortcuts
    {
        public static Tween DOFade(this AudioSource source, float endValue, float duration)
        {
            float start = source.volume;
            return new Tween(duration, k => source.volume = start + (endValue - start) * k);
        }

        public static Tween DOFade(this SpriteRenderer renderer, float endValue, float duration)
        {
            float start = renderer.color.a;
            return new Tween(duration, k => renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, start + (endValue - start) * k));
        }

        public static Tween DOScale(this Transform transform, float endValue, float duration)
        {
            Vector3 start = transform.localScale;
            return new Tween(duration, k => transform.localScale = start + (Vector3.one * endValue - start) * k);
        }
    }
}
