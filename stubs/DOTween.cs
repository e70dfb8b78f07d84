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

        private Tween(float duration, Action<float> apply)
        {
            (this.duration, this.apply) = (duration, apply);
            running.Add(this);
        }

        /// <summary>Moves a value from its start to its end as progress goes from 0 to 1.</summary>
        internal static Tween To(float start, float end, float duration, Action<float> set) =>
            new Tween(duration, k => set(start + (end - start) * k));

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
                tween.apply(Math.Min(1, tween.elapsed / tween.duration));
                if (tween.elapsed >= tween.duration)
                {
                    running.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    public static class TweenShortcuts
    {
        public static Tween DOFade(this AudioSource source, float endValue, float duration) =>
            Tween.To(source.volume, endValue, duration, v => source.volume = v);

        public static Tween DOFade(this SpriteRenderer renderer, float endValue, float duration) =>
            Tween.To(renderer.color.a, endValue, duration, v => renderer.color.a = v);

        public static Tween DOScale(this Transform transform, float endValue, float duration) =>
            Tween.To(transform.localScale.x, endValue, duration, v => transform.localScale = Vector3.one * v);
    }
}
