// Stand-in of DOTween (DG.Tweening) and its UI module, written from the app's calls: a tween
// moves its value over its duration in the frame loop, reaches the end value and calls OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset = 0, Linear = 1, InBack = 26, OutExpo = 18 }

    public abstract class Tween
    {
        static readonly List<Tween> s_running = new List<Tween>();

        internal TweenCallback onComplete;
        internal Ease ease = Ease.Linear;
        readonly float m_duration;
        float m_elapsed;

        static Tween()
        {
            Engine.AfterUpdate += () =>
            {
                foreach (Tween t in s_running.ToList()) t.Tick();
            };
        }

        protected Tween(float p_duration)
        {
            m_duration = p_duration;
            s_running.Add(this);
        }

        /// <summary>Tweens that have not reached their end yet.</summary>
        public static int Running { get { return s_running.Count; } }

        public static void KillAll() { s_running.Clear(); }

        protected abstract bool Apply(float p_progress);

        void Tick()
        {
            m_elapsed += Time.deltaTime;
            float l_progress = m_duration <= 0 ? 1 : Math.Min(1, m_elapsed / m_duration);
            if (!Apply(l_progress)) l_progress = 1;
            if (l_progress < 1) return;
            s_running.Remove(this);
            onComplete?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(float p_duration) : base(p_duration) { }
    }

    sealed class RectTweener : Tweener
    {
        readonly RectTransform m_target;
        readonly Func<RectTransform, Vector2> m_get;
        readonly Action<RectTransform, Vector2> m_set;
        readonly Vector2 m_end;
        Vector2? m_start;

        public RectTweener(RectTransform p_target, Func<RectTransform, Vector2> p_get, Action<RectTransform, Vector2> p_set, Vector2 p_end, float p_duration)
            : base(p_duration)
        {
            m_target = p_target;
            m_get = p_get;
            m_set = p_set;
            m_end = p_end;
        }

        /// <summary>A tween whose target was destroyed stops without effect, as DOTween's safe mode does.</summary>
        protected override bool Apply(float p_progress)
        {
            if (m_target == null) return false;
            if (m_start == null) m_start = m_get(m_target);
            m_set(m_target, Vector2.Lerp(m_start.Value, m_end, p_progress));
            return true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new RectTweener(target, t => t.sizeDelta, (t, v) => t.sizeDelta = v, endValue, duration);
        }

        public static Tweener DOPivotY(this RectTransform target, float endValue, float duration)
        {
            return new RectTweener(target, t => t.pivot, (t, v) => t.pivot = v, new Vector2(target.pivot.x, endValue), duration);
        }
    }
}
