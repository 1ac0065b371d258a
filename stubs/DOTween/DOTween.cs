// Stand-in for DOTween (DG.Tweening): each tween moves its value from where it is to the end value, in
// a straight line over its duration in scaled time, stepped by the player loop; DOKill stops a
// target's tweens.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal Action<float> apply;
    }

    // Lives on a root object of its own, so the player loop steps it and dropping the world drops it.
    class tweenRunner : MonoBehaviour
    {
        static tweenRunner runner;
        readonly List<Tween> tweens = new List<Tween>();

        internal static Tween add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            if (!runner)
            {
                runner = new GameObject("[DOTween]").AddComponent<tweenRunner>();
            }
            Tween t = new Tween { target = target, duration = duration, apply = apply };
            runner.tweens.Add(t);
            return t;
        }

        internal static void kill(UnityEngine.Object target)
        {
            if (runner)
            {
                runner.tweens.RemoveAll(t => t.target == target);
            }
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.target)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                // Progress is linear in scaled time (p = elapsed / duration), whereas DOTween
                // eases by default with OutQuad; no ease, delay, loop or callback is applied.
                float p = t.duration <= 0 || t.elapsed >= t.duration ? 1f : t.elapsed / t.duration;
                t.apply(p);
                if (p >= 1f)
                {
                    tweens.Remove(t);
                }
            }
        }
    }

    public static class Shortcuts
    {
        static float lerp(float from, float to, float p)
        {
            return from + (to - from) * p;
        }

        static Vector3 lerp(Vector3 from, Vector3 to, float p)
        {
            return new Vector3(lerp(from.x, to.x, p), lerp(from.y, to.y, p), lerp(from.z, to.z, p));
        }

        public static Tween DOFade(this Graphic target, float endValue, float duration)
        {
            Color from = target.color;
            return tweenRunner.add(target, duration, p => target.color = new Color(from.r, from.g, from.b, lerp(from.a, endValue, p)));
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            return tweenRunner.add(target, duration, p => target.alpha = lerp(from, endValue, p));
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return tweenRunner.add(target, duration, p => target.localScale = lerp(from, endValue, p));
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.position;
            return tweenRunner.add(target, duration, p => target.position = lerp(from, endValue, p));
        }

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localPosition;
            return tweenRunner.add(target, duration, p => target.localPosition = lerp(from, endValue, p));
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localPosition;
            return tweenRunner.add(target, duration, p => target.localPosition = new Vector3(from.x, lerp(from.y, endValue, p), from.z));
        }

        public static void DOKill(this Component target)
        {
            tweenRunner.kill(target);
        }
    }
}
