// Replacement of the DOTween library: Transform moves with easing, run each frame by a "[DOTween]" object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Has only three of DOTween's ease types.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBounce
    }

    /// <summary>
    /// Of DOTween's tween settings only OnComplete, SetEase and SetUpdate exist here; there are no
    /// delays, loops, Kill or Pause.
    /// </summary>
    public class Tweener
    {
        private readonly Transform target;
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 end;
        private readonly bool onlyY;
        private readonly float duration;
        private Vector3 start;
        private bool started;
        private float elapsed;
        private Ease ease = Ease.OutQuad;
        private bool independentUpdate;
        private TweenCallback onComplete;

        internal Tweener(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, bool onlyY, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.onlyY = onlyY;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        // true: advance on unscaled time, so the tween also plays while timeScale is 0.
        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            independentUpdate = isIndependentUpdate;
            return this;
        }

        // Advances by this frame; true when the tween is over (landed, or its target is gone).
        internal bool Step(float deltaTime, float unscaledDeltaTime, out bool landed)
        {
            landed = false;
            if (target == null || target.gameObject == null)
            {
                return true;
            }
            if (!started)
            {
                start = getter();
                started = true;
            }
            elapsed += independentUpdate ? unscaledDeltaTime : deltaTime;
            if (elapsed >= duration)
            {
                Apply(1f, true);
                landed = true;
                return true;
            }
            Apply(Evaluate(ease, elapsed / duration), false);
            return false;
        }

        internal void Complete()
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private void Apply(float t, bool final)
        {
            if (onlyY)
            {
                Vector3 current = getter();
                float y = final ? end.y : start.y + (end.y - start.y) * t;
                setter(new Vector3(current.x, y, current.z));
            }
            else if (final)
            {
                setter(end);
            }
            else
            {
                setter(new Vector3(start.x + (end.x - start.x) * t, start.y + (end.y - start.y) * t, start.z + (end.z - start.z) * t));
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuad:
                    return t * (2f - t);
                default:
                    return OutBounce(t);
            }
        }

        // The usual bounce: four parabolas that touch 1 at t = 1/2.75, 2/2.75, 2.5/2.75 and 1.
        private static float OutBounce(float t)
        {
            const float k = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return k * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }

    /// <summary>
    /// Only DOLocalMoveY and DOMove exist of DOTween's transform shortcuts.
    /// </summary>
    public static class TransformTweenExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v,
                new Vector3(0f, endValue, 0f), true, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, false, duration);
        }
    }

    // Lives on the "[DOTween]" object and owns the running tweens; destroying it drops them.
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (instance == null)
            {
                GameObject holder = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(holder);
                instance = holder.AddComponent<TweenRunner>();
            }
            instance.tweens.Add(tween);
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            float unscaledDeltaTime = Time.unscaledDeltaTime;
            foreach (Tweener tween in tweens.ToArray())
            {
                bool landed;
                if (tween.Step(deltaTime, unscaledDeltaTime, out landed))
                {
                    tweens.Remove(tween);
                    if (landed)
                    {
                        tween.Complete();
                    }
                }
            }
        }
    }
}
