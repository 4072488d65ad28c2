// Stand-in for DOTween (DG.Tweening): scale and move tweens on transforms that advance with the
// frames, and the DOTweenAnimation component.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        InOutQuad,
        OutBounce
    }

    /// <summary>
    /// Only Restart and Yoyo exist here, while DOTween also has an Incremental loop type.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public class Tween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal readonly Transform target;
        readonly bool scale;
        readonly Vector3 from;
        readonly Vector3 to;
        readonly float duration;
        float elapsed;
        int loops = 1;
        bool yoyo;
        Ease ease;
        bool autoKill;
        bool backwards;
        bool playing = true;
        internal Action onRewind;

        internal Tween(Transform target, bool scale, Vector3 to, float duration)
        {
            this.target = target;
            this.scale = scale;
            from = scale ? target.localScale : target.localPosition;
            this.to = to;
            this.duration = duration;
            tweens.Add(this);
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// -1 loops for ever.
        /// </summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            yoyo = loopType == LoopType.Yoyo;
            return this;
        }

        /// <summary>
        /// This stub leaves autoKill off unless SetAutoKill is called, so a finished tween stays
        /// registered on its target; in DOTween autoKill is on by default, and the method takes an
        /// optional bool.
        /// </summary>
        public Tween SetAutoKill()
        {
            autoKill = true;
            return this;
        }

        internal void PlayForward()
        {
            backwards = false;
            playing = true;
        }

        internal void PlayBackwards()
        {
            backwards = true;
            playing = elapsed > 0;
        }

        internal void Restart()
        {
            elapsed = 0;
            Apply(0);
            PlayForward();
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.Update(deltaTime);
            }
        }

        internal static void Kill(Transform target) => tweens.RemoveAll(t => t.target == target);

        internal static void KillAll() => tweens.Clear();

        void Update(float deltaTime)
        {
            if (target == null)
            {
                tweens.Remove(this);
                return;
            }
            if (!playing)
                return;
            float end = loops < 0 ? float.MaxValue : duration * loops;
            elapsed = Mathf.Clamp(elapsed + (backwards ? -deltaTime : deltaTime), 0, end);
            int loop = elapsed >= end ? loops - 1 : (int)(elapsed / duration);
            float progress = elapsed >= end ? 1 : elapsed / duration - loop;
            Apply(yoyo && loop % 2 == 1 ? 1 - progress : progress);
            if (backwards && elapsed <= 0)
            {
                playing = false;
                onRewind?.Invoke();
            }
            else if (!backwards && elapsed >= end)
            {
                playing = false;
                if (autoKill)
                {
                    tweens.Remove(this);
                }
            }
        }

        void Apply(float progress)
        {
            Vector3 value = from + (to - from) * Eased(progress);
            if (scale)
            {
                target.localScale = value;
            }
            else
            {
                target.localPosition = value;
            }
        }

        float Eased(float p)
        {
            switch (ease)
            {
                case Ease.InOutQuad:
                    return p < 0.5f ? 2 * p * p : 1 - (2 - 2 * p) * (2 - 2 * p) / 2;
                case Ease.OutBounce:
                    if (p < 1 / 2.75f)
                        return 7.5625f * p * p;
                    if (p < 2 / 2.75f)
                        return 7.5625f * (p -= 1.5f / 2.75f) * p + 0.75f;
                    if (p < 2.5f / 2.75f)
                        return 7.5625f * (p -= 2.25f / 2.75f) * p + 0.9375f;
                    return 7.5625f * (p -= 2.625f / 2.75f) * p + 0.984375f;
                default:
                    return 1 - (1 - p) * (1 - p);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return new Tween(target, true, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Kills every tween running on the component's transform.
        /// </summary>
        public static void DOKill(this Component target)
        {
            // Kills the tweens of the component's transform whichever component is passed, and
            // takes no complete argument; DOTween's DOKill kills only tweens whose target is that
            // very component and can complete them first.
            Tween.Kill(target.transform);
        }
    }

    /// <summary>
    /// One tween of its transform's position or scale, from where the transform is when it first
    /// plays to endValue.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType
        {
            Move,
            Scale
        }

        public string id;
        public AnimationType animationType;
        public Vector3 endValueV3;
        public float duration = 0.3f;
        /// <summary>
        /// Raised when a backwards play reaches the start.
        /// </summary>
        public UnityEvent onRewind = new UnityEvent();
        Tween tween;

        Tween GetTween()
        {
            if (tween == null)
            {
                tween = new Tween(transform, animationType == AnimationType.Scale, endValueV3, duration) { onRewind = onRewind.Invoke };
            }
            return tween;
        }

        public void DOPlayForward() => GetTween().PlayForward();

        public void DORestart() => GetTween().Restart();

        /// <summary>
        /// Restarts this object's animations with that id.
        /// </summary>
        public void DORestartById(string id)
        {
            foreach (DOTweenAnimation animation in gameObject.components.OfType<DOTweenAnimation>().Where(a => a.id == id))
            {
                animation.DORestart();
            }
        }

        public void DOPlayForwardAllById(string id)
        {
            foreach (DOTweenAnimation animation in WithId(id))
            {
                animation.DOPlayForward();
            }
        }

        public void DOPlayBackwardsAllById(string id)
        {
            foreach (DOTweenAnimation animation in WithId(id))
            {
                animation.GetTween().PlayBackwards();
            }
        }

        static IEnumerable<DOTweenAnimation> WithId(string id)
        {
            return Resources.FindObjectsOfTypeAll(typeof(DOTweenAnimation)).Cast<DOTweenAnimation>().Where(a => a.id == id);
        }
    }
}
